/*
 * Adapts four WPF text-like elements to Ranorex roles. WpfText, WpfDocument and WpfLabel report
 * the Text role, and WpfToolTip reports ToolTip. WpfText and WpfLabel only rename attributes,
 * pointing Caption at Text or Content. WpfDocument reads and writes its Text attribute through the
 * remote GetXaml and SetXaml calls on the Document property. Document and label elements reject
 * Select with an exception naming the element's short type name.
 */
using System;
using Ranorex.Core;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin
{
	internal sealed class WpfText : WpfRole
	{
		static private readonly WpfText instance = new WpfText();
		//====================
		/// <summary>
		/// Gets the role instance
		/// </summary>
		public static WpfText Instance => instance;
		
		/// <summary>
		/// Gets the <see cref="Role"/> of this element
		/// </summary>
		public override Core.Role Role => Core.Role.Text;
		
		internal override string TranslateAttributeName(string roleAttributeName)
		{
			// Names are upper-cased before matching, so caption and CAPTION both map to Text.
			switch(roleAttributeName.ToUpperInvariant())
			{
				case "CAPTION":
                    return "Text";
				case "SELECTIONTEXT":
					return "SelectedText";
			}
			return roleAttributeName;
		}
    }

	/// <summary>
	/// This singleton shares the Text role with WpfText and WpfLabel, but it overrides attribute
	/// access instead of renaming attributes.
	/// </summary>
	internal sealed class WpfDocument : WpfRole
	{
		static private readonly WpfDocument instance = new WpfDocument();
		//====================
		/// <summary>
		/// Gets the role instance
		/// </summary>
		public static WpfDocument Instance => instance;
		
		/// <summary>
		/// Gets the <see cref="Role"/> of this element
		/// </summary>
		public override Core.Role Role => Core.Role.Text;

		public override object GetAttributeValue(WpfFlavorElement element, string name)
		{
			if(name.ToUpperInvariant() == "TEXT")
			{
				// Text comes from the remote GetXaml call on the Document property, not from a
				// plain property read, and the result is unwrapped as a string.
				return Wpf.WpfResult.UnwrapWpf<string>(element.WpfRemoteObject.Remote.GetXaml("Document"));
			}
			return base.GetAttributeValue(element, name);
		}

		public override void SetAttributeValue(WpfFlavorElement element, string name, object value)
		{
			if(name.ToUpperInvariant() == "TEXT")
			{
				// A value that is not a string is passed to SetXaml as null.
				Wpf.WpfResult.UnwrapWpf<Unit>(element.WpfRemoteObject.Remote.SetXaml("Document", value as string));
			}
			else
			{
				base.SetAttributeValue(element, name, value);
			}
		}

		public override object InvokeAction(WpfFlavorElement element, string name, object[] args)
		{
			if(name.ToUpperInvariant() == "SELECT")
			{
				// Select is refused for this type, so the base action is never reached.
				throw new RanorexException("Method Select() is not available for type " + element.WpfRemoteObject.ShortTypeName);
			}
			return base.InvokeAction(element, name, args);
		}
	}

	internal sealed class WpfLabel : WpfRole
	{
		static private readonly WpfLabel instance = new WpfLabel();
		//====================
		/// <summary>
		/// Gets the role instance
		/// </summary>
		public static WpfLabel Instance => instance;
		
		/// <summary>
		/// Gets the <see cref="Role"/> of this element
		/// </summary>
		public override Core.Role Role => Core.Role.Text;

		public override object InvokeAction(WpfFlavorElement element, string name, object[] args)
		{
			// This is the same refusal as in WpfDocument.
			if(name.ToUpperInvariant() == "SELECT")
			{
				throw new RanorexException("Method Select() is not available for type " + element.WpfRemoteObject.ShortTypeName);
			}
			return base.InvokeAction(element, name, args);
		}

		internal override string TranslateAttributeName(string roleAttributeName)
		{
			switch(roleAttributeName.ToUpperInvariant())
			{
				// Caption and Text both resolve to Content, so they read the same value.
				case "CAPTION":
                    return "Content";
				case "TEXT":
					return "Content";
			}
			return roleAttributeName;
		}
	}

	internal sealed class WpfToolTip : WpfRole
	{
		static private readonly WpfToolTip instance = new WpfToolTip();
		//====================
		/// <summary>
		/// Gets the role instance
		/// </summary>
		public static WpfToolTip Instance => instance;
		
		/// <summary>
		/// Gets the <see cref="Role"/> of this element
		/// </summary>
		public override Core.Role Role => Core.Role.ToolTip;

		internal override string TranslateAttributeName(string roleAttributeName)
		{
			if(roleAttributeName.ToUpperInvariant() == "TEXT")
			{
				return "Content";
			}
			// Unmatched names go to the base translation, unlike the other roles here, which
			// return the name unchanged.
			return base.TranslateAttributeName(roleAttributeName);
		}
	}
}
