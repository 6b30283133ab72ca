using Ranorex.Core;

namespace Ranorex.Plugin.Mobile.JalvaLor
{
	/// <summary>
	/// Represents the "generic mobile only" flavor
	/// </summary>
	public class MobileFlavor : Flavor
	{
		/// <summary>
		/// The name of the <see cref="MobileFlavor"/>
		/// </summary>
		public const string FlavorName = "Mobile";

        #region Static fields

    	/// <summary>
    	/// Singleton instance of the <see cref="MobileFlavor" />.
    	/// </summary>
    	private static readonly MobileFlavor instance = new MobileFlavor();
        #endregion

		private MobileFlavor()
			: base(FlavorName, MobileResources.DescMobileFlavor)
		{
		}

        #region Public factory properties

    	/// <summary>
    	/// Gets the singleton instance of this flavor.
    	/// </summary>
    	public static MobileFlavor Instance
    	{
    		get { return instance; }
    	}
        #endregion

		/// \copydoc Ranorex.Core.Flavor.UidAttributeName.get
		public override string UidAttributeName
		{
			get { return "id"; }
		}

		/// \copydoc Ranorex.Core.Flavor.UseDesktopImageCapture.get
		public override bool UseDesktopImageCapture
		{
			get { return false; } // use devices image capture
		}
	}
}
