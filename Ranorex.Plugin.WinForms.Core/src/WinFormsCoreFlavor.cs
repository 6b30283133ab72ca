using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
	/// Represents the .NET Core Windows Forms flavor.
	/// </summary>
	public class WinFormsCoreFlavor : Flavor
	{
        internal static readonly string FlavorName;

        /// <summary>
        /// Instance is set before FlavorName because FlavorName is read from Instance.Name.
        /// </summary>
        static WinFormsCoreFlavor()
        {
            Instance = new WinFormsCoreFlavor();
            FlavorName = Instance.Name;
        }

        /// <summary>
		/// Creates an instance of the <see cref="WinFormsCoreFlavor"/> class.
		/// </summary>
		WinFormsCoreFlavor()
            : base(WinFormsCoreConstants.FlavorDisplayName, WinFormsCoreConstants.FlavorDescription, "win32")
        {
        }

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        public static WinFormsCoreFlavor Instance { get; }
    }
}
