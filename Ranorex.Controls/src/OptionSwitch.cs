/*
 * Wraps an on/off option as three delegates: one that reads its state and two that change it. The
 * IsEnabled setter calls enable or disable only when the current state differs, while Enable and
 * Disable call them unconditionally.
 */
using System;

namespace Ranorex.Controls
{
	internal class OptionSwitch
	{
		private readonly Func<bool> isEnabled;
		private readonly Action enable;
		private readonly Action disable;

		public bool IsEnabled
		{
			get { return isEnabled(); }
			set
			{
				if(value && !IsEnabled)
				{
					Enable();
				}
				else if(!value && IsEnabled)
				{
					Disable();
				}
			}
		}

		public OptionSwitch(Func<bool> isEnabled, Action enable, Action disable)
		{
			this.enable = enable;
			this.disable = disable;
			this.isEnabled = isEnabled;
		}

		public void Enable()
		{
			enable();
		}

		public void Disable()
		{
			disable();
		}

		public void Toggle()
		{
			// The state is read fresh from the delegate on every toggle.
			if(IsEnabled)
			{
				Disable();
			}
			else
			{
				Enable();
			}
		}
	}
}
