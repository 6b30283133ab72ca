using System.Windows.Forms;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Flavor class for Msaa
	/// </summary>
	public class MsaaFlavor : Flavor
	{
		/// <summary>
		/// Display name of the flavor.
		/// </summary>
		internal static readonly string displayName;
		/// <summary>
		/// Name of the flavor.
		/// </summary>
		internal static readonly string name;
		/// <summary>
		/// The instance is created in the static constructor before name and displayName are read,
		/// so both take their values from the base constructor arguments.
		/// </summary>
		private static readonly MsaaFlavor instance;

		static MsaaFlavor()
		{
			// This has to run before the two assignments below, because both read from the
			// instance.
			instance = new MsaaFlavor();
			displayName = instance.DisplayName;
			name = instance.Name;
		}

		private MsaaFlavor()
			: base("MSAA", "The Microsoft Active Accessibility flavor.")
		{
		}

		/// <summary>
		/// The singleton instance of MsaaFlavor.
		/// </summary>
		public static MsaaFlavor Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Configuration for the filter
		/// </summary>
		public bool FilterEnabled
		{
			get
			{
				// Every get and set on these properties goes straight to the current
				// configuration, so changes take effect right away and nothing is cached here.
				return Configuration.Current.Get<bool>("plugins.msaa.FilterEnabled");
			}
			set
			{
				Configuration.Current["plugins.msaa.FilterEnabled"] = value;
			}
		}

		/// <summary>
		/// Configuration to enable the Winforms filter
		/// </summary>
		public bool WinFormsFilterEnabled
		{
			get
			{
				return Configuration.Current.Get<bool>("plugins.msaa.WinFormsFilterEnabled");
			}
			set
			{
				Configuration.Current["plugins.msaa.WinFormsFilterEnabled"] = value;
			}
		}

		/// <summary>
		/// Configuration for the compitablity level
		/// </summary>
		public CompatibilityLevel FilterCompatibiltyLevel
		{
			get
			{
				// The value is stored as the CompatibilityLevel enum, so reordering the enum
				// members changes how stored settings are read.
				return Configuration.Current.Get<CompatibilityLevel>("plugins.msaa.FilterCompatibilityLevel");
			}
			set
			{
				Configuration.Current["plugins.msaa.FilterCompatibilityLevel"] = value;
			}
		}

		/// <summary>
		/// Enable or disable expensive attributes
		/// </summary>
		public bool ExpensiveAttributesEnabled
		{
			get
			{
				return Configuration.Current.Get<bool>("plugins.msaa.ExpensiveAttributesEnabled");
			}
			set
			{
				Configuration.Current["plugins.msaa.ExpensiveAttributesEnabled"] = value;
			}
		}

		/// <summary>
		/// Enable or disable the FromPointRefine function
		/// </summary>
		public bool FromPointRefineEnabled
		{
			get
			{
				return Configuration.Current.Get<bool>("plugins.msaa.FromPointRefineEnabled");
			}
			set
			{
				Configuration.Current["plugins.msaa.FromPointRefineEnabled"] = value;
			}
		}

		/// <summary>
		/// The different compitablity levels for the filter
		/// </summary>
		public enum CompatibilityLevel
		{
			/// <summary>
			/// Uses the current compitablity level
			/// </summary>
			Current,
			/// <summary>
			/// Uses the compitablity level to be compatible with RanorexStudio 2.x
			/// </summary>
			V2X,
			/// <summary>
			/// Uses the compitablity level to be compatible with RanorexStudio 3.x
			/// </summary>
			V3X
		}
	}
}
