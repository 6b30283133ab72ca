using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ranorex.Controls
{
	/// <summary>
	/// Edits a flags enum value as a list of check boxes, one for each named value of the enum.
	/// </summary>
	public class FlagsEnumEditor : CheckedListBox
	{
		private Enum value;
		private bool filling;

		/// <summary>
		/// Raised when a check box changes the value.
		/// </summary>
		public event EventHandler ValueChanged;

		/// <summary>
		/// Whether the enum's zero value gets a check box too (checked when no flag is set).
		/// </summary>
		[DefaultValue (true)]
		public bool ShowZeroFlag { get; set; } = true;

		/// <summary>
		/// The edited value; setting it lists the flags of its enum type.
		/// </summary>
		[Browsable (false)]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public Enum Value
		{
			get { return value; }
			set
			{
				this.value = value;
				Fill ();
			}
		}

		private void Fill ()
		{
			filling = true;
			try {
				Items.Clear ();
				if (value == null)
					return;
				var bits = Convert.ToUInt64 (value);
				foreach (Enum flag in Enum.GetValues (value.GetType ())) {
					var flagBits = Convert.ToUInt64 (flag);
					if (flagBits == 0 && !ShowZeroFlag)
						continue;
					var isSet = flagBits == 0 ? bits == 0 : (bits & flagBits) == flagBits;
					Items.Add (new FlagItem (flag, flagBits), isSet);
				}
			} finally {
				filling = false;
			}
		}

		protected override void OnItemCheck (ItemCheckEventArgs ice)
		{
			base.OnItemCheck (ice);
			if (filling || value == null)
				return;

			var item = (FlagItem)Items[ice.Index];
			var before = Convert.ToUInt64 (value);
			var bits = before;
			if (item.Bits == 0)
				bits = ice.NewValue == CheckState.Checked ? 0 : bits;
			else if (ice.NewValue == CheckState.Checked)
				bits |= item.Bits;
			else {
				// the flags set before stay set, except the removed one and those that include it
				// (a flag made of several bits, e.g. edges, includes grayscale)
				ulong listed = 0;
				foreach (FlagItem other in Items)
					listed |= other.Bits;
				bits = before & ~listed;
				foreach (FlagItem other in Items)
					if (other != item && other.Bits != 0 && (before & other.Bits) == other.Bits && (other.Bits & item.Bits) != item.Bits)
						bits |= other.Bits;
			}

			value = (Enum)Enum.ToObject (value.GetType (), bits);
			// the other boxes follow once the clicked one has changed
			if (IsHandleCreated)
				BeginInvoke (new MethodInvoker (SyncChecks));
			else
				SyncChecks ();
			ValueChanged?.Invoke (this, EventArgs.Empty);
		}

		private void SyncChecks ()
		{
			filling = true;
			try {
				var bits = Convert.ToUInt64 (value);
				for (int i = 0; i < Items.Count; i++) {
					var flagBits = ((FlagItem)Items[i]).Bits;
					SetItemChecked (i, flagBits == 0 ? bits == 0 : (bits & flagBits) == flagBits);
				}
			} finally {
				filling = false;
			}
		}

		private sealed class FlagItem
		{
			public FlagItem (Enum flag, ulong bits)
			{
				Flag = flag;
				Bits = bits;
			}

			public Enum Flag { get; }

			public ulong Bits { get; }

			public override string ToString ()
			{
				return Flag.ToString ();
			}
		}
	}
}
