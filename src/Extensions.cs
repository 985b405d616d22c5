using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Obsalin
{
    public static class Extensions
    {
        /// <summary>The text after the last separator, or the whole text without one.</summary>
        public static string SplitLast(this string text, string separator)
        {
            var index = text.LastIndexOf(separator, StringComparison.Ordinal);
            return index < 0 ? text : text.Substring(index + separator.Length);
        }

        /// <summary>Every node below these, depth first.</summary>
        public static IEnumerable<TreeNode> Descendants(this TreeNodeCollection nodes) =>
            nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(n.Nodes.Descendants()));
    }
}
