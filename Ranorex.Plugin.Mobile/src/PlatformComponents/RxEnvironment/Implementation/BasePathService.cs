/*
 * Builds the local directories that the mobile environment uses, from the Ranorex assembly
 * directory and from per-user system folders. The execute, temp and documents paths take their
 * base folders from protected virtual methods, so a subclass can redirect them without changing
 * how the sub-folders are appended.
 */
using System;
using System.IO;
using Ranorex.Core.Remoting;
using Ranorex.Libs;

namespace Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment.Implementation
{
	internal class BasePathService: IBasePathService
	{
		#region IBasePathService
		
		public string GetRanorexBinPath ()
		{
			return RanorexEnvironment.GetRanorexAssemblyDir ();
		}

		public string GetInstallPath ()
		{
			return Path.Combine(RanorexEnvironment.GetRanorexAssemblyDir(), "RxEnv");
		}

		public string GetExecutePath ()
		{
			// The result is the LocalApplicationData folder, then a RanorexStudio folder name
			// formatted with the major and minor version only, then RxEnv.
			return Path.Combine(Path.Combine(GetExecutePathBaseDirectory(), RanorexEnvironment.FormatVersionName("RanorexStudio", RanorexEnvironment.VersionFormat.MajorMinor)), "RxEnv");
		}

		public string GetTempPath ()
		{
			return Path.Combine(GetTempPathBaseDirectory(), "Ranorex");
		}

		public string GetRanorexDocumentsPath ()
		{
			return Path.Combine(GetDocumentsPathBaseDirectory(), "Ranorex");
		}
		
		#endregion

		#region Protected methods
		
		protected virtual string GetExecutePathBaseDirectory()
		{
			return Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData);
		}

		protected virtual string GetTempPathBaseDirectory()
		{
			return Path.GetTempPath();
		}

		protected virtual string GetDocumentsPathBaseDirectory()
		{
			return Environment.GetFolderPath (Environment.SpecialFolder.MyDocuments);
		}
		#endregion
	}
}
