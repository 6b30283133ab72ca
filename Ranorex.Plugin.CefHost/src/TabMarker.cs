/*
 * Makes 2x2 bitmap markers whose four pixel hues carry the four decimal digits of a shared
 * counter, at 36 degrees per digit. Each Create call takes the next counter value under a lock.
 * Equality compares the hues of the two bitmaps pixel by pixel with a tolerance, so a marker read
 * back from the screen can match the generated one.
 */
namespace Ranorex.Plugin.CefHost
{
	using System;
	using System.Drawing;
	using System.Text;
	using Ranorex.Common.Threading;

	internal sealed class TabMarker : IEquatable<TabMarker>
	{
		private readonly Bitmap rawMarker;

		public TabMarker(Bitmap rawMarker)
		{
			// All later loops assume exactly four pixels.
			if (rawMarker.Height != 2 || rawMarker.Width != 2)
			{
				throw new ArgumentException("tab-identification markers must be 2x2 pixels", nameof(rawMarker));
			}

			for (int x = 0; x < 2; x++)
			{
				for (int y = 0; y < 2; y++)
				{
					double hue;
					double saturation;
					double value;
					this.ColorToHSV(rawMarker.GetPixel(x, y), out hue, out saturation, out value);
					// Both saturation and brightness must be at least 0.9. Markers from Create use
					// 1 and 1 and always pass this check.
					if (saturation < 0.9)
					{
						throw new ArgumentException("tab-identification marker pixel has too low saturation", nameof(rawMarker));
					}

					if (value < 0.9)
					{
						throw new ArgumentException("tab-identification marker pixel has too low brightness", nameof(rawMarker));
					}
				}
			}

			this.rawMarker = rawMarker;
		}

		/// <summary>
		/// Gets the next hue steps.
		/// </summary>
		private static readonly Locked<int> nextHueSteps = Locked.From(9630);

		public static TabMarker Create()
		{
			// marker is just a bunch of pixels with unique colors
			Bitmap bitmap = new Bitmap(2, 2);
			int[] steps = SpinHueSteps();
			for (int x = 0; x < 2; x++)
			{
				for (int y = 0; y < 2; y++)
				{
					// Digit order is pixel (0,0) for units, (0,1) for tens, (1,0) for hundreds and
					// (1,1) for thousands.
					int index = x * 2 + y;
					// A digit from 0 to 9 gives a hue from 0 to 324 degrees at full saturation and
					// brightness.
					bitmap.SetPixel(x, y, ColorFromHSV(steps[index] * 36, 1, 1));
				}
			}

			return new TabMarker(bitmap);
		}

		public Bitmap Bitmap
		{
			get { return this.rawMarker; }
		}

		public static bool operator ==(TabMarker left, TabMarker right)
		{
			if (ReferenceEquals(left, right))
			{
				return true;
			}

			if (ReferenceEquals(left, null))
			{
				return false;
			}

			return left.Equals(right);
		}

		public static bool operator !=(TabMarker left, TabMarker right)
		{
			return !(left == right);
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as TabMarker);
		}

		public bool Equals(TabMarker other)
		{
			// This comparison goes through the overloaded operator, which settles a null through
			// ReferenceEquals and does not call back into Equals.
			if (other == null)
			{
				return false;
			}

			// our marker is just a bunch of pixels with unique colors. as we encode them as colors
			// in sRGB off the screen, we have to allow some fuzz for lossy conversions.
			for (int x = 0; x < 2; x++)
			{
				for (int y = 0; y < 2; y++)
				{
					double thisHue;
					double thisSaturation;
					double thisValue;
					this.ColorToHSV(this.rawMarker.GetPixel(x, y), out thisHue, out thisSaturation, out thisValue);

					double otherHue;
					double otherSaturation;
					double otherValue;
					this.ColorToHSV(other.rawMarker.GetPixel(x, y), out otherHue, out otherSaturation, out otherValue);

					// we allow 20 absolute deviation (hue range 0-359)
					if (Math.Min(Math.Abs(otherHue - thisHue), 360 - Math.Abs(otherHue - thisHue)) > 20)
					{
						return false;
					}
				}
			}

			return true;
		}

		public override int GetHashCode()
		{
			return this.rawMarker.GetHashCode();
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			for (int x = 0; x < 2; x++)
			{
				for (int y = 0; y < 2; y++)
				{
					Color pixel = this.rawMarker.GetPixel(x, y);

					double hue;
					double saturation;
					double value;
					this.ColorToHSV(pixel, out hue, out saturation, out value);

					// The four pixel entries are appended without any separator between them.
					sb.Append(string.Format("Pixel:x={0},y={1} ARGB:{2},{3},{4},{5} HSV:h{6},s{7},v{8}",
						x, y, pixel.A, pixel.R, pixel.G, pixel.B, hue, saturation, value));
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Breaks down <see cref="nextHueSteps"/> into up to 4 steps of 36°, so hue can be derived from
		/// a non-decimal number.
		/// </summary>
		/// <returns>Steps </returns>
		private static int[] SpinHueSteps()
		{
			int steps;
			using (var value = nextHueSteps.Access())
			{
				steps = value.Value;
				// Wraps at 10000 so the counter always fits in four decimal digits.
				value.Value = (steps + 1) % 10000;
			}

			int[] result = new int[4];
			for (int i = 0; i < 4; i++)
			{
				// Extracts decimal digit i. For example, steps 1234 gives (1234 % 100 - 1234 % 10)
				// / 10 = 3 for i = 1, so the result is [4, 3, 2, 1].
				double n = ((steps % Math.Pow(10, (i + 1))) - (steps % Math.Pow(10, i))) / Math.Pow(10, i);
				result[i] = (int)n;
			}

			return result;
		}

		private static Color ColorFromHSV(double hue, double saturation, double value)
		{
			// hi picks the 60-degree sector, and f is the position within it.
			int hi = Convert.ToInt32(Math.Floor(hue / 60)) % 6;
			double f = (hue / 60) - Math.Floor(hue / 60);

			value *= 255;
			int v = Convert.ToInt32(value);
			int p = Convert.ToInt32(value * (1 - saturation));
			int q = Convert.ToInt32(value * (1 - (f * saturation)));
			int t = Convert.ToInt32(value * (1 - ((1 - f) * saturation)));

			// Standard sector table for HSV to RGB. For example, hue 108 gives hi = 1 and f = 0.8,
			// so q = 51, v = 255 and p = 0, which produces RGB (51, 255, 0).
			switch (hi)
			{
				case 0:
					return Color.FromArgb(255, v, t, p);
				case 1:
					return Color.FromArgb(255, q, v, p);
				case 2:
					return Color.FromArgb(255, p, v, t);
				case 3:
					return Color.FromArgb(255, p, q, v);
				case 4:
					return Color.FromArgb(255, t, p, v);
				default:
					return Color.FromArgb(255, v, p, q);
			}
		}

		private void ColorToHSV(Color color, out double hue, out double saturation, out double value)
		{
			var max = Math.Max(color.R, Math.Max(color.G, color.B));
			var min = Math.Min(color.R, Math.Min(color.G, color.B));

			// GetHue returns degrees in the range 0 to 360, computed from the RGB channels.
			hue = color.GetHue();
			// Saturation is 1 - min/max, and a black pixel with max 0 gets 0 to avoid dividing by
			// zero.
			saturation = max == 0 ? 0 : 1 - (1 * min / (double)max);
			value = max / 255.0;
		}
	}
}
