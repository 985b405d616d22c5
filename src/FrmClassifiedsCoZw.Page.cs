/*
 * Drives one scraping tool page. The constructor docks a browser and two grids into the designer's
 * layout and builds an AppSession over the grids' lists. BtnProses either starts a run through
 * GetLinks or, during one, sets IsStopScroll. While a run goes on, SetRunning turns on timers that
 * send leads, save the session and show progress. Server lists fill the Save to List tree. Longer
 * work runs in async state machines, which SaveSession, SaveLeads and the browser's events start
 * without waiting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using AngleSharp.Html.Parser;
using MiniExcelLibs;
using Obsalin.Shared;
using Sunny.UI;

namespace Obsalin
{
    public partial class FrmClassifiedsCoZw : FrmWithCallBack
    {
        /// <summary>
        /// Also names the Excel export file and appears in the main window's title.
        /// </summary>
        public const string ToolCode = "ClassifiedsCoZw";

        // The site's category pages of the Category list's plain items; the others open the main page.
        private static readonly Dictionary<string, string> CategoryIds = new Dictionary<string, string>
        {
            ["※ Articles for sale -Electronics"] = "electronics",
            ["🏭  Building Materials & Hardware"] = "building-materials",
            ["⚙️  Car Parts"] = "car-parts",
            ["🚗  Cars & SUV for sale"] = "cars",
            ["📽  CCTV & Security"] = "cctv-security",
            ["🏠  House & Apartment for rent"] = "houses-for-rent",
        };

        /// <summary>
        /// One shared Random: instances made in quick succession on .NET Framework can get the same
        /// seed and give equal waits.
        /// </summary>
        private static readonly Random random = new Random();

        /// <summary>
        /// The designer's caption, kept so SetRunning can put it back after showing Stop.
        /// </summary>
        private readonly string startText;

        /// <summary>
        /// Keeps a timer tick from starting a second save while one is still waiting on the server.
        /// </summary>
        private bool savingLeads;

        /// <summary>
        /// Remembers a save asked for during a running one, so that request is not lost.
        /// </summary>
        private bool saveLeadsAgain;

        public FrmClassifiedsCoZw(FrmMenu menu) : base(menu)
        {
            // Must run first: it creates MainContainer, TabResult, TabLogs and BtnProses, which
            // the lines below use.
            InitializeComponent();
            Browser = new BrowserControl { Dock = DockStyle.Fill };
            MainContainer.Panel1.Controls.Add(Browser);
            // Result and Log are set before AppSession is built and before any AddLog, which
            // writes into Log.
            Result = new DataGrid<Lead> { Dock = DockStyle.Fill };
            TabResult.Controls.Add(Result);
            Log = new DataGrid<Log> { Dock = DockStyle.Fill };
            TabLogs.Controls.Add(Log);
            Session = new AppSession(ToolCode, "Classifieds.co.zw", new AppSettings());
            Session.SetData(Result.Datas, Log.Datas);
            Browser.BrowserReady += OnBrowserReady;
            Browser.DriverInitiated += OnDriverInitiated;
            startText = BtnProses.Text;
            InitPage();
        }

        public AppSession Session { get; }
        public DataGrid<Lead> Result { get; }
        public string UrlUtama => Account.SiteUrl;
        private List<string> LstStr { get; } = new List<string>();
        private HtmlParser Parser { get; } = new HtmlParser();

        /// <summary>
        /// null becomes "" because TryGetValue throws on a null key. Keys match exactly, so "⚙️
        /// Car Parts" gives "car-parts", while the same text with other spacing gives "".
        /// </summary>
        public string GetCategoryId(string category) => CategoryIds.TryGetValue(category ?? "", out var id) ? id : "";

        /// <summary>Loads the user's lists from the server into Save to List: node Name the id, Text the name.</summary>
        private async Task SetDataList(bool showDone)
        {
            try
            {
                var lists = await Api.GetListsAsync();
                // A refused call logs the server's message and leaves the tree as it was.
                if (!lists.Success)
                {
                    AddLog(lists.Message, "Error", true);
                    return;
                }
                // Cleared only after a good answer and rebuilt with new, unticked nodes, so any
                // list ticked before must be ticked again.
                SaveToList.Nodes.Clear();
                foreach (var list in lists.Data)
                    SaveToList.Nodes.Add(new TreeNode(list.Name) { Name = list.Id });
                // BtnAddList passes true so the user sees that the reload finished.
                if (showDone)
                    UIMessageTip.ShowOk(BaseConfig<UiMessages>.Current.Successfully);
            }
            catch (Exception ex)
            {
                // Catches network errors and replies that are not JSON, and logs them instead of
                // letting them escape the awaiting handler.
                AddLog(ex.Message, "Error", true);
            }
        }

        private void SaveSession(bool SaveData)
        {
            // Start runs the machine's MoveNext at once on this thread up to its first unfinished
            // await, as calling an async void method would. The caller goes on without waiting for
            // the save.
            var machine = new SaveDataMachine { Builder = AsyncVoidMethodBuilder.Create(), Owner = this, SaveData = SaveData, State = -1 };
            machine.Builder.Start(ref machine);
        }

        /// <summary>Saves the leads not saved yet; asked while a save goes on, it saves again after it.</summary>
        private void SaveLeads()
        {
            // However many ticks come, at most one save runs and at most one more is queued behind
            // it.
            if (savingLeads)
            {
                saveLeadsAgain = true;
                return;
            }
            savingLeads = true;
            // Started as in SaveSession.
            var machine = new SaveLeadsMachine { Builder = AsyncVoidMethodBuilder.Create(), Owner = this, State = -1 };
            machine.Builder.Start(ref machine);
        }

        /// <summary>Leads that the settings leave out of the save.</summary>
        private bool IsIgnored(Lead lead) =>
            (Session.Settings.IsSaveOnlyHasPhone && string.IsNullOrEmpty(lead.Phone))
            || (!string.IsNullOrEmpty(Session.Settings.FilterPhoneInitial) && !(lead.Phone ?? "").StartsWith(Session.Settings.FilterPhoneInitial));

        /// <summary>
        /// FilterUrls is split on comma, semicolon or newline, and each piece is trimmed, which
        /// also drops the \r of Windows line ends. Empty pieces are skipped, so a trailing
        /// separator does not match every url. For example, "cars, /rent\r\n" gives "cars" and
        /// "/rent", and any url containing either one is filtered. Contains is ordinal and
        /// case-sensitive.
        /// </summary>
        private bool IsFilteredUrl(string url) =>
            Session.Settings.FilterUrls.Split(',', ';', '\n').Select(f => f.Trim()).Any(f => f != "" && url.Contains(f));

        /// <summary>A random wait between the settings' min and max seconds, in milliseconds.</summary>
        private static int Interval(int min, int max) => random.Next(min, Math.Max(min, max) + 1) * 1000;

        /// <summary>Locks the choices while a run goes on; frees them, and offers Continue and export, after.</summary>
        private void SetRunning(bool running)
        {
            Category.Enabled = LimitResults.Enabled = SaveToList.Enabled = BtnAddList.Enabled = !running;
            BtnRefreshList.Enabled = BtnOtherOptions.Enabled = BtnActions.Enabled = !running;
            BtnProses.Text = running ? BaseConfig<UiMessages>.Current.Stop : startText;
            Session.IsProcessing = running;
            // Cleared both when a run starts and when it ends, so a late Stop from one run cannot
            // end the next one at once.
            Session.IsStopScroll = false;
            // All three timers tick only while a run goes on.
            timerSaveSetting.Enabled = timerSaveToDb.Enabled = TimerWaiting.Enabled = running;
            // Hidden here; TimerWaiting's next tick shows them again while processing.
            Waiting.Visible = Progres.Visible = false;
            BtnExportToExcel.Visible = !running && Result.Datas.Count > 0;
            // For example, 3 of 10 targets done shows Continue; all 10 done hides it.
            BtnContinue.Visible = !running && Session.Targets.Any(t => !t.IsDone);
        }

        /// <summary>
        /// Started as in SaveSession, so the event handler returns without waiting.
        /// </summary>
        private void OnBrowserReady(object sender, EventArgs e)
        {
            var machine = new OnBrowserReadyState { Builder = AsyncVoidMethodBuilder.Create(), Owner = this, State = -1 };
            machine.Builder.Start(ref machine);
        }

        private void OnDriverInitiated(object sender, EventArgs e)
        {
            var machine = new OnDriverInitiatedState { Builder = AsyncVoidMethodBuilder.Create(), Owner = this, State = -1 };
            machine.Builder.Start(ref machine);
        }

        /// <summary>
        /// One button both starts and stops a run. During a run it only sets IsStopScroll; nothing
        /// is cancelled here.
        /// </summary>
        private void BtnProses_Click(object sender, EventArgs e)
        {
            if (Session.IsProcessing)
                Session.IsStopScroll = true;
            else
                GetLinks();
        }

        /// <summary>
        /// Unlike BtnProses, it does not call GetLinks and leaves Session.Targets as they are; it
        /// starts ScrapeRunner at Step 1.
        /// </summary>
        private void BtnContinue_Click(object sender, EventArgs e)
        {
            SetRunning(true);
            new ScrapeRunner { Owner = this, Step = 1 }.StartScrape();
        }

        private void TimerWaiting_Tick(object sender, EventArgs e)
        {
            Waiting.Visible = Progres.Visible = Session.IsProcessing;
            // Maximum is set before Value and is at least 1, and Value is clamped to it. With 0
            // targets the bar shows 0 of 1; with 7 targets of which 3 are done it shows 3 of 7.
            Progres.Maximum = Math.Max(1, Session.Targets.Count);
            Progres.Value = Math.Min(Progres.Maximum, Session.Targets.Count(t => t.IsDone));
        }

        private void timerSaveToDb_Tick(object sender, EventArgs e) => SaveLeads();

        private void timerSaveSetting_Tick(object sender, EventArgs e) => SaveSession(true);

        private async void BtnAddList_Click(object sender, EventArgs e)
        {
            var name = "";
            // A cancelled dialog or a blank name adds nothing.
            if (!ShowInputDialog(BaseConfig<UiMessages>.Current.NewListName, ref name) || string.IsNullOrWhiteSpace(name))
                return;
            try
            {
                var added = await Api.AddListAsync(name.Trim());
                if (!added.Success)
                    AddLog(added.Message, "Error", true);
                // Reloads even when the add failed, so the tree matches the server either way.
                await SetDataList(true);
            }
            catch (Exception ex)
            {
                AddLog(ex.Message, "Error", true);
            }
        }

        private void BtnOtherOptions_Click(object sender, EventArgs e)
        {
            // The PropertyGrid edits Session.Settings in place, so each change takes effect as it
            // is made, with no OK step. The using block disposes the form once it closes.
            using (var dialog = new Form { Text = BtnOtherOptions.Text, ClientSize = new Size(420, 420), StartPosition = FormStartPosition.CenterParent })
            {
                dialog.Controls.Add(new PropertyGrid { SelectedObject = Session.Settings, Dock = DockStyle.Fill });
                dialog.ShowDialog(FrmMenu);
            }
        }

        private void BtnActions_Click(object sender, EventArgs e) => MnActions.Show(BtnActions, 0, BtnActions.Height);

        private async void MnTest_Click(object sender, EventArgs e)
        {
            var targets = Session.Targets.Count;
            // The change in Session.Targets.Count across this call is logged as its new targets:
            // for example, 10 before and 14 after gives 4.
            var elements = await GetLeadElementsAsync();
            AddLog($"Test: {elements.Count} ads on the page, {Session.Targets.Count - targets} new targets", "Test", true);
        }

        private void BtnExportToExcel_Click(object sender, EventArgs e)
        {
            using (var dialog = new SaveFileDialog { Filter = "Excel|*.xlsx", FileName = ToolCode + ".xlsx" })
            {
                if (dialog.ShowDialog(FrmMenu) != DialogResult.OK)
                    return;
                // overwriteFile lets it replace an existing file, which SaveFileDialog's default
                // overwrite prompt has already asked about.
                MiniExcel.SaveAs(dialog.FileName, Result.Datas, overwriteFile: true);
                UIMessageTip.ShowOk(BaseConfig<UiMessages>.Current.Successfully);
            }
        }

        private void IsDebug_CheckedChanged(object sender, EventArgs e) => Session.IsDebug = IsDebug.Checked;

        private void IsLoadImages_CheckedChanged(object sender, EventArgs e) => Session.IsLoadImage = IsLoadImages.Checked;

        private void LimitResults_TextChanged(object sender, EventArgs e)
        {
            // Text that is not a whole number, such as "" or "12a", keeps the last good limit.
            if (int.TryParse(LimitResults.Text, out var limit))
                Session.TargetLimit = limit;
        }

        private void LimitResults_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter starts a run from the limit box but never stops one.
            if (e.KeyCode == Keys.Enter && !Session.IsProcessing)
                BtnProses.PerformClick();
        }
    }
}
