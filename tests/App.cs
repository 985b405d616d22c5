using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Obsalin.Tests
{
    /// <summary>
    /// The program as a user starts it, against the replacement server (its own process, as the user
    /// starts it) on a free loopback port; all windows live on one UI thread, reached through On.
    /// </summary>
    public sealed class App : IDisposable
    {
        private static readonly Control Ui = StartUi();

        private readonly Process server;
        public readonly string Api;
        public readonly string Site;
        public readonly FrmMenu Menu;

        public App()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            server = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Stubs.exe")}\" {port}") { UseShellExecute = false, RedirectStandardOutput = true });
            Api = $"http://127.0.0.1:{port}/api/";
            Site = $"http://127.0.0.1:{port}/site/";
            for (var tries = 0; Get("lists") == null && tries < 100; tries++)
                Thread.Sleep(100);
            var account = new Account { UserName = "tester", ServerUrl = Api, SiteUrl = Site };
            Menu = On(() =>
            {
                var menu = new FrmMenu(account);
                menu.Show();
                return menu;
            });
            Until(() => Page.BtnProses.Enabled);
        }

        public FrmClassifiedsCoZw Page => Menu.Page;

        public string Address => On(() => Page.Browser.WebView.Source?.ToString());

        private static Control StartUi()
        {
            Control ui = null;
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                ui = new Control();
                ui.CreateControl();
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            return ui;
        }

        /// <summary>What the server answers to a GET of the path: its Data, or null when it is not up.</summary>
        public JToken Get(string path)
        {
            try
            {
                using (var client = new WebClient())
                    return JObject.Parse(client.DownloadString(Api + path))["Data"];
            }
            catch (WebException)
            {
                return null;
            }
        }

        public static T On<T>(Func<T> func) => (T)Ui.Invoke(func);

        public static void On(Action action) => Ui.Invoke(action);

        /// <summary>Waits until the condition, read on the UI thread, holds.</summary>
        public static void Until(Func<bool> condition, int seconds = 30)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!On(condition))
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("The condition did not come true in time");
                Thread.Sleep(50);
            }
        }

        /// <summary>Answers the next modal dialog that opens, as the user would.</summary>
        public static void WhenDialog(Action<Form> answer) => On(() =>
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (dialog == null)
                    return;
                timer.Dispose();
                answer(dialog);
            };
            timer.Start();
        });

        public void Dispose()
        {
            On(() => Menu.Dispose());
            server.Kill();
        }
    }
}
