using Serenity.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using WebView2.DevTools.Dom;

namespace Obsalin
{
	public partial class FrmClassifiedsCoZw : FrmWithCallBack
	{
		private sealed partial class SaveLeadsMachine : IAsyncStateMachine
		{
			public int State;

			public AsyncVoidMethodBuilder Builder;

			public FrmClassifiedsCoZw Owner;

			private int index;

			private List<Lead> leads;

			private List<SaveRequest<Lead>> requests;

			private RsApi<Lead> leadResult;

			private List<Lead>.Enumerator leadEnumerator;

			private Lead currentLead;

			private List<Lead>.Enumerator pendingEnumerator;

			private Lead pendingLead;

			private SaveRequest<Lead> saveRequest;

			private RsApi<Lead> saveResult;

			private string text;

			private List<Lead>.Enumerator retryEnumerator;

			private Lead retryLead;

			private object resultA;

			private object resultB;

			private object resultC;

			private bool done;

			private Exception error;

			private TaskAwaiter<RsApi<Lead>> leadAwaiter;

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
			}
		}

		private sealed partial class HandlerStateMachine : IAsyncStateMachine
		{
			void IAsyncStateMachine.MoveNext()
			{
				try
				{
					try
					{
						Owner.Invoke(new Action(() =>
						{
							RunAsyncStateMachine runMachine = new RunAsyncStateMachine();
							runMachine.Builder = AsyncVoidMethodBuilder.Create();
							runMachine.Owner = Owner;
							runMachine.State = -1;
							runMachine.Builder.Start(ref runMachine);
						}));
					}
					catch (Exception ex)
					{
						LastError = ex;
						FrmClassifiedsCoZw frmClassifiedsCoZw = Owner;
						string humanProp = global::Module1.SERT("\u2DCFⷮⷂⷲⷯⷷⷳⷥⷲⷒⷥⷡⷤⷹⶠⶺⶠ", 415182208) + LastError.Message;
						string some1 = global::Module1.SERT("\uE2E6\uE2D1\uE2D1\uE2CC\uE2D1", 622256803);
						frmClassifiedsCoZw.AddLog(humanProp, some1, true);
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

			private ScrapeRunner stepper;

			private Exception failure;

			void IAsyncStateMachine.MoveNext()
			{
				try
				{
					stepper = new ScrapeRunner();
					stepper.Owner = Owner;
					stepper.Step = 0;
					try
					{
						Owner.Invoke(new Action(stepper.StartScrape2));
					}
					catch (Exception ex)
					{
						failure = ex;
						string humanProp = string.Format(global::Module1.SERT("き", 1084777152), stepper.Step, failure.Message);
						string some1 = global::Module1.SERT("瘔瘣瘣瘾瘣", 1698723409);
						Owner.AddLog(humanProp, some1, true);
					}
				}
				catch (Exception e)
				{
					State = -2;
					stepper = null;
					Builder.SetException(e);
					return;
				}
				State = -2;
				stepper = null;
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

			public bool SaveData;

			public FrmClassifiedsCoZw Owner;

			private int stage;

			private string keyword;

			private string location;

			private string title;

			private Pluginsetting setting;

			private RsApi<List<Pluginsetting>> settingsResult;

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
			public int State2;

			public AsyncVoidMethodBuilder Builder2;

			public FrmClassifiedsCoZw Owner2;

			private int index;

			private List<HtmlElement> elements;

			private int count;

			private int position;

			private HtmlElement firstElement;

			private HtmlElement secondElement;

			private HtmlElement thirdElement;

			private HtmlElement fourthElement;

			private string name;

			private string content;

			private List<HtmlElement> children;

			private HtmlElement child;

			private HtmlElement parent;

			private HtmlElement cell;

			private HtmlElement row;

			private HtmlElement link;

			private string label;

			private string href;

			private int depth;

			private int column;

			private Exception error;

			private TaskAwaiter awaiter;

			private TaskAwaiter<HtmlElement> elementAwaiter;

			private TaskAwaiter<string> textAwaiter;

			private TaskAwaiter<List<HtmlElement>> listAwaiter;
		}
	}
}
