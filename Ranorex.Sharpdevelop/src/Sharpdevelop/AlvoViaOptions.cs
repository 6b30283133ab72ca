/*
 * Keeps the plugin's boolean user settings in one named property set from PropertyService, and
 * every property reads its key with a built-in default and writes straight back. The Roslyn
 * backend and OmniSharp editing options also drive the global FeatureFlags, and
 * RxRoslynBackendAvailable limits how they can be turned on. The static constructor runs before
 * first use. It copies the stored Roslyn choices into those flags so the rest of the program sees
 * them without reading this class.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using Ranorex.Libs;
using System;
using System.IO;

namespace Ranorex.Sharpdevelop
{
	public class AlvoViaOptions
	{

		/// <summary>
		/// Name of the property set that holds every option below; changing it stops the class
		/// finding values saved under the old name.
		/// </summary>
		public const string AlvoViaOptionsName = "RxShapDevelop.Options";

		public const bool DefaultIndentCodeValue = false;
		public const bool DefaultAutoCodeGenValue = true;
		public const bool DefaultRxLogAutoCopyValue = true;
		public const bool DefaultSingleViewValue = true;
		public const bool DefaultCoachEnabledValue = true;
		public const bool DefaultOpenViewValue = true;
		public const bool DefaultRxAutoSyncRecordingProjectReferencesValue = false;
		public const bool DefaultAutoAddAssembliesOnProjectLoad = true;

		/// <summary>
		/// These are the persisted key names, so renaming a constant loses stored values; note that
		/// RxReportAutoLinkCreate reads and writes the RxLogAutoCopy key.
		/// </summary>
		public const string RxAutoCodeGenSyncProperty = "RxAutoCodeGenSync";
		public const string RxReportAutoCopyProperty = "RxLogAutoCopy";
		public const string RxReportSingleViewProperty = "RxLogSingleView";
		public const string RxCoachEnabledProperty = "RxCoachEnabled";
		public const string RxReportOpenReportProperty = "RxLogOpenReport";
		public const string RxIndentCodeProperty = "RxIndentCode";
		public const string RxAutoSyncRecordingProjectReferencesProperty = "RxAutoSyncRecordingProjectReferences";
		public const string RxAutoAddAssembliesOnProjectLoadProperty = "RxAutoAddAssembliesOnProjectLoad";
		public const string RxRoslynBackendProperty = "RxRoslynBackend";
		public const string RxOmniSharpEditingProperty = "RxOmniSharpEditing";

		/// <summary>
		/// Each flag is forced to false when the backend is unavailable; when nothing is stored,
		/// the flag's current value serves as the default.
		/// </summary>
		static AlvoViaOptions()
		{
			Libs.FeatureFlags.OmniSharpBackend = RxRoslynBackendAvailable && Properties.Get(RxRoslynBackendProperty, Libs.FeatureFlags.OmniSharpBackend);
			Libs.FeatureFlags.OmniSharpEditing = RxRoslynBackendAvailable && Properties.Get(RxOmniSharpEditingProperty, Libs.FeatureFlags.OmniSharpEditing);
		}

		public static ICSharpCode.Core.Properties Properties
		{
			get
			{
				// Looked up again on every access with an empty set as fallback, so each getter
				// and setter below goes through this call.
				return PropertyService.Get(AlvoViaOptionsName, new ICSharpCode.Core.Properties());
			}
		}

		public static bool RxIndentCode
		{
			get { return Properties.Get(RxIndentCodeProperty, DefaultIndentCodeValue); }
			set { Properties.Set(RxIndentCodeProperty, value); }
		}

		public static bool RxAutoCodeGenSync
		{
			get { return Properties.Get(RxAutoCodeGenSyncProperty, DefaultAutoCodeGenValue); }
			set { Properties.Set(RxAutoCodeGenSyncProperty, value); }
		}

		public static bool RxReportAutoLinkCreate
		{
			get { return Properties.Get(RxReportAutoCopyProperty, DefaultRxLogAutoCopyValue); }
			set { Properties.Set(RxReportAutoCopyProperty, value); }
		}

		public static bool RxReportSingleView
		{
			get { return Properties.Get(RxReportSingleViewProperty, DefaultSingleViewValue); }
			set { Properties.Set(RxReportSingleViewProperty, value); }
		}

		public static bool RxCoachEnabled
		{
			get { return Properties.Get(RxCoachEnabledProperty, DefaultCoachEnabledValue); }
			set { Properties.Set(RxCoachEnabledProperty, value); }
		}

		public static bool RxReportOpenReport
		{
			get { return Properties.Get(RxReportOpenReportProperty, DefaultOpenViewValue); }
			set { Properties.Set(RxReportOpenReportProperty, value); }
		}

		public static bool RxAutoSyncRecordingProjectReferences
		{
			get { return Properties.Get(RxAutoSyncRecordingProjectReferencesProperty, DefaultRxAutoSyncRecordingProjectReferencesValue); }
			set { Properties.Set(RxAutoSyncRecordingProjectReferencesProperty, value); }
		}

		public static bool RxAutoAddAssembliesOnProjectLoad
		{
			get { return Properties.Get(RxAutoAddAssembliesOnProjectLoadProperty, DefaultAutoAddAssembliesOnProjectLoad); }
			set { Properties.Set(RxAutoAddAssembliesOnProjectLoadProperty, value); }
		}

		public static bool RxRoslynBackend
		{
			get
			{
				// Gated by availability, so a stored true still reads as false on a machine
				// without the backend.
				return RxRoslynBackendAvailable && Properties.Get(RxRoslynBackendProperty, Libs.FeatureFlags.OmniSharpBackend);
			}
			set
			{
				// The flag is set first, so the stored value (value && flag) equals value &&
				// availability; e.g. setting true on a 32-bit OS stores false.
				Libs.FeatureFlags.OmniSharpBackend = value && RxRoslynBackendAvailable;
				Properties.Set(RxRoslynBackendProperty, value && Libs.FeatureFlags.OmniSharpBackend);
			}
		}

		public static bool RxOmniSharpEditing
		{
			get
			{
				// A stored value is returned as is; availability only shapes the default used when
				// nothing is stored.
				return Properties.Get(RxOmniSharpEditingProperty, FeatureFlags.OmniSharpEditing && RxRoslynBackendAvailable);
			}
			set
			{
				// The feature flag takes value as given, while the stored value is true only when
				// the backend is available.
				FeatureFlags.OmniSharpEditing = value;
				Properties.Set(RxOmniSharpEditingProperty, value && RxRoslynBackendAvailable);
			}
		}

		public static bool RxRoslynBackendAvailable
		{
			get
			{
				// True only on a 64-bit OS with omnisharp\net472\OmniSharp.exe under the Ranorex
				// bin path and .NET 4.7.2 detected; the checks run on every read, twice in the
				// static constructor.
				return Environment.Is64BitOperatingSystem &&
					File.Exists(Path.Combine(RanorexEnvironment.GetRanorexBinPath(), "omnisharp", "net472", "OmniSharp.exe")) &&
					DotnetDetection.IsDotnet472Installed();
			}
		}
	}
}
