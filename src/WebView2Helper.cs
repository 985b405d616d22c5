using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WebView2.DevTools.Dom;
using WebView = Microsoft.Web.WebView2.WinForms.WebView2;

namespace Obsalin
{
    public static class WebView2Helper
    {
        /// <summary>Clears the browser's data and gives back the address that was open.</summary>
        public static Task<string> ClearCache(WebView webView)
        {
            var url = webView.Source?.ToString();
            webView.ClearBrowsingData();
            return Task.FromResult(url);
        }

        /// <summary>Waits for the elements that match the selector; empty when none came in time.</summary>
        public static async Task<List<HtmlElement>> WaitElementsSafe(WebView2DevToolsContext driver, string selector, int timeoutSeconds)
        {
            var end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            try
            {
                while (true)
                {
                    var found = await driver.QuerySelectorAllAsync(selector);
                    if (found.Length > 0 || DateTime.UtcNow >= end)
                        return found.ToList();
                    await Task.Delay(250);
                }
            }
            catch (Exception)
            {
                return new List<HtmlElement>();
            }
        }

        /// <summary>The element's text or, for one without (an image), its alt text; else fallback.</summary>
        public static async Task<string> GetText(HtmlElement element, string fallback)
        {
            var text = (await element.GetInnerTextAsync())?.Trim();
            if (string.IsNullOrEmpty(text))
                text = (await element.GetAttributeAsync("alt"))?.Trim();
            return string.IsNullOrEmpty(text) ? fallback : text;
        }
    }
}
