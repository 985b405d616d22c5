/*
 * Handles two form events: a category change saves the chosen text to Session, appends its id to
 * UrlUtama and navigates the browser there, while a refresh click reloads the list through
 * SetDataList(true).
 */
using Obsalin.Shared;
using System;
namespace Obsalin
{
    public partial class FrmClassifiedsCoZw : FrmWithCallBack
    { 
        public async void Category_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The step counter records how far the handler got, so the log can show which step
            // failed.
            int i = 0;
            try
            {
                i = 1;
                Session.Category = Category.Text;
                i = 2;
                string CategoryId = GetCategoryId(Session.Category);
                i = 3;
                string Url = UrlUtama + CategoryId;

                i = 4;
                // Navigate to the target URL and wait for the page to load using the Browser's NavigateAndWaitAsync method:
                if (Browser!=null)
                {
                    // Halts any load in progress before starting the new navigation.
                    Browser.WebView.Stop();
                    await Browser.NavigateAndWaitAsync(Url, 30000);
                }
            }
            catch (Exception ex)
            {
                // As an async void handler, any exception not caught here would escape to the
                // caller's synchronization context.
                AddLog(string.Format(global::Module1.SERT("∦∊∆∱∓∆∗∕∝∀∋∭∡∗∞∗∑∆∗∖∻∜∖∗∊∱√∓∜∕∗∖≒∉≂∏≒≈≒∉≃∏", 631513714), i, ex.Message), global::Module1.SERT("笻笌笌笑笌", 173308798), true);
            }
        }

        private async void BtnRefreshList_Click(object sender, EventArgs e)
        {
            await SetDataList(true);
        }
    }
}
