/*
 * Tests that the leads of a run reach the server's lists. Each test shortens a save timer on the
 * page, runs through RunTests.Start, and waits for the run to end and for a "Saved leads" log
 * entry. It then checks the session's insert, update and ignored counters and reads the server's
 * data through App.Get.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static Obsalin.Tests.App;

namespace Obsalin.Tests
{
    public class SaveTests
    {
        /// <summary>
        /// The run ending alone is not awaited; the log must also show that the save has happened.
        /// </summary>
        private static void WaitForSave(FrmClassifiedsCoZw page) =>
            Until(() => !page.Session.IsProcessing && page.Log.Datas.Any(l => l.Message.StartsWith("Saved leads")));

        [Fact]
        public void RunSavesEachLeadOnceIntoEveryTickedListAndUpdatesItNextTime()
        {
            using (var app = new App())
            {
                On(() =>
                {
                    // Start ticks list 1, so list 2 is added here and each lead is saved twice.
                    app.Page.SaveToList.Nodes[1].Checked = true;
                    // The save timer is cut to 200 ms so that saving happens within the test.
                    app.Page.timerSaveToDb.Interval = 200;
                });
                var page = RunTests.Start(app, "6", s => s.IntervalDetailMin = s.IntervalDetailMax = 1);
                WaitForSave(page);
                // 12 inserts are the 6 leads times the 2 ticked lists.
                Assert.Equal((12, 0, 0), (page.Session.JmlInsert, page.Session.JmlUpdate, page.Session.JmlIgnored));
                foreach (var list in new[] { "1", "2" })
                    Assert.Equal(new[] { "1001", "1002", "1003", "1004", "1005", "1006" }, app.Get($"lists/{list}/leads").Select(l => (string)l["ExtId"]));
                Assert.Equal("+263771234567", (string)app.Get("lists/1/leads")[0]["Phone"]);

                // The same six leads again: all 12 become updates, and list 1 still holds 6 leads,
                // with no duplicates.
                RunTests.Start(app, "6");
                WaitForSave(page);
                Assert.Equal((0, 12, 0), (page.Session.JmlInsert, page.Session.JmlUpdate, page.Session.JmlIgnored));
                Assert.Equal(6, app.Get("lists/1/leads").Count());
            }
        }

        [Fact]
        public void LeadWithoutPhoneIsIgnoredWhenOnlyLeadsWithPhonesAreSaved()
        {
            using (var app = new App())
            {
                // With a limit of 4, lead 1003 has no phone, so 3 leads are inserted and 1 is
                // ignored.
                var page = RunTests.Start(app, "4", s => s.IsSaveOnlyHasPhone = true);
                WaitForSave(page);
                Assert.Equal((3, 1), (page.Session.JmlInsert, page.Session.JmlIgnored));
                Assert.Equal(new[] { "1001", "1002", "1004" }, app.Get("lists/1/leads").Select(l => (string)l["ExtId"]));
            }
        }

        [Fact]
        public void SessionIsStoredAsTheToolsPluginSetting()
        {
            using (var app = new App())
            {
                On(() => app.Page.timerSaveSetting.Interval = 200);
                var page = RunTests.Start(app, "3", s =>
                {
                    s.IntervalDetailMin = s.IntervalDetailMax = 1;
                    s.FilterUrls = "ford";
                });
                // Waits until the server holds this tool's plugin setting, with its Settings as a
                // JSON string.
                Until(() => app.Get("pluginsettings?toolCode=ClassifiedsCoZw").FirstOrDefault()?["Settings"]?.Type == JTokenType.String);
                var setting = app.Get("pluginsettings?toolCode=ClassifiedsCoZw").Single();
                // Location is the category's shown text, Title the site's name and Keyword empty.
                Assert.Equal(("🚗  Cars & SUV for sale", "Classifieds.co.zw", ""), ((string)setting["Location"], (string)setting["Title"], (string)setting["Keyword"]));
                Assert.Equal("ford", (string)JObject.Parse((string)setting["Settings"])["FilterUrls"]);
                // Lets the run and its save end before the App is disposed.
                WaitForSave(page);
            }
        }
    }
}
