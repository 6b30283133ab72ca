/*
 * Wraps a device serial and derives an Identifier by deleting every character other than ASCII
 * letters, digits, spaces and hyphens.
 */
using System;
using System.Text.RegularExpressions;

namespace Ranorex.Plugin.Mobile.Tools.Android.Monkey {
	internal class DeviceSerial {
		private static readonly Regex serialFilterRegex = new Regex("[^a-zA-Z0-9 -]");

		public DeviceSerial(string serial) {
			this.Serial = serial;
			this.Identifier = serialFilterRegex.Replace(serial, string.Empty);
		}

		public string Serial { get; private set; }

		public string Identifier { get; private set; }

		public static explicit operator DeviceSerial(string serial) {
			return new DeviceSerial(serial);
		}

		[Obsolete("Use property ." + nameof(DeviceSerial.Serial) + " instead of implicit conversion.")]
		public static implicit operator string(DeviceSerial s) {
			return s.Serial;
		}

		public override string ToString() {
			return Serial;
		}
	}
}
