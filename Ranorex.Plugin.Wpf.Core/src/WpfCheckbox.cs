/*
 * Check box role built on WPF's nullable IsChecked, where null means indeterminate. Reading
 * Checked turns null into false, while CheckState keeps all three states. Writing CheckState
 * accepts only Checked and Unchecked. Other attribute reads and writes pass to the base role.
 */
namespace Ranorex.Plugin
{
	using System;
	using System.Windows.Forms;
	using Ranorex.Core;

	internal sealed class WpfCheckBox : WpfRole
	{
		public WpfCheckBox()
		{
		}

		public static WpfCheckBox Instance { get; } = new WpfCheckBox();

		public override Role Role => Role.CheckBox;

		public override object GetAttributeValue(WpfCoreFlavorElement element, string name)
		{
			switch (name.ToUpperInvariant())
			{
			case "TEXT":
				var text = GetTextFromSingleTextBlockChild(element);
				if (text != null)
					return text;

				return TakeStringableOrNull(element.WpfRemoteObject.Get("Content"));
			case "CHECKED":
				// An indeterminate box reads as false here, so it cannot be told apart from an
				// unchecked one.
				return element.WpfRemoteObject.Get<bool?>("IsChecked") ?? false;
			case "CHECKSTATE":
				// null maps to Indeterminate, true to Checked and false to Unchecked.
				var isChecked = element.WpfRemoteObject.Get<bool?>("IsChecked");
				if(!isChecked.HasValue)
					return CheckState.Indeterminate;
				return isChecked.Value ? CheckState.Checked : CheckState.Unchecked;
			default:
				return base.GetAttributeValue(element, name);
			}
		}

		public override void SetAttributeValue(WpfCoreFlavorElement element, string name, object value)
		{
			if (name.ToUpperInvariant() == "CHECKSTATE")
			{
				// A null value or a boxed value of any other type is rejected before the cast
				// below.
				if (!(value is CheckState))
					throw new ArgumentException("invalid type", "value");

				bool? boolState = null;
				var newCheckState = (CheckState)value;
				switch (newCheckState)
				{
				case CheckState.Unchecked:
					boolState = false;
					break;
				case CheckState.Checked:
					boolState = true;
					break;
				// Indeterminate and any undefined enum value throw here, so null is never written
				// back to IsChecked.
				default:
					throw new NotSupportedException();
				}

				element.WpfRemoteObject.Set("IsChecked", boolState);
				return;
			}

			base.SetAttributeValue(element, name, value);
		}

		internal override string TranslateAttributeName(string roleAttributeName)
		{
			switch (roleAttributeName.ToUpperInvariant())
			{
			case "TEXT":
				return "Content";
			case "CHECKED":
				return "IsChecked";
			default:
				return roleAttributeName;
			}
		}
	}
}
