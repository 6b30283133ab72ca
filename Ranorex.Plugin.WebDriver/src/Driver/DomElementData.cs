/*
 * Holds the data captured for one DOM element and works out its on-screen rectangle. The data sits
 * in case-insensitive dictionaries plus a list of child elements. The rectangle is read lazily
 * from the "rect" entry of Properties and passed through a DomElementScalingStrategy. Create picks
 * that strategy from global attributes: a mobile browser gets MobileBrowserScalingStrategy, which
 * multiplies by the device pixel ratio, and anything else gets the shared identity strategy.
 * TryGetFromDictionaries searches several attribute dictionaries in order and normalizes
 * attributes that carry no value into "True"/"False" strings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Plugin.Extensions;
using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Libs;
using Ranorex.Libs.Collections;

namespace Ranorex.Plugin.Driver
{
    internal sealed class DomElementData
    {
        /// <summary>
        /// The initial dictionaries ignore key case, so "Rect" and "rect" find the same entry. A
        /// dictionary assigned through a setter keeps whatever comparer it was built with.
        /// </summary>
        public Dictionary<string, object> Meta { get; set; } = new CaseInsensitiveDictionary<object>();
        public Dictionary<string, object> Properties { get; set; } = new CaseInsensitiveDictionary<object>();
        public Dictionary<string, object> RanorexProperties { get; set; } = new CaseInsensitiveDictionary<object>();
        public Dictionary<string, object> Attributes { get; set; } = new CaseInsensitiveDictionary<object>();
        public List<DomElementData> Children { get; set; } = new List<DomElementData>();

        /// <summary>
        /// The value is computed once, on first read, and then cached. Changing Properties["rect"]
        /// afterwards does not change it.
        /// </summary>
        public Rectangle ElementRectangle => rect.Value;

        public DomElementData()
        {
            scalingStrategy = DomElementScalingStrategy.Default;
            // The Lazy only defers InitRect, so the chained constructor can still replace
            // scalingStrategy before the rectangle is first computed.
            rect = new Lazy<Rectangle>(InitRect);
        }

        public DomElementData(DomElementScalingStrategy scalingStrategy) : this()
        {
            this.scalingStrategy = scalingStrategy.CheckNotNull(nameof(scalingStrategy));
        }

        /// <summary>
        /// The first dictionary that contains the key decides the result, even when its value is
        /// null, and later dictionaries are not consulted. Valueless attributes (per
        /// WebPlugin.IsValuelessAttribute) are normalized and other keys return the raw value.
        /// </summary>
        public static object TryGetFromDictionaries(Name key, params Dictionary<string, object>[] dicts)
        {
            foreach (var dict in dicts)
            {
                var value = default(object);
                if (!dict.TryGetValue(key.Value, out value))
                {
                    continue;
                }

                if (WebPlugin.IsValuelessAttribute(key.Value))
                {
                    var sValue = (string)value;
                    // For "disabled", a value of "false" still gives "True", because only presence
                    // with a non-null value counts.
                    if (key.Value == "disabled")
                    {
                        // disabled is true, if it is present, doesn't matter if it's explicitly set to false.
                        return value != null ? "True" : "False";
                    }

                    // Other valueless attributes give "False" for null or "" and otherwise return
                    // the stored value unchanged.
                    return string.IsNullOrEmpty(sValue)
                        ? "False"
                        : value;
                }
                else
                {
                    return value;
                }
            }

            // No dictionary had the key: valueless attributes read as absent ("False"), and other
            // keys give null.
            return WebPlugin.IsValuelessAttribute(key.Value) ? "False" : null;
        }

        private readonly DomElementScalingStrategy scalingStrategy;
        private Lazy<Rectangle> rect;

        /// <summary>
        /// A missing or non-string "rect" gives Rectangle.Empty without scaling. Otherwise the
        /// string is parsed with ToRectangle and then scaled.
        /// </summary>
        private Rectangle InitRect()
        {
            var rectString = Properties.TryGet("rect") as string;
            return rectString != null
                ? scalingStrategy.Scale(rectString.ToRectangle())
                : Rectangle.Empty;
        }
    }

    /// <summary>
    /// Maps a rectangle taken from the DOM to screen coordinates. The global attributes are kept
    /// for subclasses.
    /// </summary>
    internal abstract class DomElementScalingStrategy
    {
        protected IDictionary<string, object> globalAttributes;

        private class DefaultScalingStrategy : DomElementScalingStrategy
        {
            public DefaultScalingStrategy()
                : base(new Dictionary<string, object>())
            {
            }

            public override Rectangle Scale(Rectangle sourceRectangle)
            {
                return sourceRectangle;
            }
        }
        /// <summary>
        /// One shared identity instance, used by every DomElementData built without an explicit
        /// strategy.
        /// </summary>
        public static DomElementScalingStrategy Default = new DefaultScalingStrategy();

        public abstract Rectangle Scale(Rectangle sourceRectangle);

        /// <summary>
        /// globalAttributes must contain "mobileBrowser" as a bool, since the indexer and the cast
        /// throw otherwise. True selects pixel-ratio scaling and false returns Default.
        /// </summary>
        public static DomElementScalingStrategy Create(IDictionary<string, object> globalAttributes)
        {
            if ((bool)globalAttributes["mobileBrowser"])
            {
                return new MobileBrowserScalingStrategy(globalAttributes);
            }

            return Default;
        }

        protected DomElementScalingStrategy(IDictionary<string, object> globalAttributes)
        {
            this.globalAttributes = globalAttributes;
        }
    }

    /// <summary>
    /// On Android the coordinates in the DOM are expressed in CSS pixel values, thus we have to up-scale
    /// the element rectangles when capturing.
    /// </summary>
    internal sealed class MobileBrowserScalingStrategy : DomElementScalingStrategy
    {
        private readonly double devicePixelRatio;

        public MobileBrowserScalingStrategy(IDictionary<string, object> globalAttributes)
            : base(globalAttributes)
        {
            devicePixelRatio = GetDevicePixelRatio(globalAttributes);
        }

        /// <summary>
        /// Each field is multiplied and then truncated by the int cast. With a ratio of 2.625, (10,
        /// 20, 100, 40) becomes (26, 52, 262, 105).
        /// </summary>
        public override Rectangle Scale(Rectangle sourceRectangle)
        {
            return new Rectangle(
                (int)(sourceRectangle.X * devicePixelRatio),
                (int)(sourceRectangle.Y * devicePixelRatio),
                (int)(sourceRectangle.Width * devicePixelRatio),
                (int)(sourceRectangle.Height * devicePixelRatio));
        }

        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// A missing "devicePixelRatio" gives 1.0, which leaves rectangles unscaled.
        /// </summary>
        private static double GetDevicePixelRatio(IDictionary<string, object> globalAttributes)
        {
            var defaultDevicePixelRatio = 1.0d;
            if (!globalAttributes.TryGetValue("devicePixelRatio", out var value))
            {
                return defaultDevicePixelRatio;
            }

            try
            {
                // The invariant culture makes a string such as "2.5" parse with a dot regardless
                // of the machine's locale.
                return Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                // A value that cannot be converted is logged and replaced by 1.0 instead of
                // failing construction.
                logger.Error(ex, "Failed to obtain device pixel Ratio.");
                return defaultDevicePixelRatio;
            }
        }
    }
}
