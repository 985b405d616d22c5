/*
 * End-to-end tests of a run on the scraper page. Each test builds its own App, which starts the
 * server process and opens the menu window. Controls are set and read on the UI thread through On,
 * and Until waits until the session stops processing. The tests then check the leads in Result,
 * the session's page counter, the buttons and the log. Start is the shared setup for a run and is
 * also used by SaveTests and ToolsTests.
 */
using System;
using System.Linq;
using Xunit;
using static Obsalin.Tests.App;

namespace Obsalin.Tests
{
    public class RunTests
    {
        /// <summary>Picks the cars category, ticks the first list, types the limit and presses Start.</summary>
        internal static FrmClassifiedsCoZw Start(App app, string limit, Action<AppSettings> settings = null)
        {
            var page = app.Page;
            // Index 0 is set before 4 so that picking cars is a real change of selection, even
            // when a prior Start in the same App left it on 4; otherwise no change event would
            // reopen the cars page.
            On(() => page.Category.SelectedIndex = 0);
            On(() => page.Category.SelectedIndex = 4);
            // Start is pressed only once the browser's address is the cars listing page.
            Until(() => app.Address == app.Site + "cars");
            On(() =>
            {
                page.SaveToList.Nodes[0].Checked = true;
                page.LimitResults.Text = limit;
                // Both bounds of each pause are zeroed so runs end quickly; the caller's callback
                // runs afterwards and can raise them again.
                page.Session.Settings.IntervalNextPageMin = page.Session.Settings.IntervalNextPageMax = 0;
                page.Session.Settings.IntervalDetailMin = page.Session.Settings.IntervalDetailMax = 0;
                settings?.Invoke(page.Session.Settings);
                // The click shares the Invoke with the edits above, so it always sees the ticked
                // list, the limit and the settings.
                page.BtnProses.PerformClick();
            });
            return page;
        }

        /// <summary>
        /// The leads are copied into an array on the UI thread, so later changes to Result do not
        /// touch what a test compares.
        /// </summary>
        private static string[] ExtIds(FrmClassifiedsCoZw page) => On(() => page.Result.Datas.Select(l => l.ExtId).ToArray());

        [Fact]
        public void RunReadsBothListingPagesUpToTheLimit()
        {
            using (var app = new App())
            {
                // The cars page shows 4 ads (see the Test log in ToolsTests), so a limit of 6
                // needs the second listing page, which is why Page ends at 2.
                var page = Start(app, "6");
                // Read right after the click: while running, the start button reads Stop.
                Assert.Equal("Stop", On(() => page.BtnProses.Text));
                Assert.Contains("tester", On(() => app.Menu.Text));
                Until(() => !page.Session.IsProcessing);
                Assert.Equal(new[] { "1001", "1002", "1003", "1004", "1005", "1006" }, ExtIds(page));
                var lead = On(() => page.Result.Datas[0]);
                Assert.Equal(("Toyota Hilux 2015", "+263771234567", "Harare"), (lead.Title, lead.Phone, lead.Location));
                // The third lead has no phone and gets an empty string, not null.
                Assert.Equal("", On(() => page.Result.Datas[2].Phone));
                Assert.Equal(2, page.Session.Page);
                // After the run, export shows, the category unlocks, Continue stays hidden and the
                // start button's text is empty.
                Assert.True(On(() => page.BtnExportToExcel.Visible && page.Category.Enabled && !page.BtnContinue.Visible && page.BtnProses.Text == ""));
                Assert.Contains(On(() => page.Log.Datas.ToArray()), l => l.Message == "6 leads read");
            }
        }

        [Fact]
        public void StartWithNoListOrNoLimitWarnsAndStartsNothing()
        {
            using (var app = new App())
            {
                string warning = null;
                // Arms a dialog answer that keeps the warning's first control (the label, added
                // first by UIMessageDialog) and presses OK. It must be armed before the click,
                // because the click blocks inside the modal dialog until it closes.
                void AnswerWarning() => WhenDialog(dialog =>
                {
                    warning = dialog.Controls[0].Text;
                    dialog.AcceptButton.PerformClick();
                });
                AnswerWarning();
                On(() =>
                {
                    app.Page.LimitResults.Text = "3";
                    app.Page.BtnProses.PerformClick();
                });
                Assert.Equal(new UiMessages().SelectListBeforeStart, warning);
                Assert.False(app.Page.Session.IsProcessing);
                Assert.Empty(app.Page.Session.Targets);

                AnswerWarning();
                // The log count is kept to show that the second refusal logs nothing.
                var logs = On(() => app.Page.Log.Datas.Count);
                On(() =>
                {
                    app.Page.SaveToList.Nodes[0].Checked = true;
                    app.Page.LimitResults.Text = "";
                    app.Page.BtnProses.PerformClick();
                });
                Assert.Equal(new UiMessages().LimitBeforeStart, warning);
                Assert.True(On(() => app.Page.BtnProses.Enabled && app.Page.Log.Datas.Count == logs));
                Assert.False(app.Page.Session.IsProcessing);
            }
        }

        [Fact]
        public void StopHaltsTheRunAndContinueReadsTheTargetsLeftOnce()
        {
            using (var app = new App())
            {
                // A detail pause of 1 keeps the run slow enough to press Stop between leads.
                var page = Start(app, "6", s => s.IntervalDetailMin = s.IntervalDetailMax = 1);
                // A progress maximum of 6 matches the limit, so detail reading has begun.
                Until(() => page.Progres.Visible && page.Progres.Maximum == 6);
                On(() => page.BtnProses.PerformClick());
                Until(() => !page.Session.IsProcessing);
                Assert.True(On(() => page.BtnContinue.Visible));
                // At least one lead was read, and not all six.
                Assert.InRange(ExtIds(page).Length, 1, 5);

                On(() => page.BtnContinue.PerformClick());
                Until(() => !page.Session.IsProcessing);
                // Continue reads only what was left: each of the six leads appears once and in
                // order.
                Assert.Equal(new[] { "1001", "1002", "1003", "1004", "1005", "1006" }, ExtIds(page));
                Assert.False(On(() => page.BtnContinue.Visible));
            }
        }

        [Fact]
        public void FilteredLinksArePassedOverAndALimitReachedStaysOnTheFirstPage()
        {
            using (var app = new App())
            {
                // The Honda Fit (1002, in the export test) is passed over, yet it counts as a done
                // target. So 1001, 1002 and 1003 reach the limit of 3 and no second page is
                // loaded.
                var page = Start(app, "3", s => s.FilterUrls = "honda-fit");
                Until(() => !page.Session.IsProcessing);
                Assert.Equal(new[] { "1001", "1003" }, ExtIds(page));
                Assert.Equal(1, page.Session.Page);
                Assert.Equal(3, page.Session.Targets.Count(t => t.IsDone));
            }
        }
    }
}
