using System;
using System.Globalization;

namespace Ranorex {
    /// <summary>
    /// Represents a span of time or a pause between actions.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(Duration.DurationConverter))]
    public sealed class Duration : IFormattable, IComparable<Duration>, IComparable, IEquatable<Duration> {
        /// <summary>
        /// Represents a zero duration.
        /// </summary>
        public static readonly Duration Zero = new Duration();

        private readonly TimeSpan timeSpan;

        /// <summary>
        /// Initializes a new instance of the <see cref="Duration"/> class.
        /// The duration will be zero-length.
        /// </summary>
        public Duration() : this(TimeSpan.Zero) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Duration"/> class
        /// with the specified <see cref="TimeSpan"/>.
        /// </summary>
        /// <param name="timeSpan">A <see cref="TimeSpan"/> representing the duration.</param>
        public Duration(TimeSpan timeSpan) {
            this.timeSpan = timeSpan;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Duration"/> class
        /// with the specified number of milliseconds.
        /// </summary>
        /// <param name="milliseconds">The duration in milliseconds.</param>
        public Duration(int milliseconds) {
            timeSpan = new TimeSpan(0, 0, 0, 0, milliseconds);
        }

        /// <summary>
        /// Represents the smallest possible value of <see cref="Duration"/>.
        /// </summary>
        public static readonly Duration MinValue = FromTimeSpan(TimeSpan.MinValue);

        /// <summary>
        /// Represents the greatest possible value of <see cref="Duration"/>.
        /// </summary>
        public static readonly Duration MaxValue = FromTimeSpan(TimeSpan.MaxValue);

	    /// <summary>
        /// Gets the current value of the duration represented by this instance
        /// as a <see cref="TimeSpan"/> instance.
	    /// </summary>
        public TimeSpan TimeSpan {
            get { return timeSpan; }
        }

	    #region Milliseconds

	    /// <summary>
        /// Gets the value of this instance expressed in whole milliseconds
        /// as an <see cref="int"/> value.
	    /// </summary>
        public int Milliseconds {
            get {
                var dMilliseconds = timeSpan.TotalMilliseconds;
                int milliseconds;
                if (dMilliseconds > int.MaxValue) {
                    milliseconds = int.MaxValue;
                }
                else if (dMilliseconds < int.MinValue) {
                    milliseconds = int.MinValue;
	            }
	            else {
              		milliseconds = (int) dMilliseconds;
	            }
	            return milliseconds;
	        }
	    }

        #endregion

        #region Equality members

        /// <summary>
        /// Determines whether the specified <see cref="Duration"/> instance
        /// is equal to the current <see cref="Duration"/> instance.
        /// </summary>
        /// <param name="other">Another instance of <see cref="Duration"/>.</param>
        /// <returns>true if the given instances are equal to each other; otherwise, false.</returns>
        public bool Equals(Duration other) {
            if (ReferenceEquals(other, null))
                other = Zero;
            return timeSpan == other.timeSpan;
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal
        /// to the current <see cref="Duration"/> instance.
        /// </summary>
        /// <param name="obj">Another instance of <see cref="Duration"/> or of a derived class.</param>
        /// <returns>true if the given instances are equal to each other; otherwise, false.</returns>
        public override bool Equals(object obj) {
            var duration = obj as Duration;
            return Equals(duration);
        }

        /// <summary>
        /// Determines the hash code for the current object instance.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode() {
            return timeSpan.GetHashCode();
        }

        #endregion

        #region ToString

        /// <summary>
        /// Returns a string representation of this instance in invariant format.
        /// The default format is "G" (General format).
        /// </summary>
        /// <returns>A string representation of this instance in invariant culture.</returns>
        public override string ToString() {
            return ToString(null, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns a string representation of this instance in invariant culture,
        /// using the specified format, ignoring locale settings.
        /// </summary>
        /// <param name="format">A format string.</param>
        /// <returns>A string representation of this instance in invariant culture.</returns>
        public string ToString(string format) {
            return ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns a string representation of this instance, using the specified format
        /// and <see cref="IFormatProvider"/>.
        /// </summary>
        /// <param name="format">A format string.</param>
        /// <param name="formatProvider">A provider of locale information.</param>
        /// <returns>A string representation of this instance, formatted according to the specified format.</returns>
        public string ToString(string format, IFormatProvider formatProvider) {
            var originalFormat = format;
            if (string.IsNullOrEmpty(format))
                format = "g";

            var upperCase = char.IsUpper(format[0]);
            var zerosPadding = format.EndsWith("0");
            format = format.ToLowerInvariant().TrimEnd('0');

            if (format == "g") {
                // determine best-matching fixed-resolution unit
                var d = Math.Abs(timeSpan.TotalSeconds);
                if (d < 1) {
                    format = "ms";
                }
                else if (d < 60) {
                    format = "s";
                }
                else if (d < 3600) {
                    format = "m";
                }
                else if (d < 86400) {
                    format = "h";
                }
                else {
                    format = "t";
                }
            }

            var placeholder = zerosPadding ? '0' : '#';
            var decimalPlaces = upperCase ? new string(placeholder, 3) : string.Empty;
            switch (format) {
                case "ms":
                    return timeSpan.TotalMilliseconds.ToString("0" + (upperCase ? "." : string.Empty) + decimalPlaces, formatProvider) + format;
                case "s":
                    return timeSpan.TotalSeconds.ToString(string.Format("0.{0}{0}{1}", placeholder, decimalPlaces), formatProvider) + format;
                case "m":
                    return timeSpan.TotalMinutes.ToString(string.Format("0.{0}{1}", placeholder, decimalPlaces), formatProvider) + format;
                case "h":
                    return timeSpan.TotalHours.ToString(string.Format("0.{0}{1}", placeholder, decimalPlaces), formatProvider) + format;
                case "d":
                    return timeSpan.TotalDays.ToString(string.Format("0.{0}{1}", placeholder, decimalPlaces), formatProvider) + format;
                case "r":
                    return timeSpan.TotalMilliseconds.ToString("r", formatProvider) + "ms";
                case "t":
                    return timeSpan.ToString(); // ignoring culture settings
                default:
                    throw new FormatException("Invalid format string '" + originalFormat + "'.");
            }
        }

        #endregion

        #region CompareTo & Determine

        /// <summary>
        /// Compares this instance to a specified <see cref="Duration"/> instance.
        /// </summary>
        /// <param name="other">The other <see cref="Duration"/> object.</param>
        /// <returns>A static number indicating the relative values of the objects.</returns>
        public int CompareTo(Duration other) {
            if (ReferenceEquals(other, null))
                other = Zero;
            return timeSpan.CompareTo(other.timeSpan);
        }

        /// <summary>
        /// Determines the relationship of the current object instance to the specified object;
        /// whether the current instance follows, precedes, or appears in the same position in
        /// the sort order as the specified object.
        /// </summary>
        /// <param name="obj">The other object to be compared.</param>
        /// <returns>A static number indicating the relative values of the objects.</returns>
        public int CompareTo(object obj) {
            if (obj != null && !(obj is Duration)) {
                throw new ArgumentException("Argument is not of type + " + typeof(Duration) + ".");
            }
            return CompareTo((Duration) obj);
        }

        /// <summary>
        /// Determines the relationship of the specified <see cref="Duration"/> objects.
        /// </summary>
        /// <param name="d1">A <see cref="Duration"/> object.</param>
        /// <param name="d2">A <see cref="Duration"/> object.</param>
        /// <returns>An integer value indicating the relative values of the objects.</returns>
        public static int Compare(Duration d1, Duration d2) {
            if (ReferenceEquals(d1, d2))
                return 0;

            if (ReferenceEquals(d1, null))
                d1 = Zero;

            return d1.CompareTo(d2);
        }

        #endregion Compare & Determine

        #region Type conversion methods

        /// <summary>
        /// Performs an implicit conversion from <see cref="Duration"/> to <see cref="int"/>.
        /// </summary>
        /// <param name="duration">The <see cref="Duration"/> to convert.</param>
        /// <returns>The number of milliseconds.</returns>
        public static implicit operator int(Duration duration) {
            return ToMilliseconds(duration);
        }

        /// <summary>
        /// Converts a <see cref="Duration"/> to its number of milliseconds.
        /// </summary>
        /// <param name="duration">The <see cref="Duration"/> to convert.</param>
        /// <returns>The number of milliseconds.</returns>
        public static int ToMilliseconds(Duration duration) {
            return (duration ?? Zero).Milliseconds;
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="int"/> to <see cref="Duration"/>.
        /// </summary>
        /// <param name="milliseconds">The time in milliseconds as an <see cref="int"/>.</param>
        /// <returns>Duration</returns>
        public static implicit operator Duration(int milliseconds) {
            return FromMilliseconds(milliseconds);
        }

        /// <summary>
        /// Converts a time in milliseconds to an instance of <see cref="Duration"/>.
        /// </summary>
        /// <param name="milliseconds">The time in milliseconds as an <see cref="int"/> value.</param>
        /// <returns>Duration</returns>
        public static Duration FromMilliseconds(int milliseconds) {
            return new Duration(milliseconds);
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="Duration"/> to <see cref="TimeSpan"/>.
        /// </summary>
        /// <param name="duration">The <see cref="Duration"/> to convert.</param>
        /// <returns>The time span.</returns>
        public static implicit operator TimeSpan(Duration duration) {
            return ToTimeSpan(duration);
        }

        /// <summary>
        /// Converts a <see cref="Duration"/> to its <see cref="TimeSpan"/>.
        /// </summary>
        /// <param name="duration">The <see cref="Duration"/> to convert.</param>
        /// <returns>The time span.</returns>
        public static TimeSpan ToTimeSpan(Duration duration) {
            return (duration ?? Zero).timeSpan;
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="TimeSpan"/> to <see cref="Duration"/>.
        /// </summary>
        /// <param name="timeSpan">The <see cref="TimeSpan"/> to convert.</param>
        /// <returns>Duration</returns>
        public static implicit operator Duration(TimeSpan timeSpan) {
            return FromTimeSpan(timeSpan);
        }

        /// <summary>
        /// Converts a <see cref="TimeSpan"/> to a <see cref="Duration"/>.
        /// </summary>
        /// <param name="timeSpan">The <see cref="TimeSpan"/> to convert.</param>
        /// <returns>Duration</returns>
        public static Duration FromTimeSpan(TimeSpan timeSpan) {
            return new Duration(timeSpan);
        }

        #endregion

        #region Operators

        /// <summary>
        /// Determines whether two <see cref="Duration"/> are same.
        /// </summary>
        /// <param name="d1">The left hand operand.</param>
        /// <param name="d2">The right hand operand.</param>
        /// <returns>true if both durations are same.</returns>
        public static bool operator ==(Duration d1, Duration d2) {
            if (ReferenceEquals(d1, d2))
                return true;

            if (ReferenceEquals(d1, null))
                d1 = Zero;

            return d1.Equals(d2);
        }

        /// <summary>
        /// Determines whether two <see cref="Duration"/> are different.
        /// </summary>
        /// <param name="d1">The left hand operand.</param>
        /// <param name="d2">The right hand operand.</param>
        /// <returns>true if both durations differ from each other.</returns>
        public static bool operator !=(Duration d1, Duration d2) {
            return !(d1 == d2);
        }

        /// <summary>
        /// Overloaded multiplication operator. Multiplies the <paramref name="duration"/>
        /// with the given <paramref name="factor"/> and returns the result as new instance
        /// without changing the operand.
        /// </summary>
        /// <param name="duration">The duration value as left operand.</param>
        /// <param name="factor">The factor value as right operand.</param>
        /// <returns>The <see cref="Duration"/> object.</returns>
        public static Duration operator *(Duration duration, double factor) {
            var milliseconds = (duration ?? Zero).timeSpan.TotalMilliseconds * factor;
            try {
                return FromTimeSpan(TimeSpan.FromMilliseconds(milliseconds));
            }
            catch (OverflowException) {
                return milliseconds > 0 ? MaxValue : MinValue;
            }
        }

        #region Inequality Operators

        /// <summary>
        /// Overloaded less-than operator to compare durations.
        /// </summary>
        /// <param name="left">The left hand operand.</param>
        /// <param name="right">The right hand operand.</param>
        /// <returns>true if the left-hand operand is less than the right-hand; otherwise false.</returns>
        public static bool operator <(Duration left, Duration right) {
            return ToMilliseconds(left) < ToMilliseconds(right);
        }

        /// <summary>
        /// Overloaded less-than operator to compare a <see cref="Duration"/> to an int.
        /// </summary>
        /// <param name="left">The left hand operand.</param>
        /// <param name="right">The right hand operand.</param>
        /// <returns>true if the left-hand operand is less than the right-hand; otherwise false.</returns>
        public static bool operator <(int left, Duration right) {
            return FromMilliseconds(left) < right;
        }

        /// <summary>
        /// Overloaded less-than operator to compare a <see cref="Duration"/> to a <see cref="TimeSpan"/>.
        /// </summary>
        /// <param name="left">The left hand operand.</param>
        /// <param name="right">The right hand operand.</param>
        /// <returns>true if the left-hand operand is less than the right-hand; otherwise false.</returns>
        public static bool operator <(TimeSpan left, Duration right) {
            return FromTimeSpan(left) < right;
        }

        /// <summary>
        /// Overloaded less-than operator to compare an int to a <see cref="Duration"/>.
        /// </summary>
        /// <param name="left">The left hand operand.</param>
        /// <param name="right">The right hand operand.</param>
        /// <returns>true if the left-hand operand is less than the right-hand; otherwise false.</returns>
        public static bool operator <(Duration left, int right) {
            return left < FromMilliseconds(right);
        }

        /// <summary>
        /// Overloaded less-than operator to compare a <see cref="Duration"/> to a <see cref="TimeSpan"/>.
        /// </summary>
        /// <param name="left">The left hand operand.</param>
        /// <param name="right">The right hand operand.</param>
        /// <returns>true if the left-hand operand is less than the right-hand; otherwise false.</returns>
        public static bool operator <(Duration left, TimeSpan right) {
            return left < FromTimeSpan(right);
        }

        /// <summary>
        /// Overloaded greater-than operator to compare durations.
        /// </summary>
        /// <param name="left">The left hand operand.</param>
        /// <param name="right">The right hand operand.</param>
        /// <returns>true if the left-hand operand is greater than the right-hand; otherwise false.</returns>
        public static bool operator >(Duration left, Duration right) {
            return ToMilliseconds(left) > ToMilliseconds(right);
        }

        /// <summary>
        /// Overloaded greater-than operator to compare a <see cref="Duration"/> to an int.
        /// </summary>
        /// <param name="left">The left hand operand.</param>
        /// <param name="right">The right hand operand.</param>
        /// <returns>true if the left-hand operand is greater than the right-hand; otherwise false.</returns>
        public static bool operator >(int left, Duration right) {
            return FromMilliseconds(left) > right;
        }

        /// <summary>
        /// Overloaded greater-than operator to compare a <see cref="Duration"/> to a <see cref="TimeSpan"/>.
        /// </summary>
        /// <param name="left">The left hand operand.</param>
        /// <param name="right">The right hand operand.</param>
        /// <returns>true if the left-hand operand is greater than the right-hand; otherwise false.</returns>
        public static bool operator >(TimeSpan left, Duration right) {
            return FromTimeSpan(left) > right;
        }

        /// <summary>
        /// Overloaded greater-than operator to compare an int to a <see cref="Duration"/>.
        /// </summary>
        /// <param name="left">The left hand operand.</param>
        /// <param name="right">The right hand operand.</param>
        /// <returns>true if the left-hand operand is greater than the right-hand; otherwise false.</returns>
        public static bool operator >(Duration left, int right) {
            return left > FromMilliseconds(right);
        }

        /// <summary>
        /// Overloaded greater-than operator to compare a <see cref="Duration"/> to a <see cref="TimeSpan"/>.
        /// </summary>
        /// <param name="left">The left hand operand.</param>
        /// <param name="right">The right hand operand.</param>
        /// <returns>true if the left-hand operand is greater than the right-hand; otherwise false.</returns>
        public static bool operator >(Duration left, TimeSpan right) {
            return left > FromTimeSpan(right);
        }

        /// <summary>
        /// Overloaded less-than-or-equal operator to compare durations.
        /// </summary>
        /// <param name="left">The left hand operand.</param>
        /// <param name="right">The right hand operand.</param>
        /// <returns>true if the left-hand operand is less than or equal to the right-hand; otherwise false.</returns>
        public static bool operator <=(Duration left, Duration right) {
            return left < right || left == right;
        }

        /// <summary>
        /// Overloaded less-than-or-equal operator to compare a <see cref="Duration"/> to an int.
        /// </summary>
        /// <param name="left">The left hand operand.</param>
        /// <param name="right">The right hand operand.</param>
        /// <returns>true if the left-hand operand is less than or equal to the right-hand; otherwise false.</returns>
        public static bool operator <=(int left, Duration right) {
            return FromMilliseconds(left) <= right;
        }

        /// <summary>
        /// Overloaded less-than-or-equal operator to compare a <see cref="Duration"/> to a <see cref="TimeSpan"/>.
        /// </summary>
        /// <param name="left">The left hand operand.</param>
        /// <param name="right">The right hand operand.</param>
        /// <returns>true if the left-hand operand is less than or equal to the right-hand; otherwise false.</returns>
        public static bool operator <=(TimeSpan left, Duration right) {
            return FromTimeSpan(left) <= right;
        }

        /// <summary>
        /// Overloaded less-than-or-equal operator to compare an int to a <see cref="Duration"/>.
        /// </summary>
        /// <param name="left">The left hand operand.</param>
        /// <param name="right">The right hand operand.</param>
        /// <returns>true if the left-hand operand is less than or equal to the right-hand; otherwise false.</returns>
        public static bool operator <=(Duration left, int right) {
            return left <= FromMilliseconds(right);
        }

        /// <summary>
        /// Overloaded less-than-or-equal operator to compare a <see cref="Duration"/> to a <see cref="TimeSpan"/>.
        /// </summary>
        /// <param name="left">The left hand operand.</param>
        /// <param name="right">The right hand operand.</param>
        /// <returns>true if the left-hand operand is less than or equal to the right-hand; otherwise false.</returns>
        public static bool operator <=(Duration left, TimeSpan right) {
            return left <= FromTimeSpan(right);
        }

        /// <summary>
        /// Overloaded greater-than-or-equal operator to compare durations.
        /// </summary>
        /// <param name="left">The left hand operand.</param>
        /// <param name="right">The right hand operand.</param>
        /// <returns>true if the left-hand operand is greater than or equal to the right-hand; otherwise false.</returns>
        public static bool operator >=(Duration left, Duration right) {
            return left > right || left == right;
        }

        /// <summary>
        /// Overloaded greater-than-or-equal operator to compare a <see cref="Duration"/> to an int.
        /// </summary>
        /// <param name="left">The left hand operand.</param>
        /// <param name="right">The right hand operand.</param>
        /// <returns>true if the left-hand operand is greater than or equal to the right-hand; otherwise false.</returns>
        public static bool operator >=(int left, Duration right) {
            return FromMilliseconds(left) >= right;
        }

        /// <summary>
        /// Overloaded greater-than-or-equal operator to compare a <see cref="Duration"/> to a <see cref="TimeSpan"/>.
        /// </summary>
        /// <param name="left">The left hand operand.</param>
        /// <param name="right">The right hand operand.</param>
        /// <returns>true if the left-hand operand is greater than or equal to the right-hand; otherwise false.</returns>
        public static bool operator >=(TimeSpan left, Duration right) {
            return FromTimeSpan(left) >= right;
        }

        /// <summary>
        /// Overloaded greater-than-or-equal operator to compare an int to a <see cref="Duration"/>.
        /// </summary>
        /// <param name="left">The left hand operand.</param>
        /// <param name="right">The right hand operand.</param>
        /// <returns>true if the left-hand operand is greater than or equal to the right-hand; otherwise false.</returns>
        public static bool operator >=(Duration left, int right) {
            return left >= FromMilliseconds(right);
        }

        /// <summary>
        /// Overloaded greater-than-or-equal operator to compare a <see cref="Duration"/> to a <see cref="TimeSpan"/>.
        /// </summary>
        /// <param name="left">The left hand operand.</param>
        /// <param name="right">The right hand operand.</param>
        /// <returns>true if the left-hand operand is greater than or equal to the right-hand; otherwise false.</returns>
        public static bool operator >=(Duration left, TimeSpan right) {
            return left >= FromTimeSpan(right);
        }

    #endregion

        #region Additive operators

        /// <summary>
        /// Overloaded binary plus operator, adding two <see cref="Duration"/> instances together.
        /// </summary>
        /// <param name="left">The first operand.</param>
        /// <param name="right">The second operand.</param>
        /// <returns>A <see cref="Duration"/> representing the sum of the two operands.</returns>
        public static Duration operator +(Duration left, Duration right) {
            return FromTimeSpan((left ?? Zero).timeSpan + (right ?? Zero).timeSpan);
        }

        /// <summary>
        /// Overloaded binary plus operator, adding one int to a <see cref="Duration"/> instance.
        /// </summary>
        /// <param name="left">The first operand.</param>
        /// <param name="right">The second operand.</param>
        /// <returns>A <see cref="Duration"/> representing the sum of the two operands.</returns>
        public static Duration operator +(int left, Duration right) {
            return FromMilliseconds(left) + right;
        }

        /// <summary>
        /// Overloaded binary plus operator, adding one <see cref="TimeSpan"/> to a <see cref="Duration"/> instance.
        /// </summary>
        /// <param name="left">The first operand.</param>
        /// <param name="right">The second operand.</param>
        /// <returns>A <see cref="Duration"/> representing the sum of the two operands.</returns>
        public static Duration operator +(TimeSpan left, Duration right) {
            return FromTimeSpan(left) + right;
        }

        /// <summary>
        /// Overloaded binary plus operator, adding one int to a <see cref="Duration"/> instance.
        /// </summary>
        /// <param name="left">The first operand.</param>
        /// <param name="right">The second operand.</param>
        /// <returns>A <see cref="Duration"/> representing the sum of the two operands.</returns>
        public static Duration operator +(Duration left, int right) {
            return left + FromMilliseconds(right);
        }

        /// <summary>
        /// Overloaded binary plus operator, adding one <see cref="TimeSpan"/> to a <see cref="Duration"/> instance.
        /// </summary>
        /// <param name="left">The first operand.</param>
        /// <param name="right">The second operand.</param>
        /// <returns>A <see cref="Duration"/> representing the sum of the two operands.</returns>
        public static Duration operator +(Duration left, TimeSpan right) {
            return left + FromTimeSpan(right);
        }

        /// <summary>
        /// Overloaded binary minus operator, subtracting two <see cref="Duration"/> instances from each other.
        /// </summary>
        /// <param name="left">The first operand.</param>
        /// <param name="right">The second operand.</param>
        /// <returns>A <see cref="Duration"/> representing the difference of the two operands.</returns>
        public static Duration operator -(Duration left, Duration right) {
            return FromTimeSpan((left ?? Zero).timeSpan - (right ?? Zero).timeSpan);
        }

        /// <summary>
        /// Overloaded binary minus operator, subtracting a <see cref="Duration"/> instance from an int.
        /// </summary>
        /// <param name="left">The first operand.</param>
        /// <param name="right">The second operand.</param>
        /// <returns>A <see cref="Duration"/> representing the difference of the two operands.</returns>
        public static Duration operator -(int left, Duration right) {
            return FromMilliseconds(left) - right;
        }

        /// <summary>
        /// Overloaded binary minus operator, subtracting a <see cref="Duration"/> instance from a <see cref="TimeSpan"/>.
        /// </summary>
        /// <param name="left">The first operand.</param>
        /// <param name="right">The second operand.</param>
        /// <returns>A <see cref="Duration"/> representing the difference of the two operands.</returns>
        public static Duration operator -(TimeSpan left, Duration right) {
            return FromTimeSpan(left) - right;
        }

        /// <summary>
        /// Overloaded binary minus operator, subtracting an int from a <see cref="Duration"/> instance.
        /// </summary>
        /// <param name="left">The first operand.</param>
        /// <param name="right">The second operand.</param>
        /// <returns>A <see cref="Duration"/> representing the difference of the two operands.</returns>
        public static Duration operator -(Duration left, int right) {
            return left - FromMilliseconds(right);
        }

        /// <summary>
        /// Overloaded binary minus operator, subtracting a <see cref="TimeSpan"/> from a <see cref="Duration"/> instance.
        /// </summary>
        /// <param name="left">The first operand.</param>
        /// <param name="right">The second operand.</param>
        /// <returns>A <see cref="Duration"/> representing the difference of the two operands.</returns>
        public static Duration operator -(Duration left, TimeSpan right) {
            return left - FromTimeSpan(right);
        }

        #endregion Additive operators

        #endregion

        #region Copy & Parse

        /// <summary>
        ///	Copy of this <see cref="Duration"/>.
        /// </summary>
        /// <param name="d">An instance of <see cref="Duration"/>.</param>
        /// <returns>A <see cref="Duration"/> that represents the an exact replica of the given instance.</returns>
        public static Duration Copy(Duration d) {
            return new Duration(d.timeSpan);
        }

        /// <summary>
        ///	Converts the string representation of a duration to its equivalent.
        /// </summary>
        /// <param name="durationString">A string containing a duration to parse.</param>
        /// <returns>A <see cref="Duration"/> that is equivalent to the duration contained in input.</returns>
        public static Duration Parse(string durationString) {
            Duration duration;
            var ex = TryParseInternal(durationString, out duration);
            if(ex != null) {
                throw ex;
            }
            return duration;
        }

        /// <summary>
        /// Converts the string representation of a duration to its equivalent
        /// without throwing an exception.
        /// </summary>
        /// <param name="durationString">A string that contains a duration to convert.</param>
        /// <param name="duration">When this method returns, contains a <see cref="Duration"/> that is equivalent
        /// to the duration contained in <paramref name="durationString"/> if the conversion succeeded, or <see langword="null"/>.</param>
        /// <returns><see langword="true"/> if the parsing was successful; otherwise <see langword="false"/>.</returns>
        public static bool TryParse(string durationString, out Duration duration) {
            return TryParseInternal(durationString, out duration) == null;
        }
        
        private static Exception TryParseInternal(string durationString, out Duration duration) {
            var originalString = durationString;
            duration = null;
            Exception exception = null;
            if(durationString == null) {
                return new ArgumentNullException("durationString");
            }
            try {
                durationString = durationString.Trim();
                int i;
                if(int.TryParse(durationString, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) {
                    duration = new Duration(i);
                }
                else if(durationString.EndsWith("ms", StringComparison.InvariantCultureIgnoreCase)) {
                    duration = new Duration(TimeSpan.FromMilliseconds(double.Parse(durationString.Substring(0, durationString.Length - 2), CultureInfo.InvariantCulture)));
                }
                else if(durationString.EndsWith("s", StringComparison.InvariantCultureIgnoreCase)) {
                    duration = new Duration(TimeSpan.FromSeconds(double.Parse(durationString.Substring(0, durationString.Length - 1), CultureInfo.InvariantCulture)));
                }
                else if(durationString.EndsWith("m", StringComparison.InvariantCultureIgnoreCase)) {
                    duration = new Duration(TimeSpan.FromMinutes(double.Parse(durationString.Substring(0, durationString.Length - 1), CultureInfo.InvariantCulture)));
                }
                else if(durationString.EndsWith("h", StringComparison.InvariantCultureIgnoreCase)) {
                    duration = new Duration(TimeSpan.FromHours(double.Parse(durationString.Substring(0, durationString.Length - 1), CultureInfo.InvariantCulture)));
                }
                else if(durationString.EndsWith("d", StringComparison.InvariantCultureIgnoreCase)) {
                    duration = new Duration(TimeSpan.FromDays(double.Parse(durationString.Substring(0, durationString.Length - 1), CultureInfo.InvariantCulture)));
                }
                else {
                    duration = new Duration(TimeSpan.Parse(originalString));
                }
            }
            catch(Exception ex) {
                exception = new FormatException("Invalid string format for duration: '" + originalString + "'.", ex);
            }
            return exception;
        }

        #endregion

        #region Type Converter

        /// <summary>
        /// Type converter for <see cref="Duration"/>.
        /// </summary>
        public class DurationConverter : System.ComponentModel.TypeConverter {
            /// <summary>
            /// Determines whether an object of <paramref name="sourceType"/> can be converted.
            /// Specifically string.
            /// </summary>
            /// <param name="context">Context information for the conversion.</param>
            /// <param name="sourceType">Type of the source.</param>
            /// <returns>True, if an object of <paramref name="sourceType"/> can be converted.</returns>
            public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType) {
                if (sourceType == typeof(string)) {
                    return true;
                }
                return base.CanConvertFrom(context, sourceType);
            }

            /// <summary>
            ///  Tries to convert the given value to a Duration instance.
            /// </summary>
            /// <param name="context">Context information for the conversion.</param>
            /// <param name="culture">Culture information.</param>
            /// <param name="value">The value to convert.</param>
            /// <returns>Resulting <see cref="Duration"/> instance.</returns>
            public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value) {
                var str = value as string;
                if(str != null) {
                    return Parse(str);
                }
                return base.ConvertFrom(context, culture, value);
            }

            /// <summary>
            ///  Converts the given value to a string.
            /// </summary>
            /// <param name="context">Context information for the conversion.</param>
            /// <param name="culture">Culture information.</param>
            /// <param name="value">The value to convert.</param>
            /// <param name="destinationType">The type to convert the value to.</param>
            /// <returns>The resulting string.</returns>
            public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
                if (destinationType == typeof(string)) {
                    return ((Duration) value).ToString("G");
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }

            /// <summary>
            /// Returns the duration standard values to be used in the UI.
            /// </summary>
            /// <param name="context">Context information for the conversion.</param>
            /// <returns>Standard values collection.</returns>
            public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context) {
                return CustomStandardValues;
            }

            /// <summary>
            /// Indicates that the standard values are supported.
            /// </summary>
            /// <param name="context">Context information for the conversion.</param>
            /// <returns>True.</returns>
            public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context) {
                return true;
            }


            /// <summary>
            /// Standard values: [100, 1000, 10000, 30000].
            /// </summary>
            public static readonly System.ComponentModel.TypeConverter.StandardValuesCollection CustomStandardValues =
                new System.ComponentModel.TypeConverter.StandardValuesCollection(new[] {
				Duration.FromMilliseconds(100),
				Duration.FromMilliseconds(1000),
				Duration.FromMilliseconds(10000),
				Duration.FromMilliseconds(30000)
			});
        }

        #endregion Type Converter
    }
}
