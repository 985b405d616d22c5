// Stand-in for the WebView2 browser control and WebView2.DevTools.Dom, which no registry serves and
// which need a renderer this machine lacks. The control loads pages over HTTP (HttpClient, with
// cookies) and draws only the address; the DOM context hands the loaded page to AngleSharp.
using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AngleSharp.Dom;
using AngleSharp.Html.Parser;

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        private HttpClient http;
        private CancellationTokenSource loading = new CancellationTokenSource();

        public WebView2() => ClearBrowsingData();

        public CookieContainer Cookies { get; private set; }
        public Uri Source { get; private set; }
        public string Html { get; private set; } = "";

        /// <summary>Loads the address (relative ones against the open page) as the open page.</summary>
        public async Task NavigateAsync(string url)
        {
            Stop();
            var token = loading.Token;
            var address = Source == null ? new Uri(url) : new Uri(Source, url);
            string html;
            using (var response = await http.GetAsync(address, token))
                html = await response.Content.ReadAsStringAsync();
            token.ThrowIfCancellationRequested();
            Source = address;
            Html = html;
            Invalidate();
        }

        public void Stop()
        {
            loading.Cancel();
            loading = new CancellationTokenSource();
        }

        public void ClearBrowsingData()
        {
            Cookies = new CookieContainer();
            http = new HttpClient(new HttpClientHandler { CookieContainer = Cookies });
        }

        protected override void OnPaint(PaintEventArgs e) =>
            TextRenderer.DrawText(e.Graphics, Source?.ToString() ?? "", Font, new Point(4, 4), ForeColor);
    }
}

namespace WebView2.DevTools.Dom
{
    using WebView = Microsoft.Web.WebView2.WinForms.WebView2;

    public class WebView2DevToolsContext
    {
        private readonly WebView view;

        public WebView2DevToolsContext(WebView view) => this.view = view;

        /// <summary>
        /// Each query parses the last loaded HTML text afresh, so results show the page as served,
        /// not a live DOM that scripts have changed, as in WebView2.DevTools.Dom.
        /// </summary>
        public Task<HtmlElement[]> QuerySelectorAllAsync(string selector) =>
            Task.FromResult(new HtmlParser().ParseDocument(view.Html).QuerySelectorAll(selector).Select(e => new HtmlElement(e)).ToArray());

        public async Task<HtmlElement> QuerySelectorAsync(string selector) => (await QuerySelectorAllAsync(selector)).FirstOrDefault();
    }

    public class HtmlElement
    {
        private readonly IElement element;

        public HtmlElement(IElement element) => this.element = element;

        public Task<string> GetOuterHtmlAsync() => Task.FromResult(element.OuterHtml);

        /// <summary>
        /// TextContent keeps the text of hidden elements and has no layout line breaks, unlike a
        /// browser's innerText.
        /// </summary>
        public Task<string> GetInnerTextAsync() => Task.FromResult(element.TextContent);

        public Task<string> GetAttributeAsync(string name) => Task.FromResult(element.GetAttribute(name));

        public Task<HtmlElement> QuerySelectorAsync(string selector)
        {
            var found = element.QuerySelector(selector);
            return Task.FromResult(found == null ? null : new HtmlElement(found));
        }
    }
}
