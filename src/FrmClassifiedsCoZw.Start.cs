/*
 * Two async void routines drive the form's startup and the start of a collection run. InitPage
 * loads the data list, polls for up to ten seconds until Browser is set, then initializes it.
 * GetLinks checks the list and limit inputs, copies the run settings from the controls into
 * Session, clears earlier logs, results and targets, locks the controls, resets counters, starts
 * the save timers, saves the session and then starts the driver. In both, stepIndex is set before
 * each stage so a caught exception is logged with the number of the stage that failed.
 */
using Sunny.UI;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Obsalin
{
	public partial class FrmClassifiedsCoZw : FrmWithCallBack
	{
		async void InitPage()
		{
			int stepIndex = 0;
			try
			{
				stepIndex = 1;
				await SetDataList(false);

				stepIndex = 2;
				int timeoutMs = 10_000;
				int waits = 0;
				// 10_000 / 100 gives at most 100 waits of 100 ms; if Browser is still null
				// afterwards the loop just ends and the call below throws, which is logged as step
				// 3.
				while (waits < timeoutMs / 100)
				{
					if (this.Browser != null)
						break;
					await Task.Delay(100);
					waits += 1;
				}

				stepIndex = 3;
				await Browser.InitBrowser();
			}
			catch (Exception ex)
			{
				AddLog(string.Format(Sunny.UI.BaseConfig<UiMessages>.Current.Cannot_Complete_Process, stepIndex, ex.Message), global::Module1.SERT("鐜鐻鐳鐺", 2139264085), true);
			}
		}

		async void GetLinks()
		{
			int stepIndex = 0;
			try
			{
				stepIndex = 1;
				if (string.IsNullOrEmpty(SaveToList.Text))
				{
					ShowWarningDialog(Sunny.UI.BaseConfig<UiMessages>.Current.SelectListBeforeStart, false);
					return;
				}
				// The limit must be the literal "ВСЕ" or an integer, so Convert.ToInt32 further
				// down receives a parseable value.
				if (LimitResults.Text != "ВСЕ" && !int.TryParse(LimitResults.Text, out _))
				{
					ShowWarningDialog(Sunny.UI.BaseConfig<UiMessages>.Current.LimitBeforeStart, false);
					return;
				}
				stepIndex = 2;
				BtnProses.Enabled = false;
				stepIndex = 3;
				this.Session.Category = Category.Text;
				// For "ВСЕ" the limit is not set here; it is set later, once the text has been
				// replaced by 100000.
				if (int.TryParse(LimitResults.Text, out var limit))
					this.Session.TargetLimit = limit;
				this.Session.IsDebug = this.IsDebug.Checked;
				this.Session.IsLoadImage = this.IsLoadImages.Checked;
				stepIndex = 4;
				this.Session.LastProcess = "ClassifiedsCoZw";
				AddLog(Sunny.UI.BaseConfig<UiMessages>.Current.Starting, "How New Updates?", true);

				this.FrmMenu.Lorsanex_ClassifiedsCoZw(this.Account, global::Module1.SERT("嘊", 1131763258));

				Log.ClearData();
				Result.ClearData();
				this.Session.Targets.Clear();

				// Rewriting the control's text lets Convert.ToInt32 succeed, and the control keeps
				// showing 100000 after the run starts.
				if (LimitResults.Text == "ВСЕ")
				{
					LimitResults.Text = "100000";
				}

				this.Session.SearchKeyword = "";
				this.Session.Category = Category.Text;
				this.Session.TargetLimit = Convert.ToInt32(LimitResults.Text);
				// Both lists come from the same checked nodes in the same order: Name gives the
				// ids and Text gives the labels.
				this.Session.ListIds = SaveToList.Nodes.Descendants().Where(a => a.Checked).Select(a => a.Name).ToList();
				this.Session.ListIdsStr = SaveToList.Nodes.Descendants().Where(a => a.Checked).Select(a => a.Text).ToList();
				this.Session.IsDebug = IsDebug.Checked;

				Category.Enabled = false;
				LimitResults.Enabled = false;
				SaveToList.Enabled = false;
				BtnAddList.Enabled = false;
				BtnRefreshList.Enabled = false;
				BtnOtherOptions.Enabled = false;
				BtnActions.Enabled = false;
				Progres.Visible = false;
				BtnExportToExcel.Visible = Result.Datas.Count > 0;
				this.Session.Page = 1;
				this.Session.ScrollKe = 1;
				this.Session.IsProcessing = true;
				this.Session.IsStopScroll = false;
				BtnProses.Text = BaseConfig<UiMessages>.Current.Stop;
				this.Session.JmlInsert = 0;
				this.Session.JmlUpdate = 0;
				this.Session.JmlIgnored = 0;

				stepIndex = 5;
				timerSaveSetting.Enabled = true;
				timerSaveToDb.Enabled = true;
				this.Session.LastUpdate = DateTime.UtcNow;

				SaveSession(false);

				stepIndex = 6;
				await this.Browser.InitDriver("");
			}
			catch (Exception ex)
			{
				AddLog(string.Format(Sunny.UI.BaseConfig<UiMessages>.Current.Cannot_Complete_Process, stepIndex, ex.Message), "Stopped", true);
			}
		}
	}
}
