using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Ranorex.Core.Reporting;
using Ranorex.Libs.Xml;
using Ranorex.Libs;
using System.Drawing.Imaging;
using System.Drawing;

namespace Ranorex.Core
{
    using DateTime = System.DateTime;
	/// <summary>
	/// XML Logger is a default report logger that logs all reporting to an Xml
	/// file that can be viewed using a browser.
	/// </summary>
	public class XmlLogger : IReportLogger
	{
        internal static readonly string ThumbImgSuffix = "_" + Ranorex.Libs.Domain.FileExtensions.ReportExtension + "_thumb.jpg";
        internal static readonly string FullImgSuffix = "_" + Ranorex.Libs.Domain.FileExtensions.ReportExtension + ".jpg";
        internal static readonly string SnapshotSuffix = "_" + Ranorex.Libs.Domain.FileExtensions.ReportExtension + "." + Ranorex.Libs.Domain.FileExtensions.SnapshotExtension;
        internal static readonly string SnapshotAnchor = "{1}<a target=\"_self\" href=\"{0}\" onclick=\"this.href = this.href.replace('file:', '" + Ranorex.Libs.Domain.FileExtensions.SnapshotExtension + ":')\">Open Snapshot</a>";
        internal static readonly string LinkAnchor = "{2}<a href=\"{0}\">{1}</a>";
		

		/// <summary>Gets or sets whether the log file should be opened in append mode or overwrite if existing.</summary>
		/// <remarks>
		/// If the AppendExisting property is set to true, the target log file is not
		/// overwritten, but opened in append mode. If the log file does not exist, it
		/// will be created.
		/// </remarks>
		public static bool AppendExisting { get; set; }

		private const string DefaultTitle = "Ranorex Test Report";
		private const string XmlHeader = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
			"<?xml-stylesheet type=\"text/xsl\" href=\"@XSLFILE@\"?>\r\n" +
			"<log title=\"@LOGTITLE@\" rxversion=\"@RXVERSION@\" osversion=\"@OSVERSION@\" runtimeversion=\"@RUNTIMEVERSION@\" procarch=\"@PROCARCH@\" runconfigname=\"@runconfigname@\">\r\n";
		private const string LogEndTag = "</log>";
		private const string XmlFooter = "</log>\r\n";
		private const string tempFileSuffix = ".tmp";

		private static string logFileName = null;

		private readonly object lockObject = new object();

		private static string reportStyleSheet = null;
		private static string xslFileUrl = null;
		private static readonly string xslFileName = "RanorexReport.xsl";

		/// <summary>
		/// Creates a new <see cref="Ranorex.Core.XmlLogger" /> instance.
		/// </summary>
		public XmlLogger()
		{
			// if a new instance is created before a file name and title are given, set it to the default specific by this logger.
			if( logFileName == null )
				logFileName = DefaultLogFileName;
			if( Title == null )
				Title = DefaultTitle;
		}

		/// <summary>
		/// The default log file name, unless another name is specified using <see cref="Ranorex.Core.XmlLogger.LogFileName" />.
		/// </summary>
		public static string DefaultLogFileName
		{
			get
			{
				var entryAssembly = Assembly.GetEntryAssembly();
				return ( entryAssembly != null && entryAssembly.FullName != null
					? entryAssembly.FullName.Split( ',' )[0] + "_XmlReport_" + StringTools2.GetFileTimeStampSuffix( DateTime.Now )
					: "Ranorex" ) + "." + Ranorex.Libs.Domain.FileExtensions.ReportExtension;
			}
		}

		/// <summary>
		/// The default Ranorex XSL stylesheet used to create a pretty XmlLogger file.
		/// </summary>
		public static byte[] RanorexReportXsl
		{
			get
			{
				if( reportStyleSheet == null )
					return CoreResources.RanorexReportXsl;
				return StringTools.SafeUtf8Encoding.GetBytes( reportStyleSheet );
			}
		}

		/// <summary>
		/// Path to the XML stylesheet file that can be used by a browser to format XmlLogger log files.
		/// </summary>
		public static string ReportStylesheetUrl
		{
			get
			{
				return xslFileUrl ?? xslFileName;
			}
			set
			{
				xslFileUrl = value;
			}
		}

		/// <summary>The target log file name into which this logger should write its log.</summary>
		/// <remarks>
		/// XmlLogger derives the HTML and other related assets folder names from this file name,
		/// too. But only if execution is done without an active <see cref="Ranorex.Core.Reporting.TestSuiteReport"/>.
		/// </remarks>
		public static string LogFileName
		{
			get
			{
				return logFileName;
			}
			set
			{
				logFileName = System.IO.Path.GetFullPath( value );
			}
		}

		private long streamPosition = 0;

		private string workingFileName;

