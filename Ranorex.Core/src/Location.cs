using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using Ranorex.Core;

namespace Ranorex
{
    /// <summary>
    /// A spot inside an element: a fixed pixel position ("45;32"), a proportional position
    /// (".25;.5", or a named one like "Center"), or a spot inside an image found in the element.
    /// The origin is the top-left corner of the element.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(LocationConverter))]
    public sealed class Location : IEquatable<Location>
    {
        public static readonly Location UpperLeft = new Location(0.0, 0.0);
        public static readonly Location UpperCenter = new Location(0.5, 0.0);
        public static readonly Location UpperRight = new Location(1.0, 0.0);
        public static readonly Location CenterLeft = new Location(0.0, 0.5);
        public static readonly Location Center = new Location(0.5, 0.5);
        public static readonly Location CenterRight = new Location(1.0, 0.5);
        public static readonly Location LowerLeft = new Location(0.0, 1.0);
        public static readonly Location LowerCenter = new Location(0.5, 1.0);
        public static readonly Location LowerRight = new Location(1.0, 1.0);

        private static readonly string[] Names =
            { "UpperLeft", "UpperCenter", "UpperRight", "CenterLeft", "Center", "CenterRight", "LowerLeft", "LowerCenter", "LowerRight" };
        private static readonly Location[] NamedLocations =
            { UpperLeft, UpperCenter, UpperRight, CenterLeft, Center, CenterRight, LowerLeft, LowerCenter, LowerRight };

        private readonly Point fixedLocation;
        private readonly PointF proportionalLocation;
        private readonly CompressedImage feature;
        private readonly Location featureLocation;

        public Location(Point location)
        {
            IsFixed = true;
            fixedLocation = location;
        }

        public Location(int x, int y)
            : this(new Point(x, y))
        {
        }

        /// <summary>A proportional location; (0, 0) is the upper left, (1, 1) the lower right corner.</summary>
        public Location(double x, double y)
        {
            proportionalLocation = new PointF((float)x, (float)y);
        }

        /// <summary>A location inside the image <paramref name="feature"/> as found in the element.</summary>
        public Location(CompressedImage feature, Location location, Imaging.FindOptions options)
        {
            this.feature = feature ?? throw new ArgumentNullException(nameof(feature));
            featureLocation = location ?? Center;
            FeatureOptions = options ?? Imaging.FindOptions.Default;
        }

        public bool IsFixed { get; }

        public bool IsImageBased
        {
            get { return feature != null; }
        }

        /// <summary>Gets whether the location is relative to the element's size (neither fixed nor image based).</summary>
        public bool IsProportional
        {
            get { return !IsFixed && !IsImageBased; }
        }

        /// <summary>Gets the position inside a rectangle, relative to its upper left corner.</summary>
        public Point GetLocationForRect(Rectangle rectangle)
        {
            return GetLocationInRectangle(rectangle.Size);
        }

        /// <summary>Gets the pixel position of a fixed location.</summary>
        public Point FixedLocation
        {
            get { return fixedLocation; }
        }

        /// <summary>Gets the relative position of a proportional location.</summary>
        public PointF ProportionalLocation
        {
            get { return proportionalLocation; }
        }

        /// <summary>Gets or sets the options used to find the image of an image based location.</summary>
        public Imaging.FindOptions FeatureOptions { get; set; }

        /// <summary>Gets the position inside the element, relative to its upper left corner.</summary>
        public Point GetElementLocation(Element element)
        {
            return GetElementLocation(element, true);
        }

        /// <summary>Gets the position inside the element, relative to its upper left corner.</summary>
        /// <param name="element">The element.</param>
        /// <param name="throwIfImageNotFound">For an image based location: throw if the image is not found
        /// (otherwise the center of the element is used).</param>
        public Point GetElementLocation(Element element, bool throwIfImageNotFound)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));

            if (IsImageBased)
            {
                Imaging.Match match;
                if (Imaging.TryFindSingle(element, feature, FeatureOptions, out match))
                {
                    var inner = featureLocation.GetLocationInRectangle(match.Size);
                    return new Point(match.Location.X + inner.X, match.Location.Y + inner.Y);
                }
                if (throwIfImageNotFound)
                    Imaging.FindSingle(element, feature, FeatureOptions);
                return Center.GetLocationInRectangle(element.ScreenRectangle.Size);
            }

            return GetLocationInRectangle(element.ScreenRectangle.Size);
        }

        /// <summary>Gets the position on the screen.</summary>
        public Point GetScreenLocation(Element element)
        {
            var inner = GetElementLocation(element);
            var rect = element.ScreenRectangle;
            return new Point(rect.X + inner.X, rect.Y + inner.Y);
        }

        private Point GetLocationInRectangle(Size size)
        {
            if (IsFixed)
                return fixedLocation;
            return new Point(
                (int)Math.Round(Math.Min(proportionalLocation.X * size.Width, Math.Max(size.Width - 1, 0))),
                (int)Math.Round(Math.Min(proportionalLocation.Y * size.Height, Math.Max(size.Height - 1, 0))));
        }

        public static Location Parse(string value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            var s = value.Trim();
            for (var i = 0; i < Names.Length; i++)
            {
                if (string.Equals(Names[i], s, StringComparison.OrdinalIgnoreCase))
                    return NamedLocations[i];
            }

            var parts = s.Split(';');
            if (parts.Length == 2)
            {
                int x, y;
                if (int.TryParse(parts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out x)
                    && int.TryParse(parts[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out y))
                    return new Location(x, y);

                double dx, dy;
                if (double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out dx)
                    && double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out dy))
                    return new Location(dx, dy);
            }

            throw new FormatException("Cannot parse Location from given string '" + value + "'.");
        }

        public static bool TryParse(string value, out Location location)
        {
            try
            {
                location = Parse(value);
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentNullException)
            {
                location = null;
                return false;
            }
        }

        public override string ToString()
        {
            if (IsImageBased)
                return featureLocation.ToString();
            if (IsFixed)
                return fixedLocation.X.ToString(CultureInfo.InvariantCulture) + ";" + fixedLocation.Y.ToString(CultureInfo.InvariantCulture);
            for (var i = 0; i < NamedLocations.Length; i++)
            {
                if (Equals(NamedLocations[i]))
                    return Names[i];
            }
            return proportionalLocation.X.ToString("0.0##", CultureInfo.InvariantCulture).TrimStart('0') + ";"
                + proportionalLocation.Y.ToString("0.0##", CultureInfo.InvariantCulture).TrimStart('0');
        }

        public bool Equals(Location other)
        {
            if (ReferenceEquals(other, null))
                return false;
            return other.IsFixed == IsFixed && other.fixedLocation == fixedLocation
                && other.proportionalLocation == proportionalLocation
                && ReferenceEquals(other.feature, feature) && Equals(other.featureLocation, featureLocation);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Location);
        }

        public override int GetHashCode()
        {
            return IsFixed ? fixedLocation.GetHashCode() : proportionalLocation.GetHashCode();
        }

        /// <summary>
        /// Converts locations from and to strings and offers the named locations for selection.
        /// </summary>
        public class LocationConverter : TypeConverter
        {
            /// <summary>Standard values: the named locations.</summary>
            public static readonly StandardValuesCollection CustomStandardValues = new StandardValuesCollection(NamedLocations);

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                var str = value as string;
                return str != null ? Parse(str) : base.ConvertFrom(context, culture, value);
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string) && value is Location)
                    return value.ToString();
                return base.ConvertTo(context, culture, value, destinationType);
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return CustomStandardValues;
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
        }
    }
}
