/*
 * Drives the form's asynchronous work through IAsyncStateMachine classes, and each of them
 * finishes by setting State to -2 and completing its AsyncVoidMethodBuilder. Where a machine is
 * started here, it gets its Owner, a new Builder and an entry State before Builder.Start runs it.
 * When the browser is ready, a machine on the UI thread opens the main page and then enables the
 * action buttons. When the driver is ready, a runner starts the scrape, which pages through the
 * listings by their next link, then opens each target not yet done, turns its ad into a Lead in
 * Owner.Result and ends by calling SaveLeads. Saving sends each unsaved lead to every list id and
 * counts inserts, updates and ignored leads on the session, while another machine stores the
 * search fields and, if asked, the serialized settings as a plugin setting.
 */
using Serenity.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Sunny.UI;
using WebView2.DevTools.Dom;

namespace Obsalin
{
	public partial class FrmClassifiedsCoZw : FrmWithCallBack
	{
		private sealed partial class SaveLeadsMachine : IAsyncStateMachine
		{
			/// <summary>
			/// -1 builds the batch on entry, 0 means a save call is pending, and -2 means the
			/// machine has finished.
			/// </summary>
			public int State;

			public AsyncVoidMethodBuilder Builder;

			public FrmClassifiedsCoZw Owner;

			/// <summary>
			/// Runs over requests times list ids, so one counter covers each pair of request and
			/// list.
			/// </summary>
			private int index;

			private List<Lead> leads;

			private List<SaveRequest<Lead>> requests;

			private SaveRequest<Lead> saveRequest;

			private RsApi<Lead> saveResult;

			/// <summary>
			/// Set from IsProcessing at the start, so the totals are logged only when the run had
			/// already stopped.
			/// </summary>
			private bool done;

			private Exception error;

			private TaskAwaiter<RsApi<Lead>> leadAwaiter;

			/// <summary>
			/// Left empty because the machine is a class: the builder keeps a reference to this
			/// same instance, so there is no copy to hand back.
			/// </summary>
			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
			}
		}

