/*
 * Tests the page as App opens it. The browser is on the site root, the save-list tree holds the
 * server's two lists, a category choice moves the browser, and the refresh and add-list buttons
 * reload the tree from the server.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Obsalin.Tests.App;

namespace Obsalin.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartLoadsListsOpensSiteAndEnablesControls()
        {
            using (var app = new App())
            {
                var page = app.Page;
                Assert.Equal(app.Site, app.Address);
                // Each node's Name is the list's id and its Text is the list's name.
                Assert.Equal(new[] { "1:Leads", "2:Dealers" }, On(() => page.SaveToList.Nodes.Cast<TreeNode>().Select(n => n.Name + ":" + n.Text).ToArray()));
                Assert.True(On(() => page.BtnAddList.Enabled && page.BtnRefreshList.Enabled && page.BtnActions.Enabled));
            }
        }

        [Fact]
        public void CategoryOpensItsListingPageAndHiddenItemsTheMainPage()
        {
            using (var app = new App())
            {
                On(() => app.Page.Category.SelectedIndex = 4);
                Until(() => app.Address == app.Site + "cars");
                // Item 7 leads back to the site root, as item 4 leads to cars.
                On(() => app.Page.Category.SelectedIndex = 7);
                Until(() => app.Address == app.Site);
            }
        }

        [Fact]
        public void RefreshAndAddListReloadTheServersLists()
        {
            using (var app = new App())
            {
                var page = app.Page;
                // The tree is emptied first, so 2 nodes can only come from the refresh.
                On(() => page.SaveToList.Nodes.Clear());
                On(() => page.BtnRefreshList.PerformClick());
                Until(() => page.SaveToList.Nodes.Count == 2);

                // Cancel, then OK with an empty name: neither adds a list, since the server ends
                // with 3 lists, the two it had plus Garages. Each answer is armed before its
                // click.
                WhenDialog(dialog => dialog.CancelButton.PerformClick());
                On(() => page.BtnAddList.PerformClick());
                WhenDialog(dialog => dialog.AcceptButton.PerformClick());
                On(() => page.BtnAddList.PerformClick());
                WhenDialog(dialog =>
                {
                    dialog.Controls.OfType<TextBox>().Single().Text = "Garages";
                    dialog.AcceptButton.PerformClick();
                });
                On(() => page.BtnAddList.PerformClick());
                Until(() => page.SaveToList.Nodes.Count == 3);
                // The new list takes the next id, 3.
                Assert.Equal("3:Garages", On(() => page.SaveToList.Nodes[2].Name + ":" + page.SaveToList.Nodes[2].Text));
                Assert.Equal(3, app.Get("lists").Count());
            }
        }
    }
}
