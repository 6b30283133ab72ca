using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Recorder.Touch
{
    /// <summary>
    /// Completely describes a gesture direction in a flexible way.
    /// </summary>
    [Serializable, TypeConverter(typeof(GestureDirection.GestureDirectionConverter))]
    public struct GestureDirection
    {
        /// <summary>
        /// The angle of direction right in degrees.
        /// </summary>
        internal const double RightAngle = 0;

        /// <summary>
        /// The angle of direction down in degrees.
        /// </summary>
        internal const double DownAngle = 90;

        /// <summary>
        /// The angle of direction left in degrees.
        /// </summary>
        internal const double LeftAngle = 180;

        /// <summary>
        /// The angle of direction up in degrees.
        /// </summary>
        internal const double UpAngle = 270;

        /// <summary>
        /// The angle of the gesture direction in degrees.
        /// </summary>
        public readonly double Angle;

        /// <summary>
        /// Gets the list of common directions
        /// </summary>
        /// <value>The common directions.</value>
        internal static IEnumerable<GestureDirection> CommonDirections
        {
            get
            {
                return new GestureDirection[]
                {
                    GestureDirection.Right, 
                    GestureDirection.Down, 
                    GestureDirection.Left, 
                    GestureDirection.Up, 
                    new GestureDirection(45),
                    new GestureDirection(135),
                    new GestureDirection(225),
                    new GestureDirection(315)
                };
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GestureDirection"/> struct
        /// based upon the given angle in degrees.
        /// </summary>
        /// <param name="angle">The angle defining the gesture direction.</param>
        public GestureDirection(double angle)
        {
            this.Angle = angle;
        }

        /// <summary>
        /// Converts the gesture direction into a user-friendly string representation.
        /// </summary>
        /// <returns>A user-friendly string representation of the direction.</returns>
        public override string ToString()
        {
            if (this.Angle == RightAngle) return "Right (0°)";
            if (this.Angle == DownAngle) return "Down (90°)";
            if (this.Angle == LeftAngle) return "Left (180°)";
            if (this.Angle == UpAngle) return "Up (270°)";
            return string.Format(CultureInfo.InvariantCulture, "{0:0.#°}", this.Angle);
        }

        /// <summary>
        /// Converts a string to a <see cref="GestureDirection"/> value.
        /// </summary>
        /// <param name="value">A string representation of the gesture direction.</param>
        /// <returns>The <see cref="GestureDirection"/> created from the string.</returns>
        internal static GestureDirection Parse(string value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (value.Trim().Length <= 0)
                throw new ArgumentException("Cannot parse gesture direction.", "value");

            value = value.Trim().ToLowerInvariant();

            if (value == "right") return GestureDirection.Right;
            if (value == "down") return GestureDirection.Down;
            if (value == "left") return GestureDirection.Left;
            if (value == "up") return GestureDirection.Up;

            // remove "degrees symbol directionnames and brackets
            value = value.Replace("(", string.Empty).Replace(")", string.Empty)
                .Replace("°", string.Empty).Replace(" ", string.Empty).Replace("right", string.Empty).Replace("down", string.Empty).Replace("left", string.Empty).Replace("up", string.Empty);
            return new GestureDirection(double.Parse(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Reflection helper function.
        /// </summary>
        /// <param name="s">A string representation of the gesture direction.</param>
        /// <returns>The <see cref="GestureDirection"/> created from the string.</returns>
        private static object ParseReturningObject(string s)
        {
            return Parse(s);
        }

        /// <summary>
        /// Upward gesture direction.
        /// </summary>
        public static readonly GestureDirection Up = new GestureDirection(UpAngle);

        /// <summary>
        /// Rightward gesture direction.
        /// </summary>
        public static readonly GestureDirection Right = new GestureDirection(RightAngle);

        /// <summary>
        /// Downward gesture direction.
        /// </summary>
        public static readonly GestureDirection Down = new GestureDirection(DownAngle);

        /// <summary>
        /// Leftward gesture direction.
        /// </summary>
        public static readonly GestureDirection Left = new GestureDirection(LeftAngle);

        /// <summary>
        /// Performs an implicit conversion from <see cref="GestureDirection"/> to <see cref="System.Double"/>,
        /// converting to the angle it represents.
        /// </summary>
        /// <param name="dir">The <see cref="GestureDirection"/>.</param>
        /// <returns>the angle of the vector.</returns>
        public static implicit operator double(GestureDirection dir)
        {
            return dir.Angle;
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="System.Double"/> to <see cref="GestureDirection"/>,
        /// converting the double value by interpreting it as the angle of the vector in degrees (right=0; down=90; left=180; up=270).
        /// </summary>
        /// <param name="angle">The angle of the vector to create (0 means right; 90 means down; 180 means left; 270 means up).</param>
        /// <returns>The resulting GestureDirection.</returns>
        public static implicit operator GestureDirection(double angle)
        {
            return GestureDirection.FromDegrees(angle);
        }

        /// <summary>
        /// Converts the specified angle in degrees to a <see cref="GestureDirection"/>.
        /// </summary>
        /// <param name="angle">Gesture direction angle in degrees.</param>
        /// <returns>The <see cref="GestureDirection"/> represented by the angle.</returns>
        public static GestureDirection FromDegrees(double angle)
        {
            return new GestureDirection(angle);
        }

        /// <summary>
        /// Provides the conversion between string and gesture direction objects.
        /// </summary>
        public class GestureDirectionConverter : ExpandableObjectConverter
        {
            /// <summary>
            /// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
            /// </summary>
            /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
            /// <param name="sourceType">A <see cref="T:System.Type"/> that represents the type you want to convert from.</param>
            /// <returns>
            /// true if this converter can perform the conversion; otherwise, false.
            /// </returns>
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return (sourceType == typeof(string)) || base.CanConvertFrom(sourceType);
            }

            /// <summary>
            /// Converts the given object to the type of this converter, using the specified context and culture information.
            /// </summary>
            /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
            /// <param name="culture">The <see cref="T:System.Globalization.CultureInfo"/> to use as the current culture.</param>
            /// <param name="value">The <see cref="T:System.Object"/> to convert.</param>
            /// <returns>
            /// An <see cref="T:System.Object"/> that represents the converted value.
            /// </returns>
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                string strVal = value as string;
                if (strVal == null)
                {
                    return base.ConvertFrom(value);
                }
                return GestureDirection.Parse(strVal);
            }

            /// <summary>
            /// Returns a collection of standard values for the data type this validator is designed for.
            /// </summary>
            /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
            /// <returns>
            /// A collection of standard values for the data type this validator is designed for, or null if the data type does not support a standard set of values.
            /// </returns>
            public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new StandardValuesCollection(new List<GestureDirection>(CommonDirections));
            }

            /// <summary>
            /// Returns whether this object supports a standard set of values that can be picked from a list.
            /// </summary>
            /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/>  that provides a format context.</param>
            /// <returns>
            /// Always true.
            /// </returns>
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// Indicates whether this instance can convert to.
            /// </summary>
            /// <param name="context">The context.</param>
            /// <param name="destinationType">Type of the destination.</param>
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return base.CanConvertTo(context, destinationType);
            }
        }
    }

    /// <summary>
    /// Describes touch gestures for swiping and dragging.
    /// </summary>
    [Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
    public class SwipeEvent
    {
        internal static readonly Duration DefaultSwipeDuration = Duration.FromMilliseconds(500);

        internal const int DefaultSteps = 0;
        internal const int DefaultDistance = 100;

        private Location elementLocation;

        /// <summary>
        /// Initializes a new instance of the <see cref="SwipeEvent"/> class.
        /// </summary>
        /// <param name="location">The start location.</param>
        /// <param name="direction">The direction.</param>
        /// <param name="distance">The distance.</param>
        /// <param name="swipeDuration">Duration of the swipe.</param>
        /// <param name="steps">The steps.</param>
        public SwipeEvent(Location location, GestureDirection direction, Distance distance, Duration swipeDuration, int steps)
        {
            ElementLocation = location;
            GestureDirection = direction;
            SwipeDuration = swipeDuration;
            Distance = distance;
            Steps = steps;
        }

        /// <summary>
        /// Gets or sets the start location of the swipe.
        /// </summary>
        public Location ElementLocation
        {
            get { return elementLocation ?? Location.Center; }
            private set { elementLocation = value; }
        }

        /// <summary>
        /// Gets or sets the direction of the swipe.
        /// </summary>
        public GestureDirection GestureDirection { get; private set; }

        /// <summary>
        /// Gets or sets the swipe duration.
        /// </summary>
        public Duration SwipeDuration { get; set; }

        /// <summary>
        /// Gets or sets the distance of the swipe.
        /// </summary>
        public Distance Distance { get; private set; }

        /// <summary>
        /// Gets the number of intermediate steps of the swipe gesture command.
        /// </summary>
        public int Steps { get; private set; }
    }

}
