using Ranorex.Core.Recorder.Touch;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using Ranorex.Common.Data;

namespace Ranorex.Core
{
    /// <summary>
    /// Represents a concrete distance that may be a fixed distance (e.g. 5 pixels) or a proportional distance (e.g. 50%)
    /// </summary>
    [TypeConverter(typeof(DistanceConverter))]
    public struct Distance
    {
        /// <summary>
        /// Defines pre-defined proportional distances, can be extended
        /// </summary>
        ///
        private static readonly Distance ProportionalDefault1 = new Distance(0.1);
        private static readonly Distance ProportionalDefault2 = new Distance(0.5);
        private static readonly Distance ProportionalDefault3 = new Distance(1.0);

        /// <summary>
        /// Defines pre-defined fixed distances, can be extended
        /// </summary>
        private static readonly Distance FixedDefault1 = new Distance(100);
        private static readonly Distance FixedDefault2 = new Distance(250);

        /// <summary>
        /// Must stay below the fields it lists: static initializers run in text order, and placing
        /// it first would fill the array with default(Distance), a proportional zero. Fixed values
        /// come first, the order GetStandardValues offers them in.
        /// </summary>
        internal static readonly Distance[] DefaultDistances = new[]
        {
            FixedDefault1, FixedDefault2,
            ProportionalDefault1, ProportionalDefault2, ProportionalDefault3
        };

        /// <summary>
        /// Exactly one of fixedDistance and proportionalDistance is in use, chosen by
        /// isFixedDistance; the other is always zero.
        /// </summary>
        private readonly int fixedDistance;
        private readonly double proportionalDistance;
        private readonly bool isFixedDistance;

        /// <summary>
        /// Gets the fixed distance.
        /// </summary>
        /// <exception cref="InvalidOperationException"><c>InvalidOperationException</c>.</exception>
        public int FixedDistance
        {
            get
            {
                // Reading the wrong kind throws, so check IsFixedDistance first.
                if (isFixedDistance)
                    return fixedDistance;
                throw new InvalidOperationException("Distance is not a fixed distance.");
            }
        }

        /// <summary>
        /// Gets the proportional distance.
        /// </summary>
        /// <exception cref="InvalidOperationException"><c>InvalidOperationException</c>.</exception>
        public double ProportionalDistance
        {
            get
            {
                if (!isFixedDistance)
                    return proportionalDistance;
                throw new InvalidOperationException("Distance is not a proportional distance.");
            }
        }

        /// <summary>
        /// Indicates whether the distance is a <target cref="FixedDistance"/>
        /// </summary>
        public bool IsFixedDistance
        {
            get { return isFixedDistance; }
        }

        /// <summary>
        /// Initializes a new Distance with a fixed distance.
        /// </summary>
        /// <param name="fixedDistance">The fixed distance in pixels.</param>
        /// <exception cref="ArgumentOutOfRangeException"><c>ArgumentOutOfRangeException</c>.</exception>
        public Distance(int fixedDistance)
        {
            // Zero is allowed; only negative values throw.
            if (fixedDistance < 0)
                throw new ArgumentOutOfRangeException(nameof(fixedDistance), "Distance cannot be less than zero.");

            this.fixedDistance = fixedDistance;
            // Zeroing the unused field keeps equality and hashing field-based: two fixed distances
            // of 5 are equal, while fixed 0 and proportional 0 differ in isFixedDistance.
            this.proportionalDistance = 0;
            this.isFixedDistance = true;
        }

        /// <summary>
        /// Initializes a new Distance with a proportional distance.
        /// </summary>
        /// <param name="proportionalDistance">The proportional distance (factor).</param>
        /// <exception cref="ArgumentOutOfRangeException"><c>ArgumentOutOfRangeException</c>.</exception>
        public Distance(double proportionalDistance)
        {
            if (proportionalDistance < 0)
                throw new ArgumentOutOfRangeException(nameof(proportionalDistance), "Distance cannot be less than zero.");

            this.proportionalDistance = proportionalDistance;
            this.fixedDistance = 0;
            this.isFixedDistance = false;
        }

