namespace Ranorex.Core
{
	using System.ComponentModel;
	using Ranorex.Common.Types;
	using Infralution.Licensing;
	using NLog;

	/// <summary>
	/// This class provides basic configuration options for the licensing
	/// framework. In specific this is the version that is displayed for
	/// your validation scheme and the pattern used to identify license
	/// files
	/// </summary>
	class LicensingConfiguration : LicensingSystem.ILicensingSystemConfiguration
	{
		public class LicensingNLogLogger : Infralution.Licensing.ILogger
		{
			static readonly Logger Logger = LogManager.GetCurrentClassLogger();
			
			public void Debug(string msg)
			{
				Logger.Debug(msg);
			}

			public void Debug(string format, params object[] args)
			{
				Logger.Debug(format, args);
			}

			public void Error(System.Func<string> msgGenerator)
			{
				Logger.Error(msgGenerator());
			}

			public void Error(string format, params object[] args)
			{
				Logger.Error(format, args);
			}

			public void ErrorException(string msg, System.Exception exc)
			{
				Logger.Error(exc, msg);
			}

			public void Fatal(System.Func<string> msgGenerator)
			{
				Logger.Fatal(msgGenerator());
			}

			public void Info(System.Func<string> msgGenerator)
			{
				Logger.Info(msgGenerator());
			}

			public void Trace(string msg)
			{
				Logger.Trace(msg);
			}

			public void Warn(System.Func<string> msgGenerator)
			{
				Logger.Warn(msgGenerator());
			}
		}
		
		public Infralution.Licensing.ILogger Logger { get; } = new LicensingNLogLogger();

		/// <summary>
		/// Indicates whether the call stack should also be verified when calling
		/// methods of the licenses.
		/// </summary>
		public bool CheckStackFrame
		{
			get
			{
				// Enable stack frame verification by default
				return true;
			}
		}

		readonly Ranorex.Libs.IO.IRanorexPathService pathService = Ranorex.Libs.IO.RanorexPathService.CreateDefault();

		public int ClientEpoch
		{
			get
			{
				// License validator version, do not change
				return 315;
			}
		}

		/// <summary>
		/// The official name of the validation schema directs which
		/// license to use and in which versions of the product this
		/// license is accepted.
		/// </summary>
		public string FormatVersionName(string prefix, int a)
		{
			return "RxLic1";
		}

		public string GetCreateFilePath_License()
		{
			return pathService.GetCreateFilePath(Ranorex.Libs.IO.RanorexFile.RanorexLicenseFile);
		}

		public string RanorexVersionInfoTagName
		{
			get
			{
				return "";
			}
		}

		/// <summary>
		/// The help url for any licensing thing
		/// </summary>
		public string LicensingHelpUrl
		{
			get { return Utils.Help.HelpKeywords.RanorexLicensing.AbsoluteUrl; }
		}

		public string GetCreateFilePath_ManagerFile()
		{
			return pathService.GetCreateFilePath(Ranorex.Libs.IO.RanorexFile.RanorexLicenseManagerFile);
		}

		public string GetExistingOrCreateFilePath_License()
		{
			return pathService.GetExistingOrCreateFilePath(Ranorex.Libs.IO.RanorexFile.RanorexLicenseFile);
		}

		public Opt<string> TryGetExistingFilePath_ManagerFile()
		{
			return pathService.TryGetExistingFilePath(Ranorex.Libs.IO.RanorexFile.RanorexLicenseManagerFile);
		}

		public bool IsFileSignatureCheckRequired(System.ComponentModel.License license)
		{
			return License.LicenseHelper.IsEvaluationLicense((AuthenticatedLicense)license);
		}
	}
}
