using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin
{
	/// <summary>
	/// The SAP GUI flavor.
	/// </summary>
	public class SapFlavor : Flavor
	{
		static readonly SapFlavor instance = new SapFlavor();

		/// <summary>
		/// Gets the <see cref="SapFlavor"/> instance.
		/// </summary>
		public static SapFlavor Instance => instance;

		SapFlavor()
			: base("Sap", "The SAP GUI flavor.")
		{

		}

		/// <inheritdoc />
		public override bool UseDesktopImageCapture => false;
	}
}
