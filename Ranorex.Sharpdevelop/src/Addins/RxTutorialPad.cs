/*
 * Shows local HTML tutorial pages in a web browser pad, themed dark or light. The theme goes to
 * each page as a query parameter, and once as a cookie set through a page script. A static mapper
 * turns user project-creation events into first-steps pages. The mapper is subscribed by the
 * static constructor of the pad's condition evaluator, so it hooks up the first time that type is
 * used.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Ranorex.Controls;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Common.Prism;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;
using Ranorex.Sharpdevelop;
using Ranorex.Sharpdevelop.Properties;
using Services = Ranorex.Libs.Services;
using FileName = Ranorex.Common.Types.FileName;

namespace Ranorex.Addins {
	partial class TutorialPadView : UserControl {
		#region Members

		const string themeParam = "theme";

		readonly Ranorex.Libs.FormsTheme.Theme currentTheme;
		readonly string themeHref;
		readonly LocalContentWebBrowser tutorialPadContent;

		#endregion

		#region Constructors

		/// <summary>
		/// The theme is read once here, so the pad keeps the theme it had when it was built.
		/// </summary>
		public TutorialPadView() {
			currentTheme = BaseServices.Ide.GetTheme();
			themeHref = GetThemeHrefParam();

			InitializeComponent();

			// setup the Tutorial pad
			tutorialPadContent = new LocalContentWebBrowser();
			// The Windows Forms browser is placed inside the WPF user control through a host
			// element.
			TutorialPadContentHost.Children.Add(new SDWindowsFormsHost {
				Child = tutorialPadContent
			});

			// load content into the created webbrowser control
			tutorialPadContent.Navigate(ProjectCreatedEventArgsToUri.DefaultTutorialPage + themeHref);
			// The handler removes itself after the first completed document, so the cookie is set
			// once.
			tutorialPadContent.DocumentCompleted += InitCookiesForPad;
		}

		#endregion

		public void NavigateToPage(Uri htmlFileName) {
			// load content into the created webbrowser control
			tutorialPadContent.Navigate(htmlFileName + themeHref);
		}

		string GetThemeHrefParam() {
			return "?" + themeParam + "=" + GetThemeString();
		}

		void InitCookiesForPad(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e) {
			var theme = GetThemeString();
			object[] args = { themeParam, theme };
			// Calls the page's setCookie script function with ("theme", "dark" or "light").
			tutorialPadContent.Document.InvokeScript("setCookie", args);
			tutorialPadContent.DocumentCompleted -= InitCookiesForPad; //unregister, so that we only have a 'DOMContentLoaded' doc complete event
		}

		string GetThemeString() {
			// Only the Dark theme gives "dark"; any other theme gives "light".
			return (currentTheme.Name == Ranorex.Libs.FormsTheme.Themes.Dark.Name) ? "dark" : "light";
		}
	}

	static class ProjectCreatedEventArgsToUri {

		/// <summary>
		/// Each read builds a new Lazy and evaluates it at once, so the folder is resolved again on
		/// every access.
		/// </summary>
		static AbsoluteDirPath TutorialContentRootFolder => new Lazy<AbsoluteDirPath>(() => ResolveTutorialFolder() / RelativeDirPath.FromString(Resources.TutorialLanguageRoute)).Value;
		static AbsoluteDirPath ResolveTutorialFolder() {
			var binPath = AbsoluteDirPath.FromString(RanorexEnvironment.GetRanorexBinPath());
			var tutorialFolder1 = binPath / RelativeDirPath.FromString("..\\Doc\\Tutorial\\");
			if (System.IO.Directory.Exists(tutorialFolder1.Value))
				return tutorialFolder1;
			// The second candidate is returned without checking that it exists.
			var tutorialFolder2 = binPath / RelativeDirPath.FromString("..\\..\\Doc\\Tutorial\\");
			return tutorialFolder2;
		}

		static readonly FileName defaultHtmlFileName = FileName.FromString("overview.html");
		/// <summary>
		/// Computed once during type initialization from the resolved folder.
		/// </summary>
		public static Uri DefaultTutorialPage { get; } = GetHtmlPageUri(TutorialContentRootFolder, defaultHtmlFileName);

		/// <summary>
		/// Covers four project types; any other type falls back to the overview page.
		/// </summary>
		static readonly Dictionary<ProjectCreatedEvent.Type, FileName> TransitionTable = ConstructEventToContentTable();

		static Dictionary<ProjectCreatedEvent.Type, FileName> ConstructEventToContentTable() {
			return new Dictionary<ProjectCreatedEvent.Type, FileName>() {
				{ ProjectCreatedEvent.Type.CrossTechnological, FileName.FromString(@"firststeps_cross_1.html") },
				{ ProjectCreatedEvent.Type.Desktop, FileName.FromString(@"firststeps_desktop_1.html")},
				{ ProjectCreatedEvent.Type.Mobile, FileName.FromString(@"firststeps_mobile_1.html")},
				{ ProjectCreatedEvent.Type.Web, FileName.FromString(@"firststeps_web_1.html")},
			};
		}

		static IEventAggregator eventAggregator => ((ServiceContainer)Services.Locator).GetInstance<IEventAggregator>();

		public static void Init() {
			eventAggregator.GetEvent<ProjectCreatedEvent>().Subscribe(t => {
				// Only user-created projects open the pad. A null pad is skipped by the
				// null-conditional call.
				if (t.Source == ProjectCreatedEvent.Source.User) {
					var pad = IsOpenTutorialPadValid.OpenTutorialPad();
					var uri = TranslateArgToUri(t);
					if (uri != null)
						pad?.Navigate(uri);
				}
			});
		}

		public static Uri GetHtmlPageUri(AbsoluteDirPath contentFolderLocation, FileName htmlFileName) {
			return new Uri((contentFolderLocation / htmlFileName).Value);
		}

		static Uri TranslateArgToUri(ProjectCreatedEvent.ProjectCreatedEventArgs args) {
			// Studio50Patch sources and unmapped types get the overview page.
			if (args.Source == ProjectCreatedEvent.Source.Studio50Patch || !TransitionTable.TryGetValue(args.Type, out var htmlFile)) {
				return GetHtmlPageUri(TutorialContentRootFolder, defaultHtmlFileName);
			}
			return GetHtmlPageUri(TutorialContentRootFolder, htmlFile);
		}
	}

	class RxTutorialPad : AbstractPadContent {
		readonly TutorialPadView padView = new TutorialPadView();

		public override object Control
		{
			get { return padView; }
		}

		public void Navigate(Uri htmlFileUri) {
			padView.NavigateToPage(htmlFileUri);
		}
	}

	class IsOpenTutorialPadValid : IConditionEvaluator {
		/// <summary>
		/// Runs once per app domain, so the event subscription is made a single time.
		/// </summary>
		static IsOpenTutorialPadValid() {
			ProjectCreatedEventArgsToUri.Init();
		}

		public static RxTutorialPad OpenTutorialPad() {
			return (RxTutorialPad)SharpDevelopHelper.OpenStudioPadByType(typeof(RxTutorialPad));
		}
		public bool IsValid(object owner, ICSharpCode.Core.Condition condition)
		{
			// True when there is no workbench yet or the pad is not shown, which keeps the open
			// action available.
			return WorkbenchSingleton.Workbench == null || !RxTestingUtil.IsPadShown(typeof(RxTutorialPad));
		}
	}
}
