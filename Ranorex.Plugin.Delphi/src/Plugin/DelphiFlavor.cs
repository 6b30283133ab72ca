using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Implements interface for delphi flavor
	/// </summary>
	public class DelphiFlavor : Flavor
	{
        /// <summary>
        /// One shared instance for code inside the plugin; the public constructor still allows
        /// other instances.
        /// </summary>
        static readonly DelphiFlavor instance = new DelphiFlavor();
		internal static DelphiFlavor Instance { get { return instance; } }

        /// <summary>
        /// Constructor
        /// </summary>
		public DelphiFlavor() : base("delphi", "The delphi flavor.", "win32") { }
	}
}
