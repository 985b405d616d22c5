/*
 * Clears the embedded browser's cache after the user confirms, and collects listing entries from
 * the loaded page as lead targets. GetLeadElementsAsync waits for the list items and keeps each
 * one's outer HTML in LstStr beside the matching element. It then parses each saved copy for its
 * first link, reads text from the live element's image, and adds new targets to Session until
 * TargetLimit is reached. stepIndex records progress, so a caught exception is logged with the
 * step where it happened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sunny.UI;
using WebView2.DevTools.Dom;
using HtmlElement = WebView2.DevTools.Dom.HtmlElement;

namespace Obsalin
{
    public partial class FrmClassifiedsCoZw : FrmWithCallBack
    {
        private async void MnClearCache_Click(object sender, EventArgs e)
        {
            if (ShowAskDialog(Sunny.UI.CT.Clear_cache, Sunny.UI.BaseConfig<UiMessages>.Current.AreYouSureClear))
            {
                // The page reloads only when ClearCache returns a non-empty URL; an empty result
                // skips both the success tip and the navigation.
                var url = await WebView2Helper.ClearCache(Browser.WebView);
                if (!string.IsNullOrEmpty(url))
                {
                    UIMessageTip.ShowOk(Sunny.UI.BaseConfig<UiMessages>.Current.Successfully);
                    await Browser.NavigateToAsync(url);
                }
            }
        }

        async Task<List<HtmlElement>> GetLeadElementsAsync()
        {
            int stepIndex = 0;
            List<HtmlElement> es = new List<HtmlElement>();
            try
            {
                stepIndex = 1;
                Session.LastProcess = "Get Element";
                // LstStr is rebuilt from scratch and stays index-aligned with es, because an
                // element's HTML and the element itself are added together, and only when the HTML
                // is non-empty.
                LstStr.Clear();
                stepIndex = 2;
                var elements = await WebView2Helper.WaitElementsSafe(Driver, @"ul.divide-y.divide-gray-100>li", 
                                                                    timeoutSeconds:Browser.Cfg.DefaultTimeout);
                foreach (var element in elements)
                {
                    var html = await element.GetOuterHtmlAsync();
                    if (!string.IsNullOrEmpty(html)) 
                    {
                        LstStr.Add(html);
                        es.Add(element);
                    }
                }

                stepIndex = 3;
                if (es.Count == 0)
                {
                    AddLog(Sunny.UI.BaseConfig<UiMessages>.Current.NoResultStop,"");
                    return es;
                }

                {
                    stepIndex = 4;
                    int idx = 0;
                    foreach (var element in es)
                    {
                        stepIndex = 5;
                        // This is checked before each element, so once the target count reaches
                        // the limit the remaining elements are skipped; a limit of zero adds
                        // nothing.
                        if (Session.Targets.Count >= Session.TargetLimit)
                        {
                            break;
                        }
                        stepIndex = 6;
                        var text = "";
                        // idx advances once per loop pass over es, so LstStr[idx] is the saved
                        // HTML of the current element.
                        var html = LstStr[idx];
                        var parser = Parser.ParseDocument(html);
                        idx++;
                        stepIndex = 7;
                        var items = parser.GetElementsByTagName("a");
                        if (items.Length > 0)
                        {
                            stepIndex = 8;
                            var href = items[0].GetAttribute("href");
                            stepIndex = 9;
                            // The link comes from the parsed copy, but the image text is read from
                            // the live page element.
                            var img = await element.QuerySelectorAsync("img");
                            if (img != null)
                            {
                                text = await WebView2Helper.GetText(img, "");
                            }
                            stepIndex = 10;
                            if (!string.IsNullOrEmpty(text))
                            {
                                var filter = new ExtIdFilter();
                                // A target is added only when no existing target matches this id,
                                // so listings already collected are not added again.
                                filter.ExtId = href.SplitLast("-");
                                if (Session.Targets.Where(filter.MatchesExtId).Count() == 0)
                                {
                                    Session.Targets.Add(new LeadTarget(filter.ExtId, text, href, ToolCode, Session.SearchKeyword));
                                }
                            }
                        }
                    }
                }

                // This line is reached only after the loop finishes, so both the early return on
                // no results and any exception leave LastUpdate unchanged.
                Session.LastUpdate = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown, and the elements gathered so far are
                // still returned.
                AddLog($"{stepIndex} Search Step Error :{ex.Message}");
            }
            return es;
        }
    }
}
