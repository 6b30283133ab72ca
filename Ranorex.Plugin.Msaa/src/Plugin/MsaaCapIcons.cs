/*
 * Loads the embedded accessible icon from this assembly's resources on first access and caches it
 * in a static field for later calls.
 */
using System.Reflection;
using System.IO;
using System.Drawing;

namespace Ranorex.Plugin
{
	internal static class MsaaCapIcons
	{
		#region Member

		private static  Bitmap accessible;

		#endregion //Member

		#region Icons

		internal static Bitmap Accessible
		{
			get
			{
				if (accessible == null)
				{
					// GetManifestResourceStream returns null when no resource matches this exact
					// name, so the name must match the embedded file's resource path.
					using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ranorex.Plugin.Resources.Accessible.png"))
					{
						accessible = new Bitmap(stream);
					}
				}
				return accessible;
			}
		}
		#endregion //Icons
	}
}