        /// <summary>
        /// Operator ==.
        /// </summary>
        /// <param name="d1">The d1.</param>
        /// <param name="d2">The d2.</param>
        /// <returns></returns>
        public static bool operator ==(Distance d1, Distance d2)
        {
            return d1.Equals(d2);
        }

        /// <summary>
        /// Operator !=.
        /// </summary>
        /// <param name="d1">The d1.</param>
        /// <param name="d2">The d2.</param>
        /// <returns></returns>
        public static bool operator !=(Distance d1, Distance d2)
        {
            return !d1.Equals(d2);
        }

        /// <summary>
        /// Returns a value indicating whether this instance is equal to a specified object. 
        /// </summary>
        /// <param name="obj">An object to compare to this instance.</param>
        /// <returns>
        /// true if <paramref name="obj">obj</paramref> has the same value as this instance; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // ValueType.Equals compares all three fields; null or an object of another type gives
            // false.
            return base.Equals(obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // Hashes the same three fields Equals compares.
            return HashHelper.HashCode(fixedDistance, proportionalDistance, isFixedDistance);
        }

        /// <summary>
        /// Returns a System.String that represents the current System.Object.
        /// </summary>
        /// <returns>
        /// A System.String that represents the current System.Object.
        /// </returns>
        public override string ToString()
        {
            // Proportional values use "#.0##": 0.5 gives ".5", 1.0 gives "1.0", 0.12345 gives
            // ".123". The decimal point keeps them from parsing back as fixed distances, but
            // digits past the third are lost.
            return IsFixedDistance ? fixedDistance.ToString(CultureInfo.InvariantCulture) : proportionalDistance.ToString("#.0##", CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Calculates the distance in pixels. A proportional distance is applied to the element's
        /// height for vertical gesture directions and to its width otherwise.
        /// </summary>
        /// <param name="elementRectangle"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        public int CalculateFixedDistance(Rectangle elementRectangle, GestureDirection angle)
        {
            if (isFixedDistance)
                return fixedDistance;

            // The product is truncated toward zero: 0.5 of a 200-pixel width gives 100, 0.1 of 45
            // pixels gives 4.
            return (int)(
            				SelectWidthOrHeightByAngle(elementRectangle, angle) *
                         	proportionalDistance);
        }

        /// <summary>
        /// Converts a given String to a Distance.
        /// </summary>
        /// <exception cref="ArgumentException">Cannot parse <target cref="Distance"></target> from given string.</exception>
        public static Distance Parse(string s)
        {
            return ParseInternal(s);
        }
        
        private static object ParseReturningObject (string s)
        {
            return Parse (s);
        }

        /// <inheritdoc cref="Parse"/>
        /// <remarks>This is a "try-pattern" method, meaning it does not throw an error in case opf wrong parameters</remarks>
        public static bool TryParse(string s, out Distance d)
        {
            // Any failure, including null, a negative value or unparsable text, returns false.
            try
            {
                d = ParseInternal(s);
                return true;
            }
            catch
            {
                // On failure the out value is a fixed distance of 0.
                d = new Distance(0);
                return false;
            }
        }
        
        /// <summary>
        /// Defines an implicit conversion of an given int to a Distance.
        /// </summary>
        /// <param name="fixedDistance">The fixed distance in pixels.</param>
        /// <returns></returns>
        public static implicit operator Distance(int fixedDistance)
        {
            // Integer literals become fixed pixel distances and double literals proportional ones,
            // so 1 means one pixel and 1.0 the full width or height.
            return FromFixedDistance(fixedDistance);
        }
        
        /// <summary>
        /// Creates a new distance using a fixed distance.
        /// </summary>
        /// <param name="fixedDistance">The fixed distance as integer.</param>
        /// <returns></returns>
        public static Distance FromFixedDistance(int fixedDistance)
        {
            return new Distance(fixedDistance);
        }
        
        /// <summary>
        /// Defines an implicit conversion of an given double to a Distance.
        /// </summary>
        /// <param name="proportionalDistance">The proportional distance as double.</param>
        /// <returns></returns>
        public static implicit operator Distance(double proportionalDistance)
        {
            return FromProportionalDistance(proportionalDistance);
        }
        
        /// <summary>
        /// Creates a new distance using a proportional distance.
        /// </summary>
        /// <param name="proportionalDistance">The proportional distance as double.</param>
        /// <returns></returns>
        public static Distance FromProportionalDistance(double proportionalDistance)
        {
            return new Distance(proportionalDistance);
        }
        
        static Distance ParseInternal(string s)
        {
            if (s == null)
                throw new ArgumentNullException(nameof(s));

            // The integer attempt comes first, so "5" is 5 pixels while "5.0" or ".5" is a factor;
            // a negative result still throws from the constructor.
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int fixedDistance))
                return new Distance(fixedDistance);

            // Float allows an exponent and surrounding white space, so "5e-1" parses as 0.5.
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double proportionalDistance))
                return new Distance(proportionalDistance);

