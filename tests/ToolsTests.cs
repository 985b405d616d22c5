/*
 * Tests the page's tools: Excel export, the other-options grid, the actions menu's test item,
 * cache clearing, the debug and image checkboxes and the limit box, plus a JSON binding test of
 * OlxUser. Each UI test builds its own App. Dialogs are answered by WhenDialog, armed before the
 * click that opens them, because that click runs on the UI thread and waits for the modal dialog
 * to close.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MiniExcelLibs;
using Newtonsoft.Json;
using Xunit;
using static Obsalin.Tests.App;

namespace Obsalin.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void ExportWritesTheResultLeadsToTheFileTheUserNames()
        {
            using (var app = new App())
            {
                var page = RunTests.Start(app, "2");
                Until(() => !page.Session.IsProcessing);
                // A fresh temp path, so the file cannot exist before the export.
                var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
                WhenDialog(dialog => dialog.CancelButton.PerformClick());
                On(() => page.BtnExportToExcel.PerformClick());
                // Cancelling the save dialog writes no file.
                Assert.False(File.Exists(file));

                WhenDialog(dialog =>
                {
                    // The file-name box is found by its suggested name ending in .xlsx, and the
                    // button by its Save caption.
                    dialog.Controls.OfType<ComboBox>().Single(c => c.Text.EndsWith(".xlsx")).Text = file;
                    dialog.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
                });
                On(() => page.BtnExportToExcel.PerformClick());
                // MiniExcel reads the rows back as Lead; a limit of 2 gives two rows.
                var rows = MiniExcel.Query<Lead>(file).ToList();
                Assert.Equal(new[] { "Toyota Hilux 2015", "Honda Fit 2012" }, rows.Select(r => r.Title));
                Assert.Equal("+263772345678", rows[1].Phone);
                // UIMessageTip puts the message in its form's title, so the success tip is found
                // by that title.
                Assert.True(On(() => Application.OpenForms.Cast<Form>().Any(f => f.Text == new UiMessages().Successfully)));
                File.Delete(file);
            }
        }

        [Fact]
        public void OtherOptionsEditTheSettingsThatTheRunReads()
        {
            using (var app = new App())
            {
                WhenDialog(dialog =>
                {
                    var grid = dialog.Controls.OfType<PropertyGrid>().Single();
                    // Sets FilterUrls through the property descriptor, as the grid does on an
                    // edit.
                    TypeDescriptor.GetProperties(grid.SelectedObject)["FilterUrls"].SetValue(grid.SelectedObject, "toyota");
                    dialog.Close();
                });
                On(() => app.Page.BtnOtherOptions.PerformClick());
                // Start zeroes only the pauses, so the filter from the grid still holds: "toyota"
                // passes over 1001, the Hilux, and a limit of 3 leaves 1002 and 1003.
                var page = RunTests.Start(app, "3");
                Until(() => !page.Session.IsProcessing);
                Assert.Equal(new[] { "1002", "1003" }, On(() => page.Result.Datas.Select(l => l.ExtId).ToArray()));
            }
        }

        [Fact]
        public void ActionsOpenTheMenuWhoseTestLogsTheListingPagesNewTargets()
        {
            using (var app = new App())
            {
                var page = app.Page;
                On(() => page.BtnActions.PerformClick());
                Assert.True(On(() => page.MnActions.Visible));
                On(() => page.Category.SelectedIndex = 4);
                Until(() => app.Address == app.Site + "cars");
                On(() => page.MnTest.PerformClick());
                // A second test finds the same 4 ads, now already targets, so it adds 0.
                On(() => page.MnTest.PerformClick());
                Until(() => page.Log.Datas.Count(l => l.Status == "Test") == 2);
                Assert.Equal(new[] { "Test: 4 ads on the page, 4 new targets", "Test: 4 ads on the page, 0 new targets" },
                    On(() => page.Log.Datas.Where(l => l.Status == "Test").Select(l => l.Message).ToArray()));
            }
        }

        [Fact]
        public void ClearCacheAsksThenClearsTheBrowsersCookiesAndReopensThePage()
        {
            using (var app = new App())
            {
                var page = app.Page;
                // Reads the site's visitor cookie from the browser's cookie jar.
                string Visitor() => On(() => page.Browser.WebView.Cookies.GetCookies(new Uri(app.Site))["visitor"]?.Value);
                var first = Visitor();
                // The server set a visitor cookie when the site first loaded.
                Assert.NotNull(first);
                WhenDialog(dialog => dialog.CancelButton.PerformClick());
                On(() => page.MnClearCache.PerformClick());
                // Cancelling the question keeps the cookie.
                Assert.Equal(first, Visitor());

                WhenDialog(dialog => dialog.AcceptButton.PerformClick());
                On(() => page.MnClearCache.PerformClick());
                // After OK, a different visitor cookie shows that the jar was cleared and the page
                // was loaded again.
                Until(() => Visitor() != null && Visitor() != first);
                Assert.Equal(app.Site, app.Address);
            }
        }

        [Fact]
        public void SmallControlsSetTheSessionAndEnterInTheLimitStartsTheRun()
        {
            using (var app = new App())
            {
                var page = app.Page;
                On(() =>
                {
                    page.IsDebug.Checked = true;
                    page.IsLoadImages.Checked = true;
                    page.LimitResults.Text = "2";
                    // Setting Text in code skips the digit filter of the key press handler, so "x"
                    // gets in; the limit stays at 2, the last number.
                    page.LimitResults.Text = "x";
                });
                Assert.True(page.Session.IsDebug && page.Session.IsLoadImage);
                Assert.Equal(2, page.Session.TargetLimit);

                On(() =>
                {
                    page.SaveToList.Nodes[0].Checked = true;
                    page.LimitResults.Text = "1";
                    // OnKeyDown is protected, so it is called through reflection to press Enter in
                    // the limit box.
                    typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(page.LimitResults, new object[] { new KeyEventArgs(Keys.Enter) });
                });
                // The run has already begun when the Enter handler returns.
                Assert.True(page.Session.IsProcessing);
                Until(() => !page.Session.IsProcessing);
            }
        }

        [Fact]
        public void SellerProfileJsonBindsWithItsImagesAndShowroomAddress()
        {
            var json = @"{""data"":{""id"":42,""name"":""Tendai"",""has_phone"":true,""phone"":""+263771234567"",
                ""locations"":[{""city"":""Harare""}],
                ""images"":[{""id"":9000000000,""external_id"":""img-1"",""height"":480,""url"":""http://img/1.jpg""}],
                ""showroom_address"":{""pincode"":""00263"",""addressLine1"":""1 Samora Machel Ave"",""city"":""Harare"",""latitude"":""-17.8""}}}";
            // The profile sits under "data", which binds to UserData.
            var user = JsonConvert.DeserializeObject<OlxUser>(json).UserData;
            Assert.Equal((42, "Tendai", true, "+263771234567"), (user.id, user.name, user.has_phone, user.phone));
            // Locations stay a raw JSON array.
            Assert.IsType<Newtonsoft.Json.Linq.JArray>(user.locations);
            // 9000000000 is beyond Int32, which Json.NET cannot put into an int, so the image id
            // binds as a 64-bit number.
            Assert.Equal((9000000000L, "img-1", 480, "http://img/1.jpg"), (user.images[0].id, user.images[0].external_id, user.images[0].height, user.images[0].url));
            // Json.NET matches names regardless of case, so "pincode" fills Pincode.
            Assert.Equal(("00263", "1 Samora Machel Ave", "Harare", "-17.8"), (user.showroom_address.Pincode, user.showroom_address.addressLine1, user.showroom_address.city, user.showroom_address.latitude));
            // Without "data", UserData stays null.
            Assert.Null(JsonConvert.DeserializeObject<OlxUser>("{}").UserData);
        }
    }
}
