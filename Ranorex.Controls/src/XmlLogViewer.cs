/*
 * A WinForms user control that shows a Ranorex report in an embedded LocalContentWebBrowser and
 * intercepts the browser's navigation and clicks. Open extracts zipped reports to the temp folder,
 * navigates to the report, raises LogFileOpened and sends telemetry read from the report's ".data"
 * file. After each load, a mouse-up handler is attached to the document. It turns clicks on report
 * anchors into ExternalLinkClicked events, and the control itself also subscribes to that event
 * for its default handling. Leaving the report is cancelled, and http/https links open in the
 * default browser. F5 sets isRefreshCalled, which suppresses navigation handling until
 * DocumentCompleted clears it. Printing sets the Internet Explorer Print_Background registry
 * value, and disposal restores it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using Microsoft.Win32;
using NLog;
using Ranorex.Core;
using Ranorex.Core.License;
using Ranorex.Core.Reporting;
using Ranorex.Common;
using static Ranorex.Core.RxTelemetry;
using Ranorex.Core.Utils.Domain;
using Ranorex.Core.Utils.Help;
using Ranorex.Libs;
using Ranorex.Libs.Domain;
using Ranorex.Common.Threading;
using Ranorex.Common.Types;

namespace Ranorex.Controls;
using DateTime = System.DateTime;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

public class XmlLogViewer : UserControl
{
      	/// <summary>
      	/// Wires the browser events. The control subscribes to its own ExternalLinkClicked, so its
      	/// default link handling runs alongside any external subscribers.
      	/// </summary>
      	public XmlLogViewer ()
{
 	InitializeComponent ();
	WB.Navigated += wb_Navigated;
	WB.Navigating += wb_Navigating;
	WB.NewWindow += wb_NewWindow;
	WB.PreviewKeyDown += WB_PreviewKeyDown;
	ExternalLinkClicked += XmlLogViewer_ExternalLinkClicked;
	WB.DocumentCompleted += WB_DocumentCompleted;
	// Goes through the property setter rather than the field, so the handler actually gets
	// attached to the Save As menu item's Click event.
	SaveAsMenuClickHandler = saveAsToolStripMenuItem_Click;
	WB.WebBrowserShortcutsEnabled = true;
}

/// <summary>
/// Receives the metainfo attributes that Document_Link_Click collected from the clicked report
/// link.
/// </summary>
public delegate void ReportJumpToItemDelegate (IDictionary<string, string> metaInfo);

/// <summary>
/// Raised from Document_Link_Click with args built from the clicked anchor's className attribute,
/// its metainfo child and the enclosing module's varbindings.
/// </summary>
public event EventHandler<ExternalLinksClickedEventArgs> ExternalLinkClicked;

public event EventHandler LogFileOpened;

/// <summary>
/// Holds the path last passed to WB.Navigate by Open, which is the extracted path for zipped
/// reports. Refresh, Save As and IsLocalAnchorLink all rely on it.
/// </summary>
public string OpenLogFile
{
	get { return openLogFile; }
}

/// <summary>
/// Besides hiding the Open menu item, this flag picks the page script in EnableJavascriptButtons
/// and turns off all non-help handling in XmlLogViewer_ExternalLinkClicked.
/// </summary>
public bool StudioMode
{
	get { return studioMode; }
	set {studioMode = value;
		openToolStripMenuItem.Visible = !value;}
}

/// <summary>
/// While this is null, non-studio "jump-to" and "replace-reference-img" clicks show an information
/// box built from the metainfo instead.
/// </summary>
public ReportJumpToItemDelegate JumpToItemCallback { get; set; }

[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
[Browsable(false)]
public EventHandler SaveAsMenuClickHandler
{
	get { return saveAsHandler; }
	// Detaches the previous handler before attaching the new one, so the menu item carries only
	// the handler last set; assigning null leaves it with none.
	set
	{
		saveAsToolStripMenuItem.Click -= saveAsHandler;
		saveAsHandler = value;
		saveAsToolStripMenuItem.Click += saveAsHandler;
	}
}

/// <summary>
/// True until the browser has a document, which lets wb_Navigating pass the first navigation
/// through.
/// </summary>
bool IsDocumentEmpty
{
	get { return WB.Document == null; }
}

/// <summary>
/// Print_Background is set to "yes" before the dialog opens, and the prior value is kept for
/// RestorePrintBackgroundRegKey.
/// </summary>
public void ShowPrintDialog ()
{
	SetPrintBackgroundRegKey ();
	WB.ShowPrintDialog ();
}

public void ShowPrintPreviewDialog ()
{
	SetPrintBackgroundRegKey ();
	WB.ShowPrintPreviewDialog ();
}

public void ShowErrorMessage (string fileName, string actionText, Exception ex)
{
	ShowErrorMessage (fileName, actionText, ExceptionHelper.GetExceptionFullMessage (ex));
}

public void ShowErrorMessage (string fileName, string actionText, string message)
{
	MessageBox.Show (
		$"Failed to " +
		$"{actionText} report file\n'{fileName}'.\n" +
		$"{message}",
		"Ranorex Report Viewer",
		MessageBoxButtons.OK,
		MessageBoxIcon.Error);
}

/// <summary>
/// A zipped report is replaced by its extracted path, so openLogFile, navigation and the ".data"
/// name all refer to the extracted file. Extraction failure shows an error and returns before
/// navigating.
/// </summary>
public void Open (string fileName)
{
	if (Ranorex.Report.HasZipReportFileExtension (fileName)) {
		try {
			fileName = Ranorex.Report.Unzip (fileName, Path.GetTempPath ());
		} catch (Exception ex) {
			ShowErrorMessage (fileName, "extract", ex);
			return;
		}
	}
	// Built after extraction, so the telemetry data file is looked up next to the extracted
	// report. Telemetry is still attempted if Navigate throws.
	var dataFileName = fileName + ".data";
	try {
		// Set before navigating, because IsLocalAnchorLink compares incoming URLs against it.
		openLogFile = fileName;
		WB.Navigate (fileName);
		if (LogFileOpened != null)
			LogFileOpened (this, EventArgs.Empty);
	} catch (Exception ex) {
		ShowErrorMessage (fileName, "WebBrowser.Navigate()", ex);
	}
	SendTestResultTelemetryData (dataFileName);
}
/// <summary>
/// Static, so every viewer instance sends its telemetry through this same two-second
/// ExecuteLastOnly object.
/// </summary>
static readonly Logger logger = LogManager.GetCurrentClassLogger ();
static readonly ExecuteLastOnly execLastOnly = new ExecuteLastOnly (TimeSpan.FromSeconds (2));

/// <summary>
/// Opens the Internet Explorer "Main" key writable and falls back to "PageSetup" when Main has no
/// Print_Background value. A missing subkey causes a NullReferenceException, which both callers
/// catch.
/// </summary>
static RegistryKey GetPrintBackgroundRegKey ()
{
	RegistryKey regKey = Registry.CurrentUser.OpenSubKey ("Software")
		.OpenSubKey ("Microsoft")
		.OpenSubKey ("Internet Explorer")
		.OpenSubKey ("Main", true);
	if (regKey.GetValue ("Print_Background") == null)
		regKey = Registry.CurrentUser.OpenSubKey ("Software")
			.OpenSubKey ("Microsoft")
			.OpenSubKey ("Internet Explorer")
			.OpenSubKey ("PageSetup", true);
	return regKey;
}

const string XsdValidationErrorPrefix = "Validation of report agains rxlog.xsd failed. Please update the XSD schema: ";
const string RxRefAttrName = "rxref";

/// <summary>
/// An empty attribute is treated as absent, so no key is added. Consumers decide what to show with
/// ContainsKey.
/// </summary>
static void AddMetaInfo (string attrName, HtmlElement meta, ExternalLinksClickedEventArgs args)
{
	string value = meta.GetAttribute (attrName);
	value = !string.IsNullOrEmpty (value) ? value : null;
	if (value != null)
		args.MetaInfo [attrName] = value;
}

/// <summary>
/// With Conditional("DEBUG"), calls to this method are dropped from non-DEBUG builds. Any exception
/// is swallowed, and validation errors go to a handler that does nothing, so loading never stops
/// here.
/// </summary>
[Conditional ("DEBUG")]
static void ValidateAgainstXSD (string xmlFilePath)
{
	try {
		var documentSettings = new XmlReaderSettings ();
		// DTD processing is prohibited while reading the embedded rxlog schema text.
		documentSettings.DtdProcessing = DtdProcessing.Prohibit;
		XmlSchema schem;
		using (var reader = XmlReader.Create (new StringReader (CoreResources.rxlog), documentSettings)) {
			schem = XmlSchema.Read (reader, null);
		}
		var settings = new XmlReaderSettings ();
		settings.Schemas.Add (schem);
		settings.ValidationType = ValidationType.Schema;
		using (XmlReader reader = XmlReader.Create (xmlFilePath, settings)) {
			XmlDocument document = new XmlDocument ();
			document.Load (reader);
			document.Validate (new ValidationEventHandler (ValidationEventHandler));
		}
	} catch (Exception) {
	}
}

static void ValidationEventHandler (object sender, ValidationEventArgs args)
{
	// nothing needs to be done here, we do not break further processing of the log files
}

/// <summary>
/// If any step throws (for example a page script that is not defined), the later steps are skipped
/// silently, so the license check runs only when everything before it succeeded.
/// </summary>
void WB_DocumentCompleted (object sender, WebBrowserDocumentCompletedEventArgs e)
{
	try {
		// the refresh flag is cleared first, so a refreshed report gets its link handlers too
		OnCompleted (e.Url);
		OnNavigated (e.Url);
		EnableJavascriptButtons (WB.Document);
		CheckLicense ();
	} catch {
	}
}

/// <summary>
/// Calls the page script "disableControlsContainer" only for Studio-type licenses. An old license
/// must parse to 'r', or the method returns. With no license of either kind it returns, and a new
/// license must have type 'r'. Example: old license 'r' and no new info invokes the script; old
/// license 'r' but new info type 'x' returns.
/// </summary>
void CheckLicense ()
{
	var license = LicenseHelper.GetLocalLicense (); // works for old licensing
	if (license != null) {
		int licensedUsers;
		ProductFeaturesFlags features;
		if (char.ToLowerInvariant (LicenseHelper.ParseProductInfo (license, out licensedUsers, out features)) !=
		    'r')
			return; // old license works only in Ranorex Studio
	}

	// check new license but read the type ('r' in case of Ranorex Studio since the viewer doesn't know about the product)
	var info = LicenseHelper.GetLicenseManagerInfo ();
	if ((license == null) && (info == null))
		return;
	if (info != null && info.LicenseType != 'r')
		return;

	WB.Document.InvokeScript ("disableControlsContainer");
}

/// <summary>
/// Invokes "SetStudioMode" or "SetToolMode" on WB.Document depending on StudioMode; the
/// htmlDocument argument is not read.
/// </summary>
void EnableJavascriptButtons (HtmlDocument htmlDocument)
{
	if (StudioMode)
		WB.Document.InvokeScript ("SetStudioMode");
	else
		WB.Document.InvokeScript ("SetToolMode");
}

/// <summary>
/// The registry value is restored on every call, whether or not disposing is set. WB is set to null
/// after disposal.
/// </summary>
void Cleanup (bool disposing)
{
	RestorePrintBackgroundRegKey ();
	if (disposing && WB != null) {
		WB.Navigated -= wb_Navigated;
		WB.Navigating -= wb_Navigating;
		WB.NewWindow -= wb_NewWindow;
		WB.DocumentCompleted -= WB_DocumentCompleted;
		WB.PreviewKeyDown -= WB_PreviewKeyDown;
		HtmlDocument doc = WB.Document;
		if (doc != null) {
			doc.MouseUp -= Document_Link_Click;
			doc.Click -= Document_Click;
		}
		WB.Dispose ();
		WB = null;
	}
}

void SetPrintBackgroundRegKey ()
{
	try {
		RegistryKey regKey = GetPrintBackgroundRegKey ();
		// Remembers the current value so Cleanup can put it back. Errors are ignored and printing
		// goes ahead anyway.
		defaultPrintBackgroundValue = regKey.GetValue ("Print_Background");
		regKey.SetValue ("Print_Background", "yes");
	} catch {
	}
}

void RestorePrintBackgroundRegKey ()
{
	try {
		RegistryKey regKey = GetPrintBackgroundRegKey ();
		// When no value was captured, the registry value is left as it is.
		if (defaultPrintBackgroundValue != null)
			regKey.SetValue ("Print_Background", defaultPrintBackgroundValue);
	} catch {
	}
}

/// <summary>
/// Default action handling. In non-studio mode, jump/replace actions go to JumpToItemCallback or an
/// info box, "spy" starts Spy for the element path, and edit/match actions only show a notice.
/// "help" is handled in both modes.
/// </summary>
void XmlLogViewer_ExternalLinkClicked (object sender, ExternalLinksClickedEventArgs e)
{
	if (!studioMode)
		if (e.Action == "jump-to" || e.Action == "replace-reference-img")
		{
			if (JumpToItemCallback == null)
			{
				var message = new StringBuilder();
				var infoLine = e.Action == "jump-to"
					? Localization.XMLLogViewerJumpToNA
					: Localization.XMLLogViewerReplaceImageNA;
				
				message.AppendLine(infoLine);

				if (e.MetaInfo.ContainsKey("fullname"))
				{
					message.AppendLine(Environment.NewLine);
					message.AppendLine(string.Format(Localization.XMLLogViewerItemName1A, e.MetaInfo["fullname"]));
				}
				if (e.MetaInfo.ContainsKey("path"))
				{
					message.AppendLine(Environment.NewLine);
					message.AppendLine(string.Format(Localization.XMLLogViewerItemPath1A, e.MetaInfo["path"]));
				}
				if (e.MetaInfo.ContainsKey("itemindex") && e.MetaInfo["itemindex"] != "-1")
				{
					message.AppendLine(Environment.NewLine);
					// The stored index is zero-based, so "4" is shown as step 5, and "-1" is left
					// out. A non-numeric value throws here; Document_Link_Click catches it and
					// logs a warning.
					message.AppendLine(string.Format(Localization.XMLLogViewerActionStepNumber1A,  (Convert.ToInt32(e.MetaInfo["itemindex"]) + 1)));
				}
				if (e.MetaInfo.ContainsKey("codefile") && e.MetaInfo.ContainsKey("codeline"))
				{
					message.AppendLine(Environment.NewLine);
					message.AppendLine(string.Format(Localization.XMLLogViewerSourceFile2A, e.MetaInfo["codefile"], e.MetaInfo["codeline"]));
				}
				MessageBox.Show(this, message.ToString(), Localization.XMLLogViewerDetailInformation, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				JumpToItemCallback(e.MetaInfo);
			}
		}
		else if (e.Action == "spy")
		{
			if (e.MetaInfo.ContainsKey("path"))
			{
				// Quotes in the path are doubled inside the quoted argument, so a"b becomes
				// /path:"a""b". The error box appears only when Spy could not be started, and
				// nothing happens when there is no path.
				if (
					StandaloneApplications.TryStartSpy("/path:\"" + e.MetaInfo["path"].Replace("\"", "\"\"") +
					                                   "\""))
					return;
				MessageBox.Show(this, Localization.XMLLogViewerSpyNotFound, Localization.XMLLogViewerError,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		else if (e.Action == "edit-in-spy" || e.Action == "apply-match" || e.Action == "edit-match")
		{
			MessageBox.Show(this, "This functionality is currently only available in Ranorex Studio.",
				"Detail Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	if (e.Action == "help")
	{
		HelpService.ShowOnlineHelp(HelpKeywords.LimitationGeneral);
	}
}

/// <summary>
/// Runs on document mouse-up and acts only when the focused element is an anchor and the event has
/// subscribers. Metainfo is read only from the anchor's first child.
/// </summary>
void Document_Link_Click (object sender, HtmlElementEventArgs e)
{
	try {
		var active = WB.Document.ActiveElement;
		if (active != null && active.TagName == "A" && ExternalLinkClicked != null) {
			var args = new ExternalLinksClickedEventArgs (
				           active.GetAttribute ("className"));

			var current = active.FirstChild;
			if (current != null)
				if (current.TagName.ToLowerInvariant () == "metainfo") {
					var meta = current;
					AddMetaInfo ("codeline", meta, args);
					AddMetaInfo ("codefile", meta, args);
					AddMetaInfo ("path", meta, args);
					AddMetaInfo ("itempath", meta, args);
					AddMetaInfo ("id", meta, args);
					AddMetaInfo ("fullname", meta, args);
					AddMetaInfo ("type", meta, args);
					AddMetaInfo ("timeout", meta, args);
					AddMetaInfo ("itemindex", meta, args);
					AddMetaInfo ("loglvl", meta, args);
					AddMetaInfo ("img", meta, args);
					AddMetaInfo ("initialitempath", meta, args);
					AddMetaInfo("matchvalue", meta, args); //ALWAYS last
				}

			try {
				// Walks up to the nearest ancestor whose class contains "module-report", or stops
				// at the html element. If neither is found, report ends up null and the foreach
				// throws. That exception is logged, and the event is still raised without
				// varbindings.
				var report = active.Parent;
				while (report != null) {
					if (report.TagName.ToLowerInvariant () == "html")
						break;
					if ((report.GetAttribute ("className")).Contains ("module-report"))
						break;
					report = report.Parent;
				}
				foreach (HtmlElement child in report.Children) {
					if (child.TagName.ToLowerInvariant () != "varbinding")
						continue;

					string name = child.GetAttribute ("name");
					if (string.IsNullOrEmpty (name))
						continue;
					// Varbinding names are lowercased before they are stored; entries without a
					// name are skipped.
					args.VarBindings.Add (name.ToLowerInvariant (), child.GetAttribute ("value"));
				}
			}
			catch(Exception ex)
			{
				logger.Warn(() => $"XmlLogViewer: error while parsing varbindings: {ex}");
			}
			// Any exception thrown by subscribers, including this control's own handler, is caught
			// below and logged as a warning.
			ExternalLinkClicked (this, args);
		}
	} catch (Exception ex) {
		logger.Warn(() => $"Exception in Document_Link_Click(): {ex}");
	}
}

void printToolStripMenuItem_Click (object sender, EventArgs e)
{
	ShowPrintPreviewDialog ();
}

void pageSetupToolStripMenuItem_Click (object sender, EventArgs e)
{
	WB.ShowPageSetupDialog ();
}

void printToolStripMenuItem1_Click (object sender, EventArgs e)
{
	ShowPrintDialog ();
}

void openToolStripMenuItem_Click (object sender, EventArgs e)
{
	// Lets the user pick a plain or zipped report. The control's Text gets the chosen path before
	// Open runs.
	var openFileDialog = new OpenFileDialog {
		Filter = $"Ranorex Reports (*.{FileExtensions.ReportExtension};*{FileExtensions.ZippedReportExtension}) | *.{FileExtensions.ReportExtension};*.{FileExtensions.ZippedReportExtension}",
		Multiselect = false
	};
	if (openFileDialog.ShowDialog (this) == DialogResult.OK) {
		Text = "Ranorex Report Viewer - " + openFileDialog.FileName;
		Open (openFileDialog.FileName);
	}
}

/// <summary>
/// Copies the currently open file, which may be the extracted temp copy, to the target and then
/// opens the target. Later refreshes and saves therefore refer to the copy.
/// </summary>
void saveAsToolStripMenuItem_Click (object sender, EventArgs e)
{
	var logFile = OpenLogFile;
	var targetFile = ShowSaveAsDialog (logFile);
	if (!string.IsNullOrEmpty (targetFile)) {
		try {
			Ranorex.Report.Copy (logFile, targetFile);
			Open (targetFile);
		} catch (Exception ex) {
			ShowErrorMessage (targetFile, "save", ex);
		}
	}
}

/// <summary>
/// Returns null when the dialog is cancelled or the source is gone; in the second case an error box
/// is shown first. The compressed format is the first and default filter.
/// </summary>
string ShowSaveAsDialog (string sourceFileName)
{
	string targetFile = null;
	if (File.Exists (sourceFileName)) {
		SaveFileDialog saveFileDialog = new SaveFileDialog {
			Filter = $"Ranorex Compressed Report (*.{FileExtensions.ZippedReportExtension})|*.{FileExtensions.ZippedReportExtension}|Ranorex Report (*.{FileExtensions.ReportExtension})|*.{FileExtensions.ReportExtension}",
			RestoreDirectory = true,
			FileName = Path.GetFileNameWithoutExtension (sourceFileName)
		};
		if (saveFileDialog.ShowDialog (this) == DialogResult.OK)
			targetFile = saveFileDialog.FileName;
	} else
		ShowErrorMessage (sourceFileName, "save", "The file does not exist anymore.");
	return targetFile;
}

void wb_Navigated (object sender, WebBrowserNavigatedEventArgs e)
{
	OnNavigated (e.Url);
}

/// <summary>
/// Runs from both Navigated and DocumentCompleted. Removing before adding keeps exactly one
/// subscription of each handler per document. The Click handler is added only when an image itself
/// is displayed, so a click there goes back to the report.
/// </summary>
void OnNavigated (Uri url)
{
	if (!IsNavigatingAway (url.OriginalString))
		return;
	var absoluteUri = url.AbsolutePath.ToLowerInvariant ();
	var doc = WB.Document;
	if (doc != null)
	{
		doc.MouseUp -= Document_Link_Click;
		doc.MouseUp += Document_Link_Click;
		if (absoluteUri.EndsWith (".jpg")
		    || absoluteUri.EndsWith (".png")) {
			doc.Click -= Document_Click;
			doc.Click += Document_Click;
		}
	}
}

/// <summary>
/// Clears the flag set by an F5 refresh, so IsNavigatingAway handles navigations normally again.
/// </summary>
void OnCompleted (Uri uri)
	{
		isRefreshCalled = false;
	}

	/// <summary>
	/// Every popup is cancelled. The focused element's href is opened in the default browser only
	/// when it is an absolute http or https URL; any other target is dropped.
	/// </summary>
	void wb_NewWindow (object sender, CancelEventArgs e)
	{
		e.Cancel = true;
		try
		{
			string newWindowUrl = WB.Document?.ActiveElement?.GetAttribute("href");
			if(!string.IsNullOrEmpty(newWindowUrl)
			   && Uri.TryCreate(newWindowUrl, UriKind.Absolute, out var newWindowUri)
			   && IsWebUrl(newWindowUri))
				Process.Start(new ProcessStartInfo(newWindowUri.AbsoluteUri) { UseShellExecute = true });
		}
		catch (Exception ex)
		{
			logger.Warn(()=> "Failed to open new window URL in default browser: " + ex);
		}
	}

	/// <summary>
	/// Navigations to rxsnp:, javascript: or during a refresh pass untouched. URLs ending in "#" or
	/// "%23" are cancelled, and anchors inside the open report pass. Once a document is loaded, any
	/// other navigation is cancelled, after http/https targets have been handed to the default
	/// browser.
	/// </summary>
	void wb_Navigating (object sender, WebBrowserNavigatingEventArgs e)
	{
		if (!IsNavigatingAway (e.Url.OriginalString))
			return;
		if (e.Url.OriginalString.EndsWith ("#") || e.Url.OriginalString.EndsWith ("%23")) {
			e.Cancel = true;
			return;
		}
		if (IsLocalAnchorLink (e.Url))
			return;
		if (!IsDocumentEmpty) {
			// always navigate away somewhere when clicking on a link:
			try
			{
				if (IsWebUrl(e.Url))
					Process.Start(new ProcessStartInfo(e.Url.AbsoluteUri) { UseShellExecute = true });
			}
			catch (Exception ex)
			{
				logger.Warn(()=> "Failed to open URL in default browser: " + ex);
			}
			e.Cancel = true;
		}
	}

	static bool IsWebUrl (Uri url)
	{
		return url != null && url.IsAbsoluteUri
			&& (url.Scheme == Uri.UriSchemeHttp || url.Scheme == Uri.UriSchemeHttps);
	}

	/// <summary>
	/// The checks ignore case. "rxsnp:" must be a prefix, while "javascript:" may appear anywhere
	/// in the URL.
	/// </summary>
	bool IsNavigatingAway (string url)
	{
		if (url.ToLowerInvariant ().StartsWith ("rxsnp:"))
			return false;
		if (url.ToLowerInvariant ().Contains ("javascript:"))
			return false;
		if (isRefreshCalled)
			return false;
		return true;
	}

	/// <summary>
	/// Splits the URL at the first '#'. The part before it must equal OpenLogFile exactly, and the
	/// fragment must be non-empty. Example: with OpenLogFile "C:\r\a.rxlog", "C:\r\a.rxlog#step3"
	/// gives path "C:\r\a.rxlog" and link "step3", so the result is true. A URL without '#' gives
	/// no match and false.
	/// </summary>
	bool IsLocalAnchorLink (Uri eUrl)
	{
		const string rxpattern = @"^(?<path>[^\#]*)#(?<link>\S*)";
		var m = Regex.Match (eUrl.OriginalString, rxpattern);
		var link = m.Groups ["link"].Value;
		return m.Groups ["path"].Value == OpenLogFile && !string.IsNullOrEmpty (link);
	}

	/// <summary>
	/// Attached only while an image is displayed (see OnNavigated); a click returns to the previous
	/// page.
	/// </summary>
	void Document_Click (object sender, HtmlElementEventArgs e)
	{
		WB.GoBack ();
	}

	/// <summary>
	/// DoEvents lets the browser process the focus change before the Ctrl+C key sequence is sent,
	/// so the copy acts on its selection.
	/// </summary>
	void copyToolStripMenuItem_Click (object sender, EventArgs e)
	{
		// copy content of selected element to clipboard
		WB.Focus ();
		Application.DoEvents ();
		Keyboard.Press ("{LControlKey down}{Ckey}{LControlKey up}");
	}

	/// <summary>
	/// Shows "Save image as" only when the element under the mouse is an img whose parent has an
	/// href. The href's local path is stored in Tag for saveImageAsMenuItem_Click. A relative href
	/// makes new Uri throw, and the item is then hidden.
	/// </summary>
	void contextMenuStrip1_Opening (object sender, CancelEventArgs e)
	{
		try {
			var position = WB.PointToClient (Mouse.Position);
			var el = WB.Document?.GetElementFromPoint (position);
			var href = el?.Parent?.GetAttribute ("href");
			if (!string.IsNullOrEmpty (href) && el.TagName.ToLowerInvariant () == "img") {
				saveImageAsMenuItem.Visible = true;
				saveImageAsMenuItem.Tag = new Uri (href).LocalPath;
			} else
				saveImageAsMenuItem.Visible = false;
		} catch (Exception) {
			saveImageAsMenuItem.Visible = false;
		}
	}

	/// <summary>
	/// The source is copied byte for byte, overwriting the target. The filter starts at JPEG and
	/// switches to PNG only when the extension is exactly ".png".
	/// </summary>
	void saveImageAsMenuItem_Click (object sender, EventArgs e)
	{
		var saveFileDialog = new SaveFileDialog ();
		try {
			var sourceName = (string)saveImageAsMenuItem.Tag;
			saveFileDialog.Filter = "JPEG (*.jpg)|*.jpg|PNG (*.png)|*.png";
			if (Path.GetExtension (sourceName) == ".png")
				saveFileDialog.FilterIndex = 2;
			saveFileDialog.RestoreDirectory = true;
			saveFileDialog.FileName = Path.GetFileNameWithoutExtension (sourceName);
			if (saveFileDialog.ShowDialog (this) == DialogResult.OK)
			File.Copy(sourceName, saveFileDialog.FileName, overwrite: true);
		} catch (Exception ex) {
			ShowErrorMessage (saveFileDialog.FileName, "save", ex);
		}
	}

	/// <summary>
	/// F5 reloads the open file with isRefreshCalled set, so navigation handling is skipped until
	/// WB_DocumentCompleted clears it. Up and Down are marked as input keys so the browser receives
	/// them.
	/// </summary>
	void WB_PreviewKeyDown (object sender, PreviewKeyDownEventArgs e)
	{
		if (e.KeyCode == Keys.F5 && !string.IsNullOrEmpty (openLogFile)) {
			isRefreshCalled = true;

			WB.Stop ();
			WB.Navigate (openLogFile);
		}

		if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
			e.IsInputKey = true;
	}

	/// <summary>
	/// Reads the ".data" file and tracks an event only when execution ended within the last 20
	/// seconds. An error message is parsed only for failed results, and any exception is logged as
	/// a warning.
	/// </summary>
	static void SendTestResultTelemetryData(string dataFileName)
	{
		try
		{
			var parser = new TestResultParser(AbsoluteFilePath.FromString(dataFileName));
			if (!IsReportOpenBecauseTestExecutionEndedWorkaround(parser.ParseEndTimeStamp()))
				return;
			var execType = parser.ParseExecutionTypeName();
			var resultType = parser.ParseResultType();

			var errorMessage = string.Empty;
			if (resultType == ActivityStatus.Failed)
			{
				errorMessage = parser.ParseErrorMessage();
			}

			execLastOnly.Execute(() => Client.Track(RxTelemetry.Events.Reporting.ReportOpenedAfterExecution(execType, parser.ResultTypeString, errorMessage)));
		}
		catch (Exception e)
		{
			logger.Warn($"Could not parse Test Result telemetry data. {e}");
		}
	}

	/// <summary>
	/// Only send report telemetry event when report was opened right after ending test suite execution.
	/// </summary>
	/// <param name="timestamp">End time stamp of the test execution</param>
	/// <returns>True if the execution ended at most 20 seconds ago</returns>
	static bool IsReportOpenBecauseTestExecutionEndedWorkaround(string timestamp)
	{
		// Example: a timestamp 25 seconds old gives 25 > 20 and returns false. A timestamp in the
		// future gives a negative difference and returns true. An unparsable timestamp returns
		// false.
		if (!DateTime.TryParse(timestamp, out var dt))
			return false;
		if ((DateTime.Now - dt).TotalSeconds > 20)
			return false;
		return true;
	}

	/// <summary>
	/// Designer components are disposed first, then Cleanup restores the registry value and
	/// releases the browser, then the base control.
	/// </summary>
	protected override void Dispose (bool disposing)
	{
		if (disposing && components != null)
			components.Dispose ();
		Cleanup (disposing);
		base.Dispose (disposing);
	}
	/// <summary>
	/// openLogFile is set by Open. isRefreshCalled is set by F5 and cleared in OnCompleted.
	/// defaultPrintBackgroundValue holds the registry value captured before printing.
	/// </summary>
	string openLogFile;
	bool isRefreshCalled;
	bool studioMode;
	EventHandler saveAsHandler;
	object defaultPrintBackgroundValue;
	#region
	IContainer components;
	ContextMenuStrip contextMenuStrip1;
	ToolStripMenuItem printToolStripMenuItem;
	ToolStripMenuItem pageSetupToolStripMenuItem;
	ToolStripMenuItem printToolStripMenuItem1;
	ToolStripMenuItem openToolStripMenuItem;
	ToolStripMenuItem saveAsToolStripMenuItem;
	ToolStripSeparator toolStripSeparator1;
	LocalContentWebBrowser WB;
	ToolStripSeparator toolStripSeparator2;
	ToolStripMenuItem copyToolStripMenuItem;
	ToolStripMenuItem saveImageAsMenuItem;
	Panel panel1;

	/// <summary>
	/// The browser's own context menu is disabled so this strip shows instead, and script errors
	/// are suppressed. The Save As item gets no Click handler here because the constructor attaches
	/// one through SaveAsMenuClickHandler.
	/// </summary>
	void InitializeComponent ()
	{
		this.components = new System.ComponentModel.Container ();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof(XmlLogViewer));
		this.WB = new LocalContentWebBrowser ();
		this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip (this.components);
		this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
		this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
		this.saveImageAsMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
		this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator ();
		this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
		this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator ();
		this.printToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem ();
		this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
		this.pageSetupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
		this.panel1 = new System.Windows.Forms.Panel ();
		this.contextMenuStrip1.SuspendLayout ();
		this.panel1.SuspendLayout ();
		this.SuspendLayout ();
		// 
		// WB
		// 
		this.WB.AllowWebBrowserDrop = false;
		this.WB.ContextMenuStrip = this.contextMenuStrip1;
		resources.ApplyResources (this.WB, "WB");
		this.WB.IsWebBrowserContextMenuEnabled = false;
		this.WB.Name = "WB";
		this.WB.ScriptErrorsSuppressed = true;
		// 
		// contextMenuStrip1
		// 
		this.contextMenuStrip1.Items.AddRange (new System.Windows.Forms.ToolStripItem [] {
			this.openToolStripMenuItem,
			this.saveAsToolStripMenuItem,
			this.saveImageAsMenuItem,
			this.toolStripSeparator2,
			this.copyToolStripMenuItem,
			this.toolStripSeparator1,
			this.printToolStripMenuItem1,
			this.printToolStripMenuItem,
			this.pageSetupToolStripMenuItem
		});
		this.contextMenuStrip1.Name = "contextMenuStrip1";
		resources.ApplyResources (this.contextMenuStrip1, "contextMenuStrip1");
		// Opening decides each time whether the image save item is visible.
		this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler (this.contextMenuStrip1_Opening);
		// 
		// openToolStripMenuItem
		// 
		this.openToolStripMenuItem.Margin = new System.Windows.Forms.Padding (0, 0, 0, 1);
		this.openToolStripMenuItem.Name = "openToolStripMenuItem";
		this.openToolStripMenuItem.Padding = new System.Windows.Forms.Padding (0);
		resources.ApplyResources (this.openToolStripMenuItem, "openToolStripMenuItem");
		this.openToolStripMenuItem.Click += new System.EventHandler (this.openToolStripMenuItem_Click);
		// 
		// saveAsToolStripMenuItem
		// 
		this.saveAsToolStripMenuItem.Margin = new System.Windows.Forms.Padding (0, 0, 0, 1);
		this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
		this.saveAsToolStripMenuItem.Padding = new System.Windows.Forms.Padding (0);
		resources.ApplyResources (this.saveAsToolStripMenuItem, "saveAsToolStripMenuItem");
		// 
		// saveImageAsMenuItem
		// 
		this.saveImageAsMenuItem.Name = "saveImageAsMenuItem";
		resources.ApplyResources (this.saveImageAsMenuItem, "saveImageAsMenuItem");
		this.saveImageAsMenuItem.Click += new System.EventHandler (this.saveImageAsMenuItem_Click);
		// 
		// toolStripSeparator2
		// 
		this.toolStripSeparator2.Margin = new System.Windows.Forms.Padding (0, 0, 0, 1);
		this.toolStripSeparator2.Name = "toolStripSeparator2";
		resources.ApplyResources (this.toolStripSeparator2, "toolStripSeparator2");
		// 
		// copyToolStripMenuItem
		// 
		this.copyToolStripMenuItem.Image = global::Ranorex.Controls.Images.IconCopy16;
		this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
		resources.ApplyResources (this.copyToolStripMenuItem, "copyToolStripMenuItem");
		this.copyToolStripMenuItem.Click += new System.EventHandler (this.copyToolStripMenuItem_Click);
		// 
		// toolStripSeparator1
		// 
		this.toolStripSeparator1.Margin = new System.Windows.Forms.Padding (0, 0, 0, 1);
		this.toolStripSeparator1.Name = "toolStripSeparator1";
		resources.ApplyResources (this.toolStripSeparator1, "toolStripSeparator1");
		// 
		// printToolStripMenuItem1
		// 
		this.printToolStripMenuItem1.Margin = new System.Windows.Forms.Padding (0, 0, 0, 1);
		this.printToolStripMenuItem1.Name = "printToolStripMenuItem1";
		this.printToolStripMenuItem1.Padding = new System.Windows.Forms.Padding (0);
		resources.ApplyResources (this.printToolStripMenuItem1, "printToolStripMenuItem1");
		this.printToolStripMenuItem1.Click += new System.EventHandler (this.printToolStripMenuItem1_Click);
		// 
		// printToolStripMenuItem
		// 
		this.printToolStripMenuItem.Margin = new System.Windows.Forms.Padding (0, 0, 0, 1);
		this.printToolStripMenuItem.Name = "printToolStripMenuItem";
		this.printToolStripMenuItem.Padding = new System.Windows.Forms.Padding (0);
		resources.ApplyResources (this.printToolStripMenuItem, "printToolStripMenuItem");
		this.printToolStripMenuItem.Click += new System.EventHandler (this.printToolStripMenuItem_Click);
		// 
		// pageSetupToolStripMenuItem
		// 
		this.pageSetupToolStripMenuItem.Margin = new System.Windows.Forms.Padding (0, 0, 0, 1);
		this.pageSetupToolStripMenuItem.Name = "pageSetupToolStripMenuItem";
		this.pageSetupToolStripMenuItem.Padding = new System.Windows.Forms.Padding (0);
		resources.ApplyResources (this.pageSetupToolStripMenuItem, "pageSetupToolStripMenuItem");
		this.pageSetupToolStripMenuItem.Click += new System.EventHandler (this.pageSetupToolStripMenuItem_Click);
		// 
		// panel1
		// 
		this.panel1.Controls.Add (this.WB);
		resources.ApplyResources (this.panel1, "panel1");
		this.panel1.Name = "panel1";
		// 
		// $this
		// 
		resources.ApplyResources (this, "$this");
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add (this.panel1);
		this.Name = "XmlLogViewer";
		this.contextMenuStrip1.ResumeLayout (false);
		this.panel1.ResumeLayout (false);
		this.ResumeLayout (false);
	}
	#endregion
}