		private int filesCount = 1;


		/// <summary>
		/// Overwrite default report stylesheet with the specified content.
		/// </summary>
		/// <param name="xslFileContent"></param>
		public static void SetReportStylesheet( string xslFileContent )
		{
			reportStyleSheet = xslFileContent;
		}

		/// <summary>
		/// Overwrite default report stylesheet with the specified file.
		/// </summary>
		/// <param name="xslFileName"></param>
		public static void SetReportStylesheetFile( string xslFileName )
		{
			try
			{
				reportStyleSheet = StringTools.ReadUtf8String( xslFileName );
			}
			catch( Exception e )
			{
				throw new RanorexException( "Failed to read stylesheet file content.", e );
			}
		}
		/// <summary>The title printed into each report.</summary>
		public static string Title { get; set; }

		/// <summary>Pre-filtering is always true, because all report messages are logged to the XML log.</summary>
		public bool PreFilterMessages { get { return true; } }
		
        /// <summary>
        /// Called when the logger is about to be started.
        /// </summary>
		public void Start()
		{
			lock( lockObject )
			{
				streamPosition = 0;
				filesCount = 1;

				if( workingFileName == null )
					workingFileName = System.IO.Path.GetFullPath( logFileName ) + tempFileSuffix;
				
				// create directory for workingfilename if necessary
				try
				{
					string dir = System.IO.Path.GetDirectoryName( workingFileName );
					if( !string.IsNullOrEmpty( dir ) && !Directory.Exists( dir ) )
						Directory.CreateDirectory( dir );
				}
				catch( System.IO.IOException e )
				{
					throw new Ranorex.RanorexException( "Failed to create target directory for '" + workingFileName + "'.", e );
				}

				// in case AppendExisting is true we open the existing log file
				// and write into the same one again, cutting it off where the log end tag is
				string xmlHeaderReplaced;
				if( AppendExisting && File.Exists( logFileName ) )
				{
					var logFileContent = StringTools.ReadUtf8String( logFileName );
					var logEndTagIdx = logFileContent.LastIndexOf( LogEndTag, StringComparison.InvariantCultureIgnoreCase );
					
					if( logEndTagIdx > 0 )
						logFileContent = logFileContent.Substring( 0, logEndTagIdx );
					
					xmlHeaderReplaced = logFileContent;
				}
				else
				{
					// if no AppendExisting or no existing log file, create new one
					xmlHeaderReplaced =
						XmlHeader
						.Replace( "@XSLFILE@", ReportStylesheetUrl )
						.Replace( "@LOGTITLE@", HttpUtil.HtmlAttributeEncode( Title ?? "" ) );
					xmlHeaderReplaced = xmlHeaderReplaced.Replace("@RXVERSION@", RanorexEnvironment.FormatVersionName("", 4));
					xmlHeaderReplaced = xmlHeaderReplaced.Replace("@OSVERSION@", HostMachineInformation.GetOSVersionString());
					xmlHeaderReplaced = xmlHeaderReplaced.Replace("@RUNTIMEVERSION@", Environment.Version.ToString());
					xmlHeaderReplaced = xmlHeaderReplaced.Replace("@PROCARCH@", HostMachineInformation.GetProcessArchitecture());
                }

				WriteToWorkingFile( xmlHeaderReplaced, FileMode.Create );

				// write RanorexReport.xsl style sheet to file system				
				File.WriteAllBytes( System.IO.Path.Combine( System.IO.Path.GetDirectoryName( System.IO.Path.GetFullPath( workingFileName ) ), xslFileName ), RanorexReportXsl );
			}
		}
		
        /// <summary>
        /// Called when the logger is about to be stopped.
        /// </summary>
		public void End()
		{
			lock( lockObject )
			{
				if(workingFileName == null)
					return;

				// write RanorexReport.xsl style sheet to file system				
				File.WriteAllBytes( System.IO.Path.Combine( System.IO.Path.GetDirectoryName( System.IO.Path.GetFullPath( logFileName ) ), xslFileName ), RanorexReportXsl );

				if(File.Exists( logFileName ))
					File.Delete( logFileName );

				File.Move( workingFileName, logFileName );
				workingFileName = null;
			}
		}
		
        /// <summary>
        /// Called to log a text message.
        /// </summary>
        /// <param name="level">The message report level.</param>
        /// <param name="category">The message report category.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="escape">True, if the message text should be escaped.</param>
        /// <param name="metaInfos"><see cref="IReportMetadata">Meta information</see> attached to a report action.</param>
		public void LogText( ReportLevel level, string category, string message, bool escape, IDictionary<string, string> metaInfos )
		{
			if( escape )
				message = EscapeMessage( message );

			var style = "";
			if( !Report.CustomCategoryStyles.TryGetValue( category, out style ) )
				style = level.CustomStyle;

			const string template = "<message time=\"{0}\" level=\"{1}\" category=\"{2}\" style=\"{4}\"{5}>\r\n{3}</message>\r\n";
			var msg = string.Format( template,
				StringTools2.GetFormattedTimeStamp(DateTime.Now),
				level.ToString().ToUpperInvariant(),
				category,
				message,
				style,
				FormatMetaInfos( metaInfos ) );
			WriteToWorkingFile( msg );
		}
		