            throw new ArgumentException($"Cannot parse Distance from given string '{s}'.");
        }

        static int SelectWidthOrHeightByAngle(Rectangle elementRect, GestureDirection angle)
        {
            // Angles in (45, 135] and (225, 315] use the height; every other angle, including
            // exactly 45 or 225 and values outside 0 to 360, uses the width.
            bool bottom = 225.0 < angle.Angle && angle.Angle <= 315.0,
            top = 45.0 < angle.Angle && angle.Angle <= 135.0;
            if (top || bottom)
            {
                return elementRect.Height;
            }

            // default to left and right

            return elementRect.Width;
        }
        
		public class DistanceConverter : TypeConverter
		{
            /// <summary>
            /// Returns a value indicating whether this converter can convert an object in the given source type to the native type of the converter.
            /// </summary>
            /// <returns>
            /// true if this converter can perform the conversion; otherwise, false.
            /// </returns>
            /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param><param name="sourceType">A <see cref="T:System.Type"/> that represents the type you want to convert from.</param>
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
            }

            /// <summary>
            /// Converts the given object to the converter's native type.
            /// </summary>
            /// <returns>
            /// An <see cref="T:System.Object"/> that represents the converted value.
            /// </returns>
            /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param><param name="culture">The <see cref="T:System.Globalization.CultureInfo"/> to use as the current culture.</param><param name="value">The <see cref="T:System.Object"/> to convert.</param><exception cref="T:System.NotSupportedException">The conversion cannot be performed.</exception>
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                // A value that is not a string arrives as null, and Parse throws
                // ArgumentNullException.
                return Parse(value as string);
            }

            /// <summary>
			/// Gets a collection of standard values for the data type this validator is designed for.
			/// </summary>
			/// <returns>
			/// A <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection"/> that holds a standard set of valid values, or null if the data type does not support a standard set of values.
			/// </returns>
			/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context that can be used to extract additional information about the environment from which this converter is invoked. This parameter or properties of this parameter can be null.</param>
			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				// The list is offered but not exclusive, so other typed values are still parsed.
				return new StandardValuesCollection(DefaultDistances);
			}

			/// <summary>
			/// Determines whether the data type this converter is designed for supports a standard set of values that can be picked from a list.
			/// </summary>
			/// <returns>
			/// true if <see cref="Overload:System.ComponentModel.TypeConverter.GetStandardValues"/> should be called to find a common set of values the object supports; otherwise, false.
			/// </returns>
			/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context that can be used to extract additional information about the environment from which this converter is invoked. This parameter or properties of this parameter can be null.</param>
			public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
			{
				return true;
			}
		}
    }
}