		private sealed partial class OnBrowserReadyState : IAsyncStateMachine
		{
			void IAsyncStateMachine.MoveNext()
			{
				try
				{
					try
					{
						// Owner.Invoke runs the lambda on the form's thread, so OpenMainPageState
						// starts there and touches the buttons on that thread.
						Owner.Invoke(new Action(() =>
						{
							OpenMainPageState runMachine = new OpenMainPageState();
							runMachine.Builder = AsyncVoidMethodBuilder.Create();
							runMachine.Owner = Owner;
							runMachine.State = -1;
							runMachine.Builder.Start(ref runMachine);
						}));
					}
					catch (Exception ex)
					{
						LastError = ex;
						// Only failures thrown by Invoke itself are caught here; they are logged
						// and not rethrown, so the machine still completes normally.
						Owner.AddLog(global::Module1.SERT("\u2DCFⷮⷂⷲⷯⷷⷳⷥⷲⷒⷥⷡⷤⷹⶠⶺⶠ", 415182208) + LastError.Message, global::Module1.SERT("\uE2E6\uE2D1\uE2D1\uE2CC\uE2D1", 622256803), true);
					}
				}
				catch (Exception e)
				{
					State = -2;
					Builder.SetException(e);
					return;
				}
				State = -2;
				Builder.SetResult();
			}

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
			}
		}

		private sealed class OnDriverInitiatedState : IAsyncStateMachine
		{
			public int State;

			public AsyncVoidMethodBuilder Builder;

			public FrmClassifiedsCoZw Owner;

			/// <summary>
			/// Cleared on both exit paths, so the machine holds no reference to the runner after it
			/// completes.
			/// </summary>
			private ScrapeRunner runner;

			private Exception failure;

			void IAsyncStateMachine.MoveNext()
			{
				try
				{
					runner = new ScrapeRunner();
					runner.Owner = Owner;
					// Step 0 makes StartScrape enter at the listing phase instead of going
					// straight to the targets.
					runner.Step = 0;
					try
					{
						Owner.Invoke(new Action(runner.StartScrape));
					}
					catch (Exception ex)
					{
						failure = ex;
						// The log text puts the runner's Step and the error message into the
						// format string.
						Owner.AddLog(string.Format(global::Module1.SERT("き", 1084777152), runner.Step, failure.Message), global::Module1.SERT("瘔瘣瘣瘾瘣", 1698723409), true);
					}
				}
				catch (Exception e)
				{
					State = -2;
					runner = null;
					Builder.SetException(e);
					return;
				}
				State = -2;
				runner = null;
				Builder.SetResult();
			}

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
			}
		}

		private sealed partial class SaveDataMachine : IAsyncStateMachine
		{
			public int State;

			public AsyncVoidMethodBuilder Builder;

			/// <summary>
			/// When false, the fetched Settings text is saved back unchanged and the session
			/// settings are not serialized.
			/// </summary>
			public bool SaveData;

			public FrmClassifiedsCoZw Owner;

			/// <summary>
			/// Records which step was reached (1 fetch, 2 apply, 3 save), and the error log reports
			/// it.
			/// </summary>
			private int stage;

			private string keyword;

			private string location;

			private string title;

			private Pluginsetting setting;

			private RsApi<List<Pluginsetting>> settingsList;

			private Exception error;

			private TaskAwaiter<RsApi<Pluginsetting>> settingAwaiter;

			private TaskAwaiter<RsApi<List<Pluginsetting>>> listAwaiter;

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
			}
		}

		private sealed partial class ScrapeStateMachine : IAsyncStateMachine
		{
			public int State;

			public AsyncVoidMethodBuilder Builder;

			public FrmClassifiedsCoZw Owner;

			private List<HtmlElement> elements;

			/// <summary>
			/// The number of session targets, read after each listing page is fetched and compared
			/// with TargetLimit.
			/// </summary>
			private int count;

			private string content;

			private HtmlElement parent;

			private HtmlElement link;

			/// <summary>
			/// The next page's address, kept across the delay in state 3 so that navigation can use
			/// it afterwards.
			/// </summary>
			private string href;

			private Exception error;

			private TaskAwaiter awaiter;

			private TaskAwaiter<HtmlElement> elementAwaiter;

			private TaskAwaiter<string> textAwaiter;

			private TaskAwaiter<List<HtmlElement>> listAwaiter;
		}
	

		private sealed partial class OnBrowserReadyState
		{
			public int State;

			public AsyncVoidMethodBuilder Builder;

			public FrmClassifiedsCoZw Owner;

			private Exception LastError;
		}

		private sealed class OpenMainPageState : IAsyncStateMachine
		{
			public int State;

			public AsyncVoidMethodBuilder Builder;

			public FrmClassifiedsCoZw Owner;

			private Exception LastError;

			private TaskAwaiter awaiter;

			void IAsyncStateMachine.MoveNext()
			{
				try
				{
					try
					{
						// Any State other than 0 starts the navigation, and 0 means a resume after
						// the await.
						if (State != 0)
						{
							awaiter = Owner.Browser.NavigateToAsync(Owner.UrlUtama).GetAwaiter();
							if (!awaiter.IsCompleted)
							{
								State = 0;
								OpenMainPageState stateMachine = this;
								Builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
								return;
							}
						}
						State = -1;
						awaiter.GetResult();
					}
					catch (Exception ex)
					{
						LastError = ex;
						Owner.AddLog(LastError.Message, "Error", true);
					}
					// Runs after the try, so the four buttons are enabled whether the navigation
					// succeeded or failed.
					Owner.BtnProses.Enabled = true;
					Owner.BtnAddList.Enabled = true;
					Owner.BtnRefreshList.Enabled = true;
					Owner.BtnActions.Enabled = true;
				}
				catch (Exception e)
				{
					State = -2;
					Builder.SetException(e);
					return;
				}
				State = -2;
				Builder.SetResult();
			}

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
			}
		}

		private sealed class ScrapeRunner
		{
			public FrmClassifiedsCoZw Owner;

			/// <summary>0 reads the listing pages first; 1 goes straight to the targets left (Continue).</summary>
			public int Step;

			public void StartScrape()
			{
				ScrapeStateMachine scrapeMachine = new ScrapeStateMachine();
				scrapeMachine.Builder = AsyncVoidMethodBuilder.Create();
				scrapeMachine.Owner = Owner;
				// Any nonzero Step, not only 1, enters at state 6 and skips the listing pages.
				scrapeMachine.State = Step == 0 ? -1 : 6;
				scrapeMachine.Builder.Start(ref scrapeMachine);
			}
		}

		private sealed partial class ScrapeStateMachine
		{
			private LeadTarget target;

			// States: -1 starts; 5 reads the open listing page (0), finds (1) and follows (2-4) its next
			// page; 6 opens the next target left (7), reads its ad (8-9) and waits (10); 20 ends the run.
			void IAsyncStateMachine.MoveNext()
			{
				ScrapeStateMachine stateMachine = this;
				// Owner.Session is read again on each resume, so a session replaced between steps
				// is picked up.
				AppSession session = Owner.Session;
				while (true)
				{
					try
					{
						// Each await sets State to its resume case; an awaiter that has already
						// completed takes the break, and the loop comes back into the switch at
						// that case without returning.
						switch (State)
						{
							case -1:
								// Enables BtnProses and TimerWaiting once, at the start; a
								// Continue entry at state 6 skips this.
								Owner.BtnProses.Enabled = true;
								Owner.TimerWaiting.Enabled = true;
								goto case 5;
							case 5:
								listAwaiter = Owner.GetLeadElementsAsync().GetAwaiter();
								State = 0;
								if (!listAwaiter.IsCompleted)
								{
									Builder.AwaitUnsafeOnCompleted(ref listAwaiter, ref stateMachine);
									return;
								}
								break;
							case 0:
								elements = listAwaiter.GetResult();
								count = session.Targets.Count;
								Owner.AddLog($"Page {session.Page}: {elements.Count} ads, {count} targets", "Page");
								// A stop request ends the run before the page limit is checked or
								// another page is followed.
								if (session.IsStopScroll)
									goto case 20;
								// An empty page or reaching TargetLimit ends the listing phase.
								// For example, a limit of 50 stops paging once 50 targets exist,
								// even if a next link is present.
								if (elements.Count == 0 || count >= session.TargetLimit)
									goto case 6;
								elementAwaiter = Owner.Driver.QuerySelectorAsync("a[rel=next]").GetAwaiter();
								State = 1;
								if (!elementAwaiter.IsCompleted)
								{
									Builder.AwaitUnsafeOnCompleted(ref elementAwaiter, ref stateMachine);
									return;
								}
								break;
							case 1:
								link = elementAwaiter.GetResult();
								// With no next link on the last page, the run moves on to the
								// targets.
								if (link == null)
									goto case 6;
								textAwaiter = link.GetAttributeAsync("href").GetAwaiter();
								State = 2;
								if (!textAwaiter.IsCompleted)
								{
									Builder.AwaitUnsafeOnCompleted(ref textAwaiter, ref stateMachine);
									return;
								}
								break;
							case 2:
								href = textAwaiter.GetResult();
								awaiter = Task.Delay(Interval(session.Settings.IntervalNextPageMin, session.Settings.IntervalNextPageMax)).GetAwaiter();
								State = 3;
								if (!awaiter.IsCompleted)
								{
									Builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
									return;
								}
								break;
							case 3:
								awaiter.GetResult();
								// Page is incremented before navigating, so the next "Page" log
								// shows the new page number.
								session.Page++;
								// The timeout is the configured DefaultTimeout multiplied by 1000;
								// for example, 30 gives 30000.
								awaiter = Owner.Browser.NavigateAndWaitAsync(href, Owner.Browser.Cfg.DefaultTimeout * 1000).GetAwaiter();
								State = 4;
								if (!awaiter.IsCompleted)
								{
									Builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
									return;
								}
								break;
							case 4:
								awaiter.GetResult();
								goto case 5;
							case 6:
								// Takes the first target not yet done, so each target marked done
								// moves the run to the next one.
								target = session.Targets.FirstOrDefault(t => !t.IsDone);
								if (session.IsStopScroll || target == null)
									goto case 20;
								if (Owner.IsFilteredUrl(target.Url))
								{
									// Filtered addresses are marked done and skipped without a
									// page load or a delay.
									target.IsDone = true;
									Owner.AddLog("Passed over " + target.Url, "Filter");
									goto case 6;
								}
								awaiter = Owner.Browser.NavigateAndWaitAsync(target.Url, Owner.Browser.Cfg.DefaultTimeout * 1000).GetAwaiter();
								State = 7;
								if (!awaiter.IsCompleted)
								{
									Builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
									return;
								}
								break;
							case 7:
								awaiter.GetResult();
								elementAwaiter = Owner.Driver.QuerySelectorAsync("body").GetAwaiter();
								State = 8;
								if (!elementAwaiter.IsCompleted)
								{
									Builder.AwaitUnsafeOnCompleted(ref elementAwaiter, ref stateMachine);
									return;
								}
								break;
							case 8:
								parent = elementAwaiter.GetResult();
								textAwaiter = parent.GetOuterHtmlAsync().GetAwaiter();
								State = 9;
								if (!textAwaiter.IsCompleted)
								{
									Builder.AwaitUnsafeOnCompleted(ref textAwaiter, ref stateMachine);
									return;
								}
								break;
							case 9:
								content = textAwaiter.GetResult();
								var ad = Owner.Parser.ParseDocument(content);
								// A missing h1 falls back to the target's title, while a missing
								// phone or location becomes an empty string.
								Owner.Result.AddData(new Lead
								{
									ExtId = target.ExtId,
									Title = ad.QuerySelector("h1")?.TextContent.Trim() ?? target.Title,
									Phone = ad.QuerySelector("a.phone")?.TextContent.Trim() ?? "",
									Location = ad.QuerySelector(".location")?.TextContent.Trim() ?? "",
									Url = target.Url,
									Category = session.Category,
									Keyword = target.Keyword,
									ToolCode = target.ToolCode,
								});
								// Marked after the lead is added, so a parse failure leaves this
								// to the catch, which marks it done too.
								target.IsDone = true;
								Owner.AddLog("Read " + target.Url, "Lead");
								awaiter = Task.Delay(Interval(session.Settings.IntervalDetailMin, session.Settings.IntervalDetailMax)).GetAwaiter();
								State = 10;
								if (!awaiter.IsCompleted)
								{
									Builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
									return;
								}
								break;
							case 10:
								awaiter.GetResult();
								goto case 6;
							case 20:
								// Set before the closing calls, so a failure in SetRunning, AddLog
								// or SaveLeads ends the machine in the catch instead of going back
								// to state 6.
								State = 20;
								Owner.SetRunning(false);
								Owner.AddLog(string.Format(BaseConfig<UiMessages>.Current.LeadsRead, Owner.Result.Datas.Count), "Done", true);
								Owner.SaveLeads();
								State = -2;
								Builder.SetResult();
								return;
						}
					}
					catch (Exception ex)
					{
						error = ex;
						// The logged State is the resume point that was reached, which shows the
						// failing step.
						Owner.AddLog(string.Format(BaseConfig<UiMessages>.Current.Cannot_Complete_Process, State, error.Message), "Error", true);
						if (State == 20)
						{
							State = -2;
							Builder.SetResult();
							return;
						}
						// Marking the current target done keeps a failing page from being retried
						// forever. An error in the listing phase also jumps to the targets.
						if (target != null)
							target.IsDone = true;
						State = 6;
					}
				}
			}

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
			}
		}

		private sealed partial class SaveLeadsMachine
		{
			void IAsyncStateMachine.MoveNext()
			{
				SaveLeadsMachine stateMachine = this;
				AppSession session = Owner.Session;
				try
				{
					if (State == -1)
					{
						// A run that has ended logs the counts after this last save.
						done = !session.IsProcessing;
						// Only leads not yet saved are sent, so a later pass picks up leads whose
						// save failed.
						leads = session.Results.Where(l => !l.IsSaved).ToList();
						requests = new List<SaveRequest<Lead>>();
						foreach (Lead lead in leads)
						{
							// Marked before sending, so that the next tick doesn't send it again.
							lead.IsSaved = true;
							// Ignored leads are counted and marked saved but never sent.
							if (Owner.IsIgnored(lead))
								session.JmlIgnored++;
							else
								requests.Add(new SaveRequest<Lead> { Entity = lead });
						}
						index = 0;
					}
					while (true)
					{
						if (State == 0)
						{
							State = -1;
							// Integer division maps index back to its request. For example, with 3
							// list ids, index 4 is request 1 sent to list 4 % 3 = 1.
							saveRequest = requests[index / session.ListIds.Count];
							try
							{
								// GetResult rethrows a failed call, so transport errors and
								// unsuccessful results both go through the same catch.
								saveResult = leadAwaiter.GetResult();
								if (!saveResult.Success)
									throw new InvalidOperationException(saveResult.Message);
								// The result message "updated" counts as an update, and anything
								// else counts as an insert, once per list.
								if (saveResult.Message == "updated")
									session.JmlUpdate++;
								else
									session.JmlInsert++;
							}
							catch (Exception ex)
							{
								error = ex;
								// Resetting IsSaved puts the lead back into the next pass, which
								// sends it to every list again.
								saveRequest.Entity.IsSaved = false;
								Owner.AddLog(string.Format(BaseConfig<UiMessages>.Current.Cannot_Complete_Process, "save " + saveRequest.Entity.ExtId, error.Message), "Error", true);
							}
							// Advances after a failure as well, so one failed list doesn't stop
							// the rest of the batch.
							index++;
						}
						if (index >= requests.Count * session.ListIds.Count)
							break;
						leadAwaiter = Owner.Api.SaveLeadAsync(session.ListIds[index % session.ListIds.Count], requests[index / session.ListIds.Count]).GetAwaiter();
						State = 0;
						if (!leadAwaiter.IsCompleted)
						{
							Builder.AwaitUnsafeOnCompleted(ref leadAwaiter, ref stateMachine);
							return;
						}
					}
					if (done)
						Owner.AddLog(string.Format(BaseConfig<UiMessages>.Current.LeadsSaved, session.JmlInsert, session.JmlUpdate, session.JmlIgnored), "Saved", true);
					// Cleared before the repeat check, so the SaveLeads call made here can start a
					// new pass.
					Owner.savingLeads = false;
					// A save asked for while this pass ran is served by one more call.
					if (Owner.saveLeadsAgain)
					{
						Owner.saveLeadsAgain = false;
						Owner.SaveLeads();
					}
				}
				catch (Exception e)
				{
					State = -2;
					Builder.SetException(e);
					return;
				}
				State = -2;
				Builder.SetResult();
			}
		}

		private sealed partial class SaveDataMachine
		{
			void IAsyncStateMachine.MoveNext()
			{
				SaveDataMachine stateMachine = this;
				try
				{
					try
					{
						switch (State)
						{
							case -1:
								stage = 1;
								listAwaiter = Owner.Api.GetPluginSettingsAsync(ToolCode).GetAwaiter();
								State = 0;
								if (!listAwaiter.IsCompleted)
								{
									Builder.AwaitUnsafeOnCompleted(ref listAwaiter, ref stateMachine);
									return;
								}
								goto case 0;
							case 0:
								stage = 2;
								settingsList = listAwaiter.GetResult();
								if (!settingsList.Success)
									throw new InvalidOperationException(settingsList.Message);
								// With no stored setting for ToolCode, a new one is created with
								// that code.
								setting = settingsList.Data.FirstOrDefault() ?? new Pluginsetting { ToolCode = ToolCode };
								keyword = Owner.Session.SearchKeyword;
								// The session Category is stored in the setting's Location, and
								// the session Name in its Title.
								location = Owner.Session.Category;
								title = Owner.Session.Name;
								setting.Keyword = keyword;
								setting.Location = location;
								setting.Title = title;
								if (SaveData)
									setting.Settings = JsonConvert.SerializeObject(Owner.Session.Settings);
								stage = 3;
								settingAwaiter = Owner.Api.SavePluginSettingAsync(new SaveRequest<Pluginsetting> { Entity = setting }).GetAwaiter();
								State = 1;
								if (!settingAwaiter.IsCompleted)
								{
									Builder.AwaitUnsafeOnCompleted(ref settingAwaiter, ref stateMachine);
									return;
								}
								goto case 1;
							case 1:
								// State -1 here only marks the resume as consumed; the switch
								// exits and the machine finishes.
								State = -1;
								RsApi<Pluginsetting> saved = settingAwaiter.GetResult();
								if (!saved.Success)
									throw new InvalidOperationException(saved.Message);
								break;
						}
					}
					catch (Exception ex)
					{
						error = ex;
						// Errors are logged with the stage and not rethrown, so the builder still
						// completes normally.
						Owner.AddLog(string.Format(BaseConfig<UiMessages>.Current.Cannot_Complete_Process, stage, error.Message), "Error", true);
					}
				}
				catch (Exception e)
				{
					State = -2;
					Builder.SetException(e);
					return;
				}
				State = -2;
				Builder.SetResult();
			}
		}
	}
}
