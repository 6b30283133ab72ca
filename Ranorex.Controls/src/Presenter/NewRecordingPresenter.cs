/*
 * Defines the pages of the new-recording dialog and the moves between them: choosing a technology,
 * a desktop application, a browser and URL, or a mobile device and app. It also covers installing
 * the mobile browser app and switching host. Each Init casts the created view to its page type and
 * wires the navigation callbacks. It records the user's choices in the shared DialogState, then
 * either closes with OK or loads the next page through the controller. The dialog opens on the
 * mobile page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ranorex.Controls.MobileRecording;
using Ranorex.Core;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.Controls;
using Ranorex.Core.Utils.IO;
using Ranorex.Libs.Threading;
using Ranorex.Controls.Models;
using Ranorex.Controls.Properties;
using Ranorex.Controls.Views.NewRecording.Pages;

// ReSharper disable ConvertClosureToMethodGroup
// ReSharper disable ArrangeMethodOrOperatorBody
namespace Ranorex.Controls.Presenter
{
	/// <summary>
	///     The presenter, which loads views with data from the models
	/// </summary>
	internal sealed class NewRecordingPresenter : PresenterBase
	{
		/// <summary>
		/// Choosing Global closes the dialog at once, and the Rec button behaves like Global. The
		/// other choices record their technology and move to their own page.
		/// </summary>
		private readonly PageDefinition chooseTechnologyPage = new PageDefinition
		{
			Title = Resources.NewRecordingChooseTechnology,
			Init = (view, controller, model, state, nav, style) =>
			{
				nav.HideNavigation = true;
				var p = (ChooseTechnology)view;
				p.Init(style);
				p.OnChooseDesktop = () =>
				{
					state.ChoosenTechnology = Models.Technology.Desktop;
					controller.LoadPage(Page.ChooseApplication);
				};
				p.OnChooseWeb = () =>
				{
					state.ChoosenTechnology = Models.Technology.Web;
					controller.LoadPage(Page.ChooseBrowser);
				};
				p.OnChooseGlobal = () =>
				{
					state.ChoosenTechnology = Models.Technology.Global;
					controller.Close(DialogResult.OK);
				};
				p.OnChooseMobile = () =>
				{
					state.ChoosenTechnology = Models.Technology.Mobile;
					// The fallback reloads this page when the mobile page's guard returns false.
					controller.LoadPage(Page.ChooseMobile, () => controller.LoadPage(Page.ChooseTechnology));
				};
				// Copies the delegate value assigned above, so the assignment order of the two
				// lines matters.
				nav.OnRec = p.OnChooseGlobal;
			},
			Create = () => new ChooseTechnology()
		};

		private readonly PageDefinition desktopRecordingPage = new PageDefinition
		{
			Title = Resources.NewRecordingDesktopTest,
			Init = (view, controller, model, state, nav, style) =>
			{
				var control = (ChooseApplication)view;
				control.Init(style, nav, model.Applications);
				nav.HideNavigation = false;
				// Back discards edits to the application list, while Exit and Rec write the edited
				// list into the model.
				nav.OnBack = delegate
				{
					control.ResetApplications();
					controller.LoadPage(Page.ChooseTechnology);
				};
				nav.OnExit = delegate { model.Applications = control.Applications; };
				nav.OnRec = delegate
				{
					model.Applications = control.Applications;
					state.ChoosenApplication = control.Application;
					controller.Close(DialogResult.OK);
				};
			},
			Create = () => new ChooseApplication()
		};

		private readonly PageDefinition webRecordingPage = new PageDefinition
		{
			Title = Resources.NewRecordingWebTest,
			Init = (view, controller, model, state, nav, style) =>
			{
				nav.HideNavigation = false;
				var control = (ChooseBrowser)view;
				control.Init(nav, model.Browsers, model.Urls, style);
				nav.OnBack = delegate { controller.LoadPage(Page.ChooseTechnology); };
				nav.OnRec = delegate
				{
					// The URL is saved to the model's history before it is recorded as the choice.
					model.AddUrl(control.Url);
					state.ChoosenBrowser = control.Browser;
					state.ChoosenUrl = control.Url;
					// Incognito is stored on the chosen browser object itself, so ChoosenBrowser
					// must be set before this line.
					state.ChoosenBrowser.IncognitoMode = control.IncognitoMode;
					controller.Close(DialogResult.OK);
				};
			},
			Create = () => new ChooseBrowser()
		};

		/// <summary>
		/// The guard result decides whether the page loads. When it returns false and the caller
		/// gave a fallback, the technology page is shown instead.
		/// </summary>
		private readonly PageDefinition mobileRecordingPage = new PageDefinition
		{
			Title = Resources.NewRecordingMobileTest,
			Init = (view, controller, model, state, nav, style) =>
			{
				nav.HideNavigation = false;
				var control = (ChooseMobile)view;
				control.Init(nav, model.Devices, model.Apps, model.Urls, style);
				// Starts the instrumentation wizard for the selected device, with the page's
				// RefreshAppsAsync as the callback.
				control.AddAppAction = delegate
				{
					var wizard = RemoteServiceLocator.Service.CreateControl<IMobileInstrumentationWizard>();
					wizard.StartForControl(control, control.Device, control.RefreshAppsAsync);
				};
				nav.OnBack = delegate { controller.LoadPage(Page.ChooseTechnology); };
				nav.OnRec = delegate
				{
					try
					{
						state.ChoosenDevice = control.Device;
						// Overwrites the Mobile value set on the technology page with the
						// control's more specific technology.
						state.ChoosenTechnology = control.Technology;
						state.ResetInitialState = control.ResetInitialState;

						model.SetDeviceAsHostIfExists(state.ChoosenDevice);
						// Native apps close straight away. Otherwise a browser app is resolved for
						// the URL.
						if (state.ChoosenTechnology == Models.Technology.MobileNative)
						{
							state.ChoosenApp = control.App;
							controller.Close(DialogResult.OK);
						}
						else
						{
							model.AddUrl(control.Url);
							state.ChoosenUrl = control.Url;
							if (control.App != null)
							{
								// A selected app is kept only if its PlatformName equals this
								// string. Otherwise, or with no app, the browser app is looked up
								// on the device, and if none is found the progress page installs
								// it.
								if (control.App.PlatformName == "ranorex.RxServiceApp")
									state.ChoosenApp = control.App;
								else
									state.ChoosenApp = model.GetRxBrowserApp(state.ChoosenDevice);
							}
							else
								state.ChoosenApp = model.GetRxBrowserApp(state.ChoosenDevice);

							if (state.ChoosenApp == null)
								controller.LoadPage(Page.Progress);
							else
								controller.Close(DialogResult.OK);
						}
					}
					catch (Exception ex)
					{
						// Any failure keeps the dialog open and shows the error on the page.
						control.ShowError(Resources.NewRecordingStartingRecordingFailed, ex.Message, ex);
					}
				};
			},
			Create = () => new ChooseMobile(),
			Guard = () => ManualMobileRecording.ShowTutorial(Resources.NewRecordingMobileTest)
		};


		private readonly PageDefinition progressPage = new PageDefinition
		{
			Title = Resources.NewRecordingProgress,
			Init = (view, controller, model, state, nav, style) =>
			{
				string progressText = Resources.NewRecordingRxBrowserInstalling;
				string failureText = "";
				bool isWizard = false;
				bool manualDeployment = true;
				nav.HideNavigation = true;

				// On Android, installation runs automatically. The failure text is set only for
				// Touch connections and is null otherwise.
				if (state.ChoosenDevice.Platform.MobilePlatform == RemotePlatform.Android)
				{
					failureText = (state.ChoosenDevice.ConnectionType == RemoteConnectionType.Touch)
						? Resources.NewRecordingRxBrowserTouchInstall
						: null;
				}
				else
				{
					// Other platforms need a manual download, so the page shows a link and skips
					// automatic deployment.
					failureText = Resources.NewRecordingRxBrowserManualDownload;
					progressText = Resources.NewRecordingRxBrowserManualDownloadTitle;
					isWizard = true;
					manualDeployment = false;
				}


				var control = (ProgressPage)view;
				control.Init(progressText, failureText, style);
				if (isWizard)
					control.ShowLink(BaseServices.Web.GetUrl(RanorexUrl.MobileInstrumentation));
				control.OnFinished = delegate
				{
					try
					{
						// Finishing re-checks the device for the browser app. If it is still
						// missing, a failure is shown and the dialog stays open.
						state.ChoosenApp = model.GetRxBrowserApp(state.ChoosenDevice);
						if (state.ChoosenApp == null)
						{
							control.ShowFailure(Resources.NewRecordingRxBrowserNotFound, null);
							return;
						}
						controller.Close(DialogResult.OK);
					}
					catch (Exception e)
					{
						control.ShowFailure(Resources.NewRecordingRxBrowserDetectionFailed, e);
					}
				};
				// Without automatic deployment, progress is reported as 100 at once so the page
				// can finish. With it, InstallRxBrowser reports progress, and its error callback
				// waits 200 ms before showing the failure.
				if (manualDeployment)
				{
					model.InstallRxBrowser(state.ChoosenDevice, control.OnProgressChanged, exc =>
						{
							ThreadOps.TracedSleep(200);
							control.ShowFailure(Resources.NewRecordingRxBrowserDeployFailed, exc);
						});
				}
				else
					control.OnProgressChanged(100, "");
			},
			Create = () => new ProgressPage()
		};
		
		private readonly PageDefinition remoteRecordingPage = new PageDefinition
		{
			Title = Resources.NewRecordingSwitchHost,
			Init = (view, controller, model, state, nav, style) =>
			{
				nav.HideNavigation = true;
				var control = (RemoteEndpointWarning)view;
				control.OnCancel = () => controller.Close(DialogResult.Cancel);
				control.OnHostSwitched = () =>
				{
					// Switching host records the Global technology.
					state.ChoosenTechnology = Models.Technology.Global;
					controller.Close(DialogResult.OK);
				};
			},
			Create = () => new RemoteEndpointWarning()
		};

		public NewRecordingPresenter()
		{
			// The table that Controller.LoadPage consults. A Page value missing here cannot be
			// loaded.
			Pages = new Dictionary<Page, PageDefinition>
			{
				{Page.ChooseTechnology, chooseTechnologyPage},
				{Page.ChooseApplication, desktopRecordingPage},
				{Page.ChooseBrowser, webRecordingPage},
				{Page.ChooseMobile, mobileRecordingPage},
				{Page.Progress, progressPage},
				{Page.RemoteRecoding, remoteRecordingPage}
			};
		}

		/// <summary>
		/// Starts on the mobile page, and the technology page is reached through Back.
		/// </summary>
		public override Page GetDefaultPage() => Page.ChooseMobile;
	}
}
