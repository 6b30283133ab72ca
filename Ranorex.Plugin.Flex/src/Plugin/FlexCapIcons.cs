/*
 * Loads the AIR and Flex logo bitmaps from embedded PNG resources on first access. Each is cached
 * in a static field and returned on later calls.
 */
using System.Drawing;
using System.IO;
using System.Reflection;
namespace Ranorex.Plugin
{
	/// <summary>
	/// Image repository for Flex
	/// </summary>
	internal static class FlexCapIcons
	{
		private static Bitmap airLogo;
		private static Bitmap flexLogo;

		internal static Bitmap air_logo{
			get{
				if(airLogo == null){
					using(Stream memberstream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ranorex.Plugin.Resources.air_logo.png")){
						airLogo = new Bitmap(memberstream);
					}
				}
				return airLogo;
			}
		}

		internal static Bitmap flex_logo{
			get{
				if(flexLogo == null){
					using(Stream memberstream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ranorex.Plugin.Resources.flex_logo.png")){
						flexLogo = new Bitmap(memberstream);
					}
				}
				return flexLogo;
			}
		}
	}
}
