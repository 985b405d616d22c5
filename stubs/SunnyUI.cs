// Stand-in for the Sunny.UI control library, which no registry serves. It holds only the members
// that the program sets or calls, on top of the plain WinForms controls: colours, zoom and style are
// plain properties, while the controls still show, take input and raise their events.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Sunny.UI
{
    public enum UIStyle { Colorful, Orange }

    public enum UIDropDownStyle { DropDown, DropDownList }

    public static class CT
    {
        public const string Clear_cache = "Clear cache";
    }

    public class BaseConfig<T> where T : BaseConfig<T>, new()
    {
        public static T Current { get; } = new T();
    }

    public class UIPage : Form
    {
        public bool AllowShowTitle { get; set; }
        public bool ShowTitle { get; set; }
        public int PageIndex { get; set; }
        public int Symbol { get; set; }
        public Color RectColor { get; set; }
        public UIStyle Style { get; set; }

        public bool ShowAskDialog(string title, string text) => UIMessageDialog.Show(this, title, text, true, null) != null;

        public void ShowWarningDialog(string text, bool dimOwner) => UIMessageDialog.Show(this, "Warning", text, false, null);

        public bool ShowInputDialog(string title, ref string value)
        {
            var answer = UIMessageDialog.Show(this, title, "", true, value);
            value = answer ?? value;
            return answer != null;
        }
    }

    /// <summary>The modal box behind the page's ask, warning and input dialogs.</summary>
    public class UIMessageDialog : Form
    {
        private TextBox input;

        private UIMessageDialog(string title, string text, bool cancel, string value)
        {
            Text = title;
            ClientSize = new Size(380, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(new Label { Text = text, Location = new Point(10, 10), Size = new Size(360, 40) });
            if (value != null)
                Controls.Add(input = new TextBox { Text = value, Location = new Point(10, 55), Width = 360 });
            Controls.Add((Button)(AcceptButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(210, 92) }));
            if (cancel)
                Controls.Add((Button)(CancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(295, 92) }));
        }

        /// <summary>The text typed (empty without an input box) on OK, null on Cancel.</summary>
        internal static string Show(Control owner, string title, string text, bool cancel, string value)
        {
            using (var dialog = new UIMessageDialog(title, text, cancel, value))
                return dialog.ShowDialog(owner.TopLevelControl ?? owner) == DialogResult.OK ? dialog.input?.Text ?? "" : null;
        }
    }

    public static class UIMessageTip
    {
        public static void ShowOk(string text)
        {
            var tip = new Form { FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, Size = new Size(300, 40), StartPosition = FormStartPosition.CenterScreen, Text = text };
            tip.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            var timer = new Timer { Interval = 1500 };
            timer.Tick += (s, e) => { timer.Dispose(); tip.Close(); };
            tip.Show();
            timer.Start();
        }
    }

    public class UISplitContainer : SplitContainer
    {
        public enum UICollapsePanel { None, Panel1, Panel2 }

        public UICollapsePanel CollapsePanel { get; set; }
        public Color ArrowColor { get; set; }
        public UIStyle Style { get; set; }
        public string TagString { get; set; }
        public Rectangle ZoomScaleRect { get; set; }
    }

    public class UITabControl : TabControl
    {
        public Color FillColor { get; set; }
        public Form Frame { get; set; }
        public string MainPage { get; set; }
        public UIStyle Style { get; set; }
        public Color TabSelectedForeColor { get; set; }
        public Color TabSelectedHighColor { get; set; }
        public Rectangle ZoomScaleRect { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, Font, e.Bounds, e.Index == SelectedIndex ? TabSelectedForeColor : ForeColor);
        }
    }

    public class UIButton : Button
    {
        public Color FillColor { get; set; }
        public Color FillColor2 { get; set; }
        public Color FillHoverColor { get; set; }
        public Color FillPressColor { get; set; }
        public Color FillSelectedColor { get; set; }
        public Color RectColor { get; set; }
        public Color RectHoverColor { get; set; }
        public Color RectPressColor { get; set; }
        public Color RectSelectedColor { get; set; }
        public UIStyle Style { get; set; }
        public bool StyleCustomMode { get; set; }
        public Font TipsFont { get; set; }
        public Rectangle ZoomScaleRect { get; set; }
    }

    public class UISymbolButton : UIButton
    {
        public int Symbol { get; set; }
        public int SymbolSize { get; set; }
        public bool IsCircle { get; set; }
    }

    public class UILabel : Label
    {
        public UIStyle Style { get; set; }
        public Rectangle ZoomScaleRect { get; set; }
    }

    public class UICheckBox : CheckBox
    {
        public Color CheckBoxColor { get; set; }
        public UIStyle Style { get; set; }
        public Rectangle ZoomScaleRect { get; set; }
    }

    public class UIComboBox : ComboBox
    {
        public new UIDropDownStyle DropDownStyle
        {
            get => base.DropDownStyle == ComboBoxStyle.DropDownList ? UIDropDownStyle.DropDownList : UIDropDownStyle.DropDown;
            set => base.DropDownStyle = value == UIDropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
        }
        public Color FillColor { get; set; }
        public Color FillColor2 { get; set; }
        public int FilterMaxCount { get; set; }
        public Color ItemHoverColor { get; set; }
        public Color ItemSelectBackColor { get; set; }
        public Color ItemSelectForeColor { get; set; }
        public Color RectColor { get; set; }
        public UIStyle Style { get; set; }
        public ContentAlignment TextAlignment { get; set; }
        public string Watermark { get; set; }
        public Rectangle ZoomScaleRect { get; set; }
    }

    /// <summary>A box that drops down a tree of tickable nodes; its Text lists the ticked ones.</summary>
    public class UIComboTreeView : Label
    {
        private readonly TreeView tree = new TreeView { Size = new Size(225, 160) };
        private readonly ToolStripDropDown dropDown = new ToolStripDropDown();

        public UIComboTreeView()
        {
            BorderStyle = BorderStyle.FixedSingle;
            dropDown.Items.Add(new ToolStripControlHost(tree));
            tree.AfterCheck += (s, e) => OnTextChanged(EventArgs.Empty);
        }

        public TreeNodeCollection Nodes => tree.Nodes;
        public bool CheckBoxes { get => tree.CheckBoxes; set => tree.CheckBoxes = value; }
        public UIDropDownStyle DropDownStyle { get; set; }
        public Color FillColor { get; set; }
        public Color FillColor2 { get; set; }
        public Color RectColor { get; set; }
        public UIStyle Style { get; set; }
        public ContentAlignment TextAlignment { get => TextAlign; set => TextAlign = value; }
        public string Watermark { get; set; }
        public Rectangle ZoomScaleRect { get; set; }

        public override string Text
        {
            get => string.Join("; ", Ticked(tree.Nodes));
            set { }
        }

        private static IEnumerable<string> Ticked(TreeNodeCollection nodes) =>
            nodes.Cast<TreeNode>().SelectMany(n => (n.Checked ? new[] { n.Text } : new string[0]).Concat(Ticked(n.Nodes)));

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (Enabled)
                dropDown.Show(this, 0, Height);
        }
    }

    public class UITextBox : TextBox
    {
        public enum UIEditType { String, Integer }

        public UIEditType Type { get; set; }
        public Color ButtonFillColor { get; set; }
        public Color ButtonFillHoverColor { get; set; }
        public Color ButtonFillPressColor { get; set; }
        public Color ButtonRectColor { get; set; }
        public Color ButtonRectHoverColor { get; set; }
        public Color ButtonRectPressColor { get; set; }
        public Color FillColor2 { get; set; }
        public Color RectColor { get; set; }
        public Color ScrollBarColor { get; set; }
        public bool ShowText { get; set; }
        public UIStyle Style { get; set; }
        public ContentAlignment TextAlignment { get; set; }
        public string Watermark { get; set; }
        public Rectangle ZoomScaleRect { get; set; }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            e.Handled = Type == UIEditType.Integer && !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
            base.OnKeyPress(e);
        }
    }

    public class UIProcessBar : ProgressBar
    {
        public Color FillColor { get; set; }
        public Color RectColor { get; set; }
        public new UIStyle Style { get; set; }
        public Rectangle ZoomScaleRect { get; set; }
    }

    public class UIProgressIndicator : Control
    {
        public UIStyle Style { get; set; }
        public Rectangle ZoomScaleRect { get; set; }

        /// <summary>
        /// This stub paints one still ring in ForeColor, while the Sunny.UI indicator animates its
        /// own busy marker.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            using (var pen = new Pen(ForeColor, 3))
                e.Graphics.DrawEllipse(pen, 4, 4, Width - 9, Height - 9);
        }
    }

    public class UIContextMenuStrip : ContextMenuStrip
    {
        public UIStyle Style { get; set; }
        public Rectangle ZoomScaleRect { get; set; }
    }
}
