/*
 * Holds the single shared flavor named Flex; the private constructor leaves Instance as the only
 * instance.
 */
using Ranorex.Core;
namespace Ranorex.Plugin
{
	public class FlexFlavor : Ranorex.Core.Flavor
	{
		private FlexFlavor() : base("Flex", "The Adobe Flash/Flex flavor.") {}
		private static readonly FlexFlavor instance = new FlexFlavor();
		public static FlexFlavor Instance {
			get { return instance; }
		}
	}
}