        /// <summary>
        /// Called to log data.
        /// </summary>
        /// <param name="level">The message report level.</param>
        /// <param name="category">The message report category.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="data">The data to log.</param>
        /// <param name="metaInfos"><see cref="IReportMetadata">Meta information</see> attached to a report action.</param>
		public void LogData( ReportLevel level, string category, string message, object data, IDictionary<string, string> metaInfos )
		{
			var screenshots = data as IEnumerable<System.Drawing.Bitmap>;
			if( data is Bitmap )
				screenshots = new[] { (Bitmap)data };
			
			if( screenshots != null )
			{
				message = EscapeMessage( message );
				var msgbuilder = new StringBuilder( message );
				foreach( var screenshot in screenshots )
				{
					string imgFileName, imgThumbFileName;
					SaveScreenshot( screenshot, 300, logFileName, FullImgSuffix, ThumbImgSuffix, true, ref filesCount, !AppendExisting, out imgFileName, out imgThumbFileName );

					msgbuilder.AppendFormat( "<a href=\"{1}\"><img src=\"{0}\" alt=\"Screenshot\"/></a>\r\n", imgThumbFileName, imgFileName );
				}
				LogText( level, category, msgbuilder.ToString(), false, metaInfos );
			}
			else if( data is ElementSnapshot )
			{
				var snapshot = (ElementSnapshot)data;
				var imgFullFileName = SaveSnapshot( snapshot, logFileName, SnapshotSuffix, true, ref filesCount, !AppendExisting );
				
				message = EscapeMessage( message );
				var msgstr = string.Format( SnapshotAnchor, imgFullFileName, message ) + "\r\n";
				LogText( level, category, msgstr, false, metaInfos );
			}
			else if( data is Uri )
			{
				var uri = (Uri)data;
				var logfilename = uri.OriginalString;
				
				message = EscapeMessage( message );
				var msgstr = string.Format( LinkAnchor, logfilename, System.IO.Path.GetFileName( logfilename ), message ) + "\r\n";
				LogText( level, category, msgstr, false, metaInfos );
			}
			else
			{
				LogText( level, category, string.Format( "{0}\r\nData logged: {1}", message, data != null ? data.GetType().ToString() : Report.NullString ), true, metaInfos );
			}
		}

        /// <summary>
        /// Save a Report Screenshot
        /// </summary>
        internal static bool SaveScreenshot(Bitmap img, int thumbWidth, Ranorex.Core.Reporting.ReportEnvironment reportEnv, string fullImgSuffix, string thumbImgSuffix, bool appendImageCount, ref int imgCnt, bool overwriteExisting, out string imgFileName, out string imgThumbFileName)
        {
            imgFileName = null;
            imgThumbFileName = null;
            if (reportEnv == null)
            {
                return false;
            }
            reportEnv.CreateScreenshotFolder();

            Image thumb = img.GetThumbnailImage(thumbWidth, (thumbWidth * img.Height) / img.Width, null, IntPtr.Zero);
            var folder = reportEnv.ReportScreenshotFolderPath;
            var fileNoExt = reportEnv.ReportName;
            string fileNoExtCounted;
            do
            {
                fileNoExtCounted = fileNoExt;
                if (appendImageCount) { fileNoExtCounted = fileNoExtCounted + "_" + imgCnt.ToString(); imgCnt++; }

                imgFileName = System.IO.Path.Combine(folder, ShortenScreenshotFilename(fileNoExtCounted) + fullImgSuffix);
                imgThumbFileName = System.IO.Path.Combine(folder, ShortenScreenshotFilename(fileNoExtCounted) + thumbImgSuffix);
            } while (appendImageCount && !overwriteExisting && (File.Exists(imgFileName) || File.Exists(imgThumbFileName)));

            if (overwriteExisting || !File.Exists(imgFileName))
                img.Save(imgFileName, System.IO.Path.GetExtension(imgFileName) == ".png" ? ImageFormat.Png : ImageFormat.Jpeg);
            if (overwriteExisting || !File.Exists(imgThumbFileName))
                thumb.Save(imgThumbFileName, ImageFormat.Jpeg);

            imgFileName = System.IO.Path.Combine(reportEnv.ReportScreenshotRelativPath, ShortenScreenshotFilename(fileNoExtCounted) + fullImgSuffix);
            imgThumbFileName = System.IO.Path.Combine(reportEnv.ReportScreenshotRelativPath, ShortenScreenshotFilename(fileNoExtCounted) + thumbImgSuffix);
            return true;
        }

