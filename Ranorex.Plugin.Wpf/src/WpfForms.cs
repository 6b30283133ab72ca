/*
 * Adapts WPF windows to the Form role through two singletons, WpfSlimForm and WpfForm. Both derive
 * Active from the IsVisible and IsFocused properties and report no AppIcon. WpfForm also handles
 * State, converting between WPF WindowState and Windows Forms FormWindowState in both directions.
 * It implements Resize and Move by writing Width, Height, Left and Top. Any name not handled here
 * falls through to WpfRole.
 */
using System;
using System.Windows;
using System.Windows.Forms;

using Ranorex.Core;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin
{
	internal sealed class WpfSlimForm : WpfRole
	{
		static private readonly WpfSlimForm instance = new WpfSlimForm();
		//====================
		/// <summary>
		/// Gets the role instance
		/// </summary>
		public static WpfSlimForm Instance => instance;
		
		/// <summary>
		/// Gets the <see cref="Role"/> of this element
		/// </summary>
		public override Core.Role Role => Core.Role.Form;
		
		/// <summary>
		/// Gets the <see cref="EnsureVisibleBehaviorType"/> of this element
		/// </summary>
		public override EnsureVisibleBehaviorType EnsureVisibleBehaviorType
			=> EnsureVisibleBehaviorType.TargetOnly;

		public override object GetAttributeValue(WpfFlavorElement element, string name)
		{
			switch(name.ToUpperInvariant())
			{
				case "APPICON":
					return null;
				case "ACTIVE":
					// Both values must be true, and a missing or non-bool value counts as false.
					// The nested lookups use names that match no case here, so they go to the base
					// without recursing again.
					return
						(GetAttributeValue(element, "IsVisible") as bool?).GetValueOrDefault() &&
						(GetAttributeValue(element, "IsFocused") as bool?).GetValueOrDefault();
				default:
					return base.GetAttributeValue(element, name);
			}
		}
		
		public override object InvokeAction(WpfFlavorElement element, string name, object[] args)
		{
			switch(name.ToUpperInvariant())
			{
				case "CLOSE":
					return null;
				// This only ensures visibility, then breaks out of the switch so the base
				// InvokeAction still runs for Activate.
				case "ACTIVATE":
					element.EnsureVisible();
					break;
			}
			return base.InvokeAction(element, name, args);
		}
	}
	
	internal sealed class WpfForm : WpfRole
	{
		static private readonly WpfForm instance = new WpfForm();
		//====================
		/// <summary>
		/// Gets the role instance
		/// </summary>
		public static WpfForm Instance => instance;
		
		/// <summary>
		/// Gets the <see cref="Role"/> of this element
		/// </summary>
		public override Core.Role Role => Core.Role.Form;
		
		/// <summary>
		/// Gets the <see cref="EnsureVisibleBehaviorType"/> of this element
		/// </summary>
		public override EnsureVisibleBehaviorType EnsureVisibleBehaviorType
			=> EnsureVisibleBehaviorType.TargetOnly;
		
		public override object GetAttributeValue(WpfFlavorElement element, string name)
		{
			switch(name.ToUpperInvariant())
			{
				case "STATE":
					WindowState? state = GetAttributeValue(element, "WindowState") as WindowState?;
					// A missing or non-WindowState value yields null rather than an error.
					if(!state.HasValue)
					{
						return null;
					}
					FormWindowState? formState = Convert.From(state);
					// A WindowState the converter cannot map is an error rather than a null
					// result.
					if(!formState.HasValue)
					{
						throw new RanorexException("cannot convert enum value: " + state.ToString());
					}
					return formState.Value;
				case "APPICON":
					return null;
				case "ACTIVE":
					return
						(GetAttributeValue(element, "IsVisible") as bool?).GetValueOrDefault() &&
						(GetAttributeValue(element, "IsFocused") as bool?).GetValueOrDefault();
			}
			return base.GetAttributeValue(element, name);
		}
		
		public override void SetAttributeValue(WpfFlavorElement element, string name, object value)
		{
			if(name.ToUpperInvariant() == "STATE")
			{
				// The value must be a boxed FormWindowState. Anything else, including null,
				// converts to no value and throws below.
				WindowState? remoteValue = Convert.From(value as FormWindowState?);
				if(!remoteValue.HasValue)
				{
					throw new RanorexException("cannot convert enum value: " + (value != null ? value.ToString() : null));
				}
				base.SetAttributeValue(element, "WindowState", remoteValue.Value);
			}
			else
			{
				base.SetAttributeValue(element, name, value);
			}
		}
		public override object InvokeAction(WpfFlavorElement element, string name, object[] args)
		{
			switch(name.ToUpperInvariant())
			{
				case "RESIZE":
					// Exactly two boxed int arguments are expected. For example, Resize(800, 600)
					// sets Width to 800.0 and Height to 600.0, while other numeric types such as
					// long fail the int? cast and throw.
					if(args.Length == 2)
					{
						int? newWidth = args[0] as int?;
						int? newHeight = args[1] as int?;
						if(!newWidth.HasValue || !newHeight.HasValue)
						{
							throw new RanorexException("invalid argument types");
						}
						SetAttributeValue(element, "Width", (double)newWidth.Value);
						SetAttributeValue(element, "Height", (double)newHeight.Value);
					}
					else
					{
						throw new RanorexException("invalid argument count");
					}
					break;
				case "MOVE":
					if(args.Length == 2)
					{
						int? newLeft = args[0] as int?;
						int? newTop = args[1] as int?;
						if(!newLeft.HasValue || !newTop.HasValue)
						{
							throw new RanorexException("invalid argument types");
						}
						// Like Width and Height, these writes go through this class's
						// SetAttributeValue, which passes any name other than State unchanged to
						// the base.
						SetAttributeValue(element, "Left", (double)newLeft.Value);
						SetAttributeValue(element, "Top", (double)newTop.Value);
					}
					else
					{
						throw new RanorexException("invalid argument count");
					}
					break;
				// Close is consumed here and returns null without calling the base.
				case "CLOSE":
					break;
				case "ACTIVATE":
					// Unlike WpfSlimForm, this also focuses the element and returns null instead
					// of calling the base.
					element.EnsureVisible();
					element.Focus();
					break;
				default:
					return base.InvokeAction(element, name, args);
			}
			return null;
		}
	}
}
