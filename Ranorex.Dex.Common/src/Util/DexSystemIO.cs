/*
 * Adds installed-version lookup and a file lock probe to the shared SystemIO base.
 */
using System.IO;

namespace Ranorex.Dex.Common.Util
{
	using System.Collections.Generic;
	using Ranorex.Common.Types;
	using Ranorex.Common.Util;

	internal sealed class DexSystemIO : SystemIO, IDexSystemIO
	{
		public IEnumerable<System.Version> InstalledRanorexVersions()
		{
			return RanorexVersions.GetInstalledRanorexVersions();
		}

		public bool IsFileLocked(AbsoluteFilePath file)
		{
			FileStream stream = null;

			try
			{
				// FileShare.None fails while any other handle is open. A missing file's
				// FileNotFoundException is also an IOException, so a missing file reports as
				// locked.
				stream = File.Open(file.Value, FileMode.Open, FileAccess.Read, FileShare.None);
			}
			catch (IOException)
			{
				return true;
			}
			finally
			{
				stream?.Close();
			}

			return false;
		}
	}
}
