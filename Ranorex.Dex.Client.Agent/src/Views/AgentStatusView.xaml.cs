using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ICSharpCode.AvalonEdit;
using Ranorex.Dex.Client.Common;
using Ranorex.Dex.Common.Util;
using NLog;
using Ranorex.Dex.Localization;
using NLog.Config;
using NLog.Targets;
using Ranorex.Dex.Infrastructure;
using Ranorex.Common;

namespace Ranorex.Dex.Client.Agent.Views
{
	/// <summary>
	/// Interaction logic for AgentStatusView.xaml
	/// </summary>
	public partial class AgentStatusView : UserControl
	{
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Static (persistent) instance of the editor.
		/// </summary>
		private static readonly TextEditor editorInstance;
		public ICommand CommandStartAddingTags { get; }


		/// <summary>
		/// Initializes a new instance of the <see cref="AgentStatusView" /> class.
		/// </summary>
		public AgentStatusView()
		{
			// The tags list field is only read when the command runs, which is after it has been
			// set up.
			CommandStartAddingTags = new DelegateCommand(() => tagsList.TryEnterAddMode());
			InitializeComponent();
			Loaded += HandleWindowLoaded;
		}

		/// <summary>
		/// Initializes static members of the <see cref="AgentStatusView" /> class.
		/// </summary>
		static AgentStatusView()
		{
			// One editor for the process, built once, so the log text written since startup
			// survives when a new view is created; each view borrows it on load.
			editorInstance = new TextEditor
			{
				IsReadOnly = true,
				Background = new SolidColorBrush(Color.FromRgb(0x44, 0x44, 0x44)),
				BorderBrush = new SolidColorBrush(Color.FromRgb(0x54, 0x54, 0x54)),
				BorderThickness = new Thickness(1),
				FontSize = 11,
				Foreground = new SolidColorBrush(Color.FromRgb(0x97, 0x97, 0x97)),
				HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
				VerticalAlignment = VerticalAlignment.Stretch
			};
			// Size limit 0 keeps no undo history, so a log that only grows does not also hold a
			// copy of every appended line in memory.
			editorInstance.Document.UndoStack.SizeLimit = 0;

			// Extends any existing NLog configuration instead of replacing it, so file or other
			// targets already set up keep working.
			var config = LogManager.Configuration ?? new LoggingConfiguration();

			//setup target for textbox
			var logTarget = new TextDocumentLogTarget(editorInstance.Document, editorInstance.Dispatcher);
			editorInstance.TextArea.TextView.LineTransformers.Add(new LogColorizer(editorInstance.Document));
			var fileLayout = "${time} ${level}: ${message}";
			logTarget.Layout = fileLayout;
			config.AddTarget("InAppLogTarget", logTarget);

			// Info and above, from every logger, go to the in-app viewer.
			var rule = new LoggingRule("*", LogLevel.Info, logTarget);
			config.LoggingRules.Add(rule);

			// Reassigning the configuration makes NLog apply the new target and rule; the version
			// line below only reaches the viewer after this.
			LogManager.Configuration = config;
			
			var productVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
			logger.Info("Agent started (v" + productVersion + ")");
		}
		/// <summary>
		/// Handles the window loaded event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> of this event.</param>
		private void HandleWindowLoaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// Abort if in design mode
				if (DesignerProperties.GetIsInDesignMode(this))
					return;

				// Remove from parent (if it has one)
				(VisualTreeHelper.GetParent(editorInstance) as System.Windows.Controls.Panel)?.Children.Remove(editorInstance);

				editorGrid.Children.Clear();
				editorGrid.Children.Add(editorInstance);
			}
			finally
			{
				// Runs even on the design-mode return, so the move happens at most once per view
				// instance.
				Loaded -= HandleWindowLoaded;
			}
		}

		private void HandleHyperlinkClick(object sender, RoutedEventArgs e)
		{
			BaseServices.WebIO.OpenWebsite(CommonUrls.LinkRanorexRemoteLandingPage);
		}
	}
}
