/*
 * Holds this add-in's settings in a Properties container that PropertyService keeps under
 * OptionsProperty. The static constructor creates an empty container if none is stored, and each
 * setting has its own default.
 */
using ICSharpCode.Core;

namespace Ranorex.Addins
{
	public class SCCOptions
	{
		public static readonly string OptionsProperty = "RxSccClient.Options";
		private static readonly ICSharpCode.Core.Properties properties;
		
		static SCCOptions()
		{
			properties = PropertyService.Get<ICSharpCode.Core.Properties>(OptionsProperty, new ICSharpCode.Core.Properties());
		}
		
		public static bool EnableFileModifiedCheck
		{
			get { return properties.Get("EnableFileModifiedCheck", true); }
			set { properties.Set("EnableFileModifiedCheck", value); }
		}
	}
}
