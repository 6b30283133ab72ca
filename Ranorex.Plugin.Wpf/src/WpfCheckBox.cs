/*
 * Exposes WPF check boxes with the CheckBox role by reading and writing the nullable IsChecked
 * property of the remote object. Checked reports a null IsChecked as false, while CheckState keeps
 * three states apart: null is Indeterminate, true is Checked and false is Unchecked. Setting
 * CheckState writes the reverse mapping back.
 */
using System;
using System.Windows.Controls;
using Ranorex.Plugin.Wpf;
using Ranorex.Core;
using WinForms = System.Windows.Forms;

namespace Ranorex.Plugin
{
	sealed class WpfCheckBox : WpfRole
	{
		static readonly WpfCheckBox instance = new WpfCheckBox();

		public static WpfCheckBox Instance {
			get { return instance; }
		}

		public override Role Role {
			get { return Role.CheckBox; }
		}

		public override object GetAttributeValue(WpfFlavorElement element, String name)
		{
			switch (name.ToUpperInvariant()) {
				case "TEXT": {
					var text = GetTextFromSingleTextBlockChild(element);
					if (text != null) {
						return text;
					}

					return TakeStringableOrNull(element.WpfRemoteObject.Get("Content"));
				}
				case "CHECKED": {
					var isChecked = element.WpfRemoteObject.Get<bool?>("IsChecked");
					// A null (indeterminate) IsChecked counts as not checked.
					return isChecked ?? false;
				}
				case "CHECKSTATE": {
					var isChecked = element.WpfRemoteObject.Get<bool?>("IsChecked");
					if (isChecked == null) {
						return System.Windows.Forms.CheckState.Indeterminate;
					}
					return isChecked.Value ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
				}
			}
			return base.GetAttributeValue(element, name);
		}

		public override void SetAttributeValue(WpfFlavorElement element, String name, Object value)
		{
			if (name.ToUpperInvariant() == "CHECKSTATE") {
				// Only a WinForms CheckState is accepted, so a bool or a string throws
				// ArgumentException before anything is written.
				if (!(value is System.Windows.Forms.CheckState)) {
					throw new ArgumentException("invalid type", nameof(value));
				}
				// Starts as null, so Indeterminate or any value outside the named members writes
				// null to IsChecked.
				bool? isChecked = null;
				var state = (System.Windows.Forms.CheckState)value;
				switch (state) {
					case System.Windows.Forms.CheckState.Checked:
						isChecked = true;
						break;
					case System.Windows.Forms.CheckState.Unchecked:
						isChecked = false;
						break;
				}
				element.WpfRemoteObject.Set("IsChecked", isChecked);
				return;
			}
			base.SetAttributeValue(element, name, value);
		}

		internal override String TranslateAttributeName(String roleAttributeName)
		{
			switch (roleAttributeName.ToUpperInvariant()) {
				case "TEXT":
					return "Content";
				case "CHECKED":
					return "IsChecked";
			}
			return roleAttributeName;
		}
	}
}
