using System;
using Ranorex.Core;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin
{
	internal sealed class WpfRow : WpfRole
	{
		static private readonly WpfRow instance = new WpfRow();
		//====================
		/// <summary>
		/// Gets the role instance
		/// </summary>
		public static WpfRow Instance => instance;
		
		/// <summary>
		/// Gets the <see cref="Role"/> of this element
		/// </summary>
		public override Core.Role Role => Core.Role.Row;
		
		/// <summary>
		/// Executes a role specific method
		/// </summary>
		/// <param name="element">The element on which the methods is to be executed</param>
		/// <param name="name">The method's name</param>
		/// <param name="args">The argument array for the method call, this can be null or empty, depending on the
		/// methods requirements</param>
		/// <returns></returns>
		public override object InvokeAction(WpfFlavorElement element, string name, object[] args)
		{
			return WpfRole.InvokeActionOnSelectable(element, name, args);
		}

		internal override string TranslateAttributeName(string roleAttributeName)
		{
			switch(roleAttributeName.ToUpperInvariant())
			{
				case "SELECTED":
					return "IsSelected";
				case "INDEX":
					return Wpf.DepoHelperCore.RxRowIndexPropertyName;
			}
			return roleAttributeName;
		}
	}
}
