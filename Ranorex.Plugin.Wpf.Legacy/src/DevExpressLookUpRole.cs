/*
 * Looks up the runtime type's full name in a fixed table and returns the mapped role, or Unknown
 * when the name is absent.
 */
namespace Ranorex.Plugin.Wpf
{
	using System.Collections.Generic;
	using System.Windows;

	/// <summary>
	/// Extends the controls as defined in RoleDefinitions.xml
	/// </summary>
	internal sealed class DevExpressLookUpRole : IRoleTypeRule {
		/// <summary>
		/// Keys are exact full names compared case-sensitively; subclasses of these types have
		/// other full names and do not match.
		/// </summary>
		private static readonly Dictionary<string, RanorexRole> RoleMap = new Dictionary<string, RanorexRole>{
			{"DevExpress.Xpf.Bars.BarQuickCustomizationButton", RanorexRole.Container},
			{"DevExpress.Xpf.Bars.BarItemLinkInfo", RanorexRole.Button}
		};

		public RanorexRole GetRole(DependencyObject dependencyObject) {
			RanorexRole role;

			if(RoleMap.TryGetValue(dependencyObject.GetType().FullName, out role)) {
				return role;
			}

			return RanorexRole.Unknown;
		}

		public static readonly IRoleTypeRule Instance = new DevExpressLookUpRole();
	}
}
