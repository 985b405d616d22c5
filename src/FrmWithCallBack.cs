using System;
using Obsalin.Shared;
using Sunny.UI;
using WebView2.DevTools.Dom;

namespace Obsalin
{
    /// <summary>
    /// Base of the tool pages: the main window, the account and its server, the browser, the log.
    /// </summary>
    public class FrmWithCallBack : UIPage
    {
        public FrmWithCallBack(FrmMenu menu)
        {
            FrmMenu = menu;
            Account = menu.Account;
            Api = menu.Api;
        }

        public FrmMenu FrmMenu { get; }
        public Account Account { get; }
        public ApiClient Api { get; }
        public BrowserControl Browser { get; protected set; }
        public WebView2DevToolsContext Driver => Browser?.Driver;
        public DataGrid<Log> Log { get; protected set; }

        /// <summary>Adds a row to the Logs tab; toConsole writes it to the console too.</summary>
        public void AddLog(string message, string status = "", bool toConsole = false)
        {
            var log = new Log { Time = DateTime.Now, Message = message, Status = status };
            Log.AddData(log);
            if (toConsole)
                Console.WriteLine($"{log.Time:HH:mm:ss} {status} {message}");
        }
    }
}