        internal static string SaveSnapshot(ElementSnapshot snapshot, Ranorex.Core.Reporting.ReportEnvironment reportEnv, string snapshotSuffix, bool appendFileCount, ref int filesCount, bool overwriteExisting)
        {
            if (reportEnv == null)
                return null;
            reportEnv.CreateSnapshotFolder();

            var folder = reportEnv.ReportSnapshotFolderPath;
            var fileNoExt = reportEnv.ReportName;
            string fileNoExtCounted;
            string fileName;
            do
            {
                fileNoExtCounted = fileNoExt;
                if (appendFileCount) { fileNoExtCounted = fileNoExtCounted + "_" + filesCount.ToString(); filesCount++; }
                fileName = System.IO.Path.Combine(folder, fileNoExtCounted + snapshotSuffix);
            } while (appendFileCount && !overwriteExisting && File.Exists(fileName));

            if (overwriteExisting || !File.Exists(fileName))
            {
                // serialize snapshot to file
                StringTools.WriteUtf8StringToFileOrStream(fileName, null,
                    s =>
                    {
                        snapshot.SerializeXmlDoc().Write(s, XmlFormattingMode.Multiline);
                    },
                    false, true
                );
            }

            return System.IO.Path.Combine(reportEnv.ReportSnapshotRelativPath, fileNoExtCounted + snapshotSuffix);
        }

        private static void SaveScreenshot(Bitmap img, int thumbWidth, string logFileName, string fullImgSuffix, string thumbImgSuffix, bool appendImageCount, ref int imgCnt, bool overwriteExisting, out string imgFileName, out string imgThumbFileName)
        {
            var reportEnv = Reporting.ReportEnvironment.CreateFromViewFilename(logFileName, null);
            SaveScreenshot(img, thumbWidth, reportEnv, fullImgSuffix, thumbImgSuffix, appendImageCount, ref imgCnt, overwriteExisting, out imgFileName, out imgThumbFileName);
        }

        private static string SaveSnapshot(ElementSnapshot snapshot, string logFileName, string snapshotSuffix, bool appendFileCount, ref int filesCount, bool overwriteExisting)
        {
            var reportEnv = Reporting.ReportEnvironment.CreateFromViewFilename(logFileName, null);
            return SaveSnapshot(snapshot, reportEnv, snapshotSuffix, appendFileCount, ref filesCount, overwriteExisting);
        }

        private static string FormatMetaInfos( IDictionary<string, string> metaInfos )
        {
            var result = new StringBuilder();
            if( metaInfos != null )
            {
                foreach( var kvp in metaInfos )
                {
                    result.Append(" " + kvp.Key + "=\"" + HttpUtil.HtmlAttributeEncode(kvp.Value ?? "") + "\"");
                }
            }
            return result.ToString();
        }

        private static string ShortenScreenshotFilename(string fileNoExt)
        {
            // shorten screenshot filename to 8 chars + hashstring
            fileNoExt = fileNoExt.Substring(0, Math.Min(fileNoExt.Length, 8))
                + "_" + Ranorex.Core.Reporting.ReportNameHashing.GetStableStringHash(fileNoExt).ToString("x");
            return fileNoExt;
        }
		
		private static string EscapeMessage( string message )
		{
			if( string.IsNullOrEmpty( message ) ) return string.Empty;

			var result = new StringBuilder();
			foreach( var line in message.Split( new[]{ "\r\n" }, StringSplitOptions.RemoveEmptyEntries ) )
			{
				result.Append( "<![CDATA[" );
				result.Append( line.Replace( "]]>", "]]]]><![CDATA[>" ) );
				result.Append( "]]><br/>\r\n" );
			}

			return result.ToString();
		}

		private void WriteToWorkingFile( string text )
        {
			WriteToWorkingFile( text, FileMode.OpenOrCreate );
		}

		private void WriteToWorkingFile( string text, FileMode fileMode )
		{
			var stream = new FileStream( workingFileName, fileMode, FileAccess.Write );

			try
			{
				if( stream.CanSeek )
					stream.Seek( streamPosition, SeekOrigin.Begin );
			}
			catch
			{
				stream.Dispose();
				throw;
			}

			using( var writer = new StreamWriter( stream, StringTools.SafeUtf8Encoding ) )
			{
				writer.Write( text );
				writer.Flush();

				if( stream.CanSeek )
				{
					streamPosition = stream.Position;
					writer.Write( XmlFooter );
					writer.Flush();
				}
			}
        }
    }
}
