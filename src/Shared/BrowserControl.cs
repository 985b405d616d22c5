using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using WebView2.DevTools.Dom;
using WebView = Microsoft.Web.WebView2.WinForms.WebView2;

namespace Obsalin.Shared
{
    public class BrowserConfig
    {
        /// <summary>Seconds to wait for a page or its elements.</summary>
        public int DefaultTimeout { get; set; } = 10;
    }

    /// <summary>
    /// A page's browser: the WebView2 control, its DOM context (the driver) and their events.
    /// </summary>
    public class BrowserControl : UserControl
    {
        public BrowserControl()
        {
            WebView = new WebView { Dock = DockStyle.Fill };
            Controls.Add(WebView);
        }

        public BrowserConfig Cfg { get; } = new BrowserConfig();
        public WebView WebView { get; }
        public WebView2DevToolsContext Driver { get; private set; }

        public event EventHandler BrowserReady;
        public event EventHandler DriverInitiated;

        public Task InitBrowser()
        {
            Driver = new WebView2DevToolsContext(WebView);
            BrowserReady?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        /// <summary>Makes a new driver on the open page and says so; this browser takes no launch options.</summary>
        public Task InitDriver(string options)
        {
            Driver = new WebView2DevToolsContext(WebView);
            DriverInitiated?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public Task NavigateToAsync(string url) => WebView.NavigateAsync(url);

        /// <summary>Opens the address and waits for it to load, at most ms milliseconds.</summary>
        public async Task NavigateAndWaitAsync(string url, int ms)
        {
            var load = WebView.NavigateAsync(url);
            if (await Task.WhenAny(load, Task.Delay(ms)) == load)
                await load;
        }
    }
}
