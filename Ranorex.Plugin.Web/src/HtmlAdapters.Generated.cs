using System;
using System.Windows.Forms;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
    /// <summary>
    /// Adapter class wrapping the HTML THTag tag.
    /// </summary>
    /// <remarks>
    /// Represents HTML table header cell value.
    /// </remarks>
	public class ThTag : WebElement
	{
		// inherited constructor
		protected ThTag() : base() {}
		// inherited constructor
		public ThTag(Element element) : base(element) {}

		#region Element Properties

		/// <summary>
		/// Gets the abbreviation of the cell.
		/// </summary>
		/// <value>Returns the abbreviation of the cell.</value>
		public virtual string Abbr
		{
			get
			{
				return GetAttributeValue<string>("abbr");
			}
            set
			{
				Element.SetAttributeValue("abbr", value);
			}
		}

		/// <summary>
		/// Gets the alignment of the cell.
		/// </summary>
		/// <value>Returns the alignment of the cell.</value>
		public virtual string Align
		{
			get
			{
				return GetAttributeValue<string>("align");
			}
            set
			{
				Element.SetAttributeValue("align", value);
			}
		}

		/// <summary>
		/// Gets the axis of the cell.
		/// </summary>
		/// <value>Returns the axis of the cell.</value>
		public virtual string Axis
		{
			get
			{
				return GetAttributeValue<string>("axis");
			}
            set
			{
				Element.SetAttributeValue("axis", value);
			}
		}

		/// <summary>
		/// Gets how many columns this cell should span over.
		/// </summary>
		/// <value>Returns how many columns this cell should span over.</value>
		public virtual string Colspan
		{
			get
			{
				return GetAttributeValue<string>("colspan");
			}
            set
			{
				Element.SetAttributeValue("colspan", value);
			}
		}

		/// <summary>
		/// Gets the headers of the cell.
		/// </summary>
		/// <value>Returns the headers of the cell.</value>
		public virtual string Headers
		{
			get
			{
				return GetAttributeValue<string>("headers");
			}
            set
			{
				Element.SetAttributeValue("headers", value);
			}
		}

		/// <summary>
		/// Gets the height of the cell.
		/// </summary>
		/// <value>Returns the height of the cell.</value>
		public virtual string Height
		{
			get
			{
				return GetAttributeValue<string>("height");
			}
            set
			{
				Element.SetAttributeValue("height", value);
			}
		}

		/// <summary>
		/// Gets how many rows this cell should span over.
		/// </summary>
		/// <value>Returns how many rows this cell should span over.</value>
		public virtual string Rowspan
		{
			get
			{
				return GetAttributeValue<string>("rowspan");
			}
            set
			{
				Element.SetAttributeValue("rowspan", value);
			}
		}

		/// <summary>
		/// Gets the scope of the cell.
		/// </summary>
		/// <value>Returns the scope of the cell.</value>
		public virtual string Scope
		{
			get
			{
				return GetAttributeValue<string>("scope");
			}
            set
			{
				Element.SetAttributeValue("scope", value);
			}
		}

		/// <summary>
		/// Gets the title of the cell.
		/// </summary>
		/// <value>Returns the title of the cell.</value>
		public virtual string Title
		{
			get
			{
				return GetAttributeValue<string>("title");
			}
            set
			{
				Element.SetAttributeValue("title", value);
			}
		}

		/// <summary>
		/// Gets the vertical alignment of the cell.
		/// </summary>
		/// <value>Returns the vertical alignment of the cell.</value>
		public virtual string Valign
		{
			get
			{
				return GetAttributeValue<string>("valign");
			}
            set
			{
				Element.SetAttributeValue("valign", value);
			}
		}

		/// <summary>
		/// Gets the width of the cell.
		/// </summary>
		/// <value>Returns the width of the cell.</value>
		public virtual string Width
		{
			get
			{
				return GetAttributeValue<string>("width");
			}
            set
			{
				Element.SetAttributeValue("width", value);
			}
		}

		#endregion
		protected override string[] RequiredCapabilities { get { return new string[] { "thtag" }; } }
        #region Operator overloads

        public static implicit operator ThTag(string path)
        {
            return FromPath(path);
        }
        public static ThTag FromPath(string path)
        {
            return new ThTag(Ranorex.Core.Element.FromPath(path));
        }
        public static implicit operator ThTag(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }
        public static ThTag FromElement(Ranorex.Core.Element element)
        {
            return new ThTag(element);
        }
        #endregion
	}
}

namespace Ranorex
{
    /// <summary>
    /// Adapter class wrapping the HTML TimeTag tag.
    /// </summary>
    /// <remarks>
    /// Represents HTML date/time.
    /// </remarks>
	public class TimeTag : WebElement
	{
		// inherited constructor
		protected TimeTag() : base() {}
		// inherited constructor
		public TimeTag(Element element) : base(element) {}

		#region Element Properties

		/// <summary>
		/// Gets the date and time of the element in ISO 8601 format.
		/// </summary>
		/// <value>Returns the date and time of the element in ISO 8601 format.</value>
		public virtual string DateTime
		{
			get
			{
				return GetAttributeValue<string>("datetime");
			}
            set
			{
				Element.SetAttributeValue("datetime", value);
			}
		}

		/// <summary>
		/// Gets the title of the element.
		/// </summary>
		/// <value>Returns the title of the element.</value>
		public virtual string Title
		{
			get
			{
				return GetAttributeValue<string>("title");
			}
            set
			{
				Element.SetAttributeValue("title", value);
			}
		}

		#endregion
		protected override string[] RequiredCapabilities { get { return new string[] { "timetag" }; } }
        #region Operator overloads

        public static implicit operator TimeTag(string path)
        {
            return FromPath(path);
        }
        public static TimeTag FromPath(string path)
        {
            return new TimeTag(Ranorex.Core.Element.FromPath(path));
        }
        public static implicit operator TimeTag(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }
        public static TimeTag FromElement(Ranorex.Core.Element element)
        {
            return new TimeTag(element);
        }
        #endregion
	}
}

namespace Ranorex
{
    /// <summary>
    /// Adapter class wrapping the HTML TitleTag tag.
    /// </summary>
    /// <remarks>
    /// Represents HTML document title.
    /// </remarks>
	public class TitleTag : WebElement
	{
		// inherited constructor
		protected TitleTag() : base() {}
		// inherited constructor
		public TitleTag(Element element) : base(element) {}

		#region Element Properties

		#endregion
		protected override string[] RequiredCapabilities { get { return new string[] { "titletag" }; } }
        #region Operator overloads

        public static implicit operator TitleTag(string path)
        {
            return FromPath(path);
        }
        public static TitleTag FromPath(string path)
        {
            return new TitleTag(Ranorex.Core.Element.FromPath(path));
        }
        public static implicit operator TitleTag(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }
        public static TitleTag FromElement(Ranorex.Core.Element element)
        {
            return new TitleTag(element);
        }
        #endregion
	}
}

namespace Ranorex
{
    /// <summary>
    /// Adapter class wrapping the HTML TrackTag tag.
    /// </summary>
    /// <remarks>
    /// Represents HTML text track for media elements.
    /// </remarks>
	public class TrackTag : Adapter
	{
		// inherited constructor
		protected TrackTag() : base() {}
		// inherited constructor
		public TrackTag(Element element) : base(element) {}

		#region Element Properties

		/// <summary>
		/// Gets the track is set as the default track.
		/// </summary>
		/// <value>Returns the track is set as the default track.</value>
		public virtual string Default
		{
			get
			{
				return GetAttributeValue<string>("default");
			}
            set
			{
				Element.SetAttributeValue("default", value);
			}
		}

		/// <summary>
		/// Gets the kind of text track.
		/// </summary>
		/// <value>Returns the kind of text track.</value>
		public virtual string Kind
		{
			get
			{
				return GetAttributeValue<string>("kind");
			}
            set
			{
				Element.SetAttributeValue("kind", value);
			}
		}

		/// <summary>
		/// Gets the title of the text track.
		/// </summary>
		/// <value>Returns the title of the text track.</value>
		public virtual string Label
		{
			get
			{
				return GetAttributeValue<string>("label");
			}
            set
			{
				Element.SetAttributeValue("label", value);
			}
		}

		/// <summary>
		/// Gets the url of the track file.
		/// </summary>
		/// <value>Returns the url of the track file.</value>
		public virtual string Src
		{
			get
			{
				return GetAttributeValue<string>("src");
			}
            set
			{
				Element.SetAttributeValue("src", value);
			}
		}

		/// <summary>
		/// Gets the language of the text track.
		/// </summary>
		/// <value>Returns the language of the text track.</value>
		public virtual string SrcLang
		{
			get
			{
				return GetAttributeValue<string>("srclang");
			}
            set
			{
				Element.SetAttributeValue("srclang", value);
			}
		}

		/// <summary>
		/// Gets a description of the track.
		/// </summary>
		/// <value>Returns a description of the track.</value>
		public virtual string Title
		{
			get
			{
				return GetAttributeValue<string>("title");
			}
            set
			{
				Element.SetAttributeValue("title", value);
			}
		}

		#endregion
		protected override string[] RequiredCapabilities { get { return new string[] { "tracktag" }; } }
        #region Operator overloads

        public static implicit operator TrackTag(string path)
        {
            return FromPath(path);
        }
        public static TrackTag FromPath(string path)
        {
            return new TrackTag(Ranorex.Core.Element.FromPath(path));
        }
        public static implicit operator TrackTag(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }
        public static TrackTag FromElement(Ranorex.Core.Element element)
        {
            return new TrackTag(element);
        }
        #endregion
	}
}

namespace Ranorex
{
    /// <summary>
    /// Adapter class wrapping the HTML TrefTag tag.
    /// </summary>
    /// <remarks>
    /// Represents HTML text reference definition.
    /// </remarks>
	public class TrefTag : Adapter
	{
		// inherited constructor
		protected TrefTag() : base() {}
		// inherited constructor
		public TrefTag(Element element) : base(element) {}

		#region Element Properties

		#endregion
		protected override string[] RequiredCapabilities { get { return new string[] { "treftag" }; } }
        #region Operator overloads

        public static implicit operator TrefTag(string path)
        {
            return FromPath(path);
        }
        public static TrefTag FromPath(string path)
        {
            return new TrefTag(Ranorex.Core.Element.FromPath(path));
        }
        public static implicit operator TrefTag(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }
        public static TrefTag FromElement(Ranorex.Core.Element element)
        {
            return new TrefTag(element);
        }
        #endregion
	}
}

namespace Ranorex
{
    /// <summary>
    /// Adapter class wrapping the HTML TrTag tag.
    /// </summary>
    /// <remarks>
    /// Represents HTML table row.
    /// </remarks>
	public class TrTag : WebElement
	{
		// inherited constructor
		protected TrTag() : base() {}
		// inherited constructor
		public TrTag(Element element) : base(element) {}

		#region Element Properties

		/// <summary>
		/// Gets the alignment of the row.
		/// </summary>
		/// <value>Returns the alignment of the row.</value>
		public virtual string Align
		{
			get
			{
				return GetAttributeValue<string>("align");
			}
            set
			{
				Element.SetAttributeValue("align", value);
			}
		}

		/// <summary>
		/// Gets the title of the row.
		/// </summary>
		/// <value>Returns the title of the row.</value>
		public virtual string Title
		{
			get
			{
				return GetAttributeValue<string>("title");
			}
            set
			{
				Element.SetAttributeValue("title", value);
			}
		}

		/// <summary>
		/// Gets the vertical alignment of the row.
		/// </summary>
		/// <value>Returns the vertical alignment of the row.</value>
		public virtual string Valign
		{
			get
			{
				return GetAttributeValue<string>("valign");
			}
            set
			{
				Element.SetAttributeValue("valign", value);
			}
		}

		#endregion
		protected override string[] RequiredCapabilities { get { return new string[] { "trtag" }; } }
        #region Operator overloads

        public static implicit operator TrTag(string path)
        {
            return FromPath(path);
        }
        public static TrTag FromPath(string path)
        {
            return new TrTag(Ranorex.Core.Element.FromPath(path));
        }
        public static implicit operator TrTag(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }
        public static TrTag FromElement(Ranorex.Core.Element element)
        {
            return new TrTag(element);
        }
        #endregion
	}
}

namespace Ranorex
{
    /// <summary>
    /// Adapter class wrapping the HTML TspanTag tag.
    /// </summary>
    /// <remarks>
    /// Represents SVG text span.
    /// </remarks>
	public class TspanTag : Adapter
	{
		// inherited constructor
		protected TspanTag() : base() {}
		// inherited constructor
		public TspanTag(Element element) : base(element) {}

		#region Element Properties

		#endregion
		protected override string[] RequiredCapabilities { get { return new string[] { "tspantag" }; } }
        #region Operator overloads

        public static implicit operator TspanTag(string path)
        {
            return FromPath(path);
        }
        public static TspanTag FromPath(string path)
        {
            return new TspanTag(Ranorex.Core.Element.FromPath(path));
        }
        public static implicit operator TspanTag(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }
        public static TspanTag FromElement(Ranorex.Core.Element element)
        {
            return new TspanTag(element);
        }
        #endregion
	}
}

namespace Ranorex
{
    /// <summary>
    /// Adapter class wrapping the HTML TtTag tag.
    /// </summary>
    /// <remarks>
    /// Represents HTML teletype.
    /// </remarks>
	public class TtTag : WebElement
	{
		// inherited constructor
		protected TtTag() : base() {}
		// inherited constructor
		public TtTag(Element element) : base(element) {}

		#region Element Properties

		/// <summary>
		/// Gets the title of the element.
		/// </summary>
		/// <value>Returns the title of the element.</value>
		public virtual string Title
		{
			get
			{
				return GetAttributeValue<string>("title");
			}
            set
			{
				Element.SetAttributeValue("title", value);
			}
		}

		#endregion
		protected override string[] RequiredCapabilities { get { return new string[] { "tttag" }; } }
        #region Operator overloads

        public static implicit operator TtTag(string path)
        {
            return FromPath(path);
        }
        public static TtTag FromPath(string path)
        {
            return new TtTag(Ranorex.Core.Element.FromPath(path));
        }
        public static implicit operator TtTag(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }
        public static TtTag FromElement(Ranorex.Core.Element element)
        {
            return new TtTag(element);
        }
        #endregion
	}
}

namespace Ranorex
{
    /// <summary>
    /// Adapter class wrapping the HTML UlTag tag.
    /// </summary>
    /// <remarks>
    /// Represents HTML unordered list.
    /// </remarks>
	public class UlTag : WebElement
	{
		// inherited constructor
		protected UlTag() : base() {}
		// inherited constructor
		public UlTag(Element element) : base(element) {}

		#region Element Properties

		/// <summary>
		/// Gets the title of the list.
		/// </summary>
		/// <value>Returns the title of the list.</value>
		public virtual string Title
		{
			get
			{
				return GetAttributeValue<string>("title");
			}
            set
			{
				Element.SetAttributeValue("title", value);
			}
		}

		/// <summary>
		/// Gets the bullet style of the list.
		/// </summary>
		/// <value>Returns the bullet style of the list.</value>
		public virtual string Type
		{
			get
			{
				return GetAttributeValue<string>("type");
			}
            set
			{
				Element.SetAttributeValue("type", value);
			}
		}

		#endregion
		protected override string[] RequiredCapabilities { get { return new string[] { "ultag" }; } }
        #region Operator overloads

        public static implicit operator UlTag(string path)
        {
            return FromPath(path);
        }
        public static UlTag FromPath(string path)
        {
            return new UlTag(Ranorex.Core.Element.FromPath(path));
        }
        public static implicit operator UlTag(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }
        public static UlTag FromElement(Ranorex.Core.Element element)
        {
            return new UlTag(element);
        }
        #endregion
	}
}

namespace Ranorex
{
    /// <summary>
    /// Adapter class wrapping the HTML UseTag tag.
    /// </summary>
    /// <remarks>
    /// Represents SVG use.
    /// </remarks>
	public class UseTag : Adapter
	{
		// inherited constructor
		protected UseTag() : base() {}
		// inherited constructor
		public UseTag(Element element) : base(element) {}

		#region Element Properties

		#endregion
		protected override string[] RequiredCapabilities { get { return new string[] { "usetag" }; } }
        #region Operator overloads

        public static implicit operator UseTag(string path)
        {
            return FromPath(path);
        }
        public static UseTag FromPath(string path)
        {
            return new UseTag(Ranorex.Core.Element.FromPath(path));
        }
        public static implicit operator UseTag(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }
        public static UseTag FromElement(Ranorex.Core.Element element)
        {
            return new UseTag(element);
        }
        #endregion
	}
}

namespace Ranorex
{
    /// <summary>
    /// Adapter class wrapping the HTML UTag tag.
    /// </summary>
    /// <remarks>
    /// Represents HTML underlined text.
    /// </remarks>
	public class UTag : WebElement
	{
		// inherited constructor
		protected UTag() : base() {}
		// inherited constructor
		public UTag(Element element) : base(element) {}

		#region Element Properties

		/// <summary>
		/// Gets the title of the element.
		/// </summary>
		/// <value>Returns the title of the element.</value>
		public virtual string Title
		{
			get
			{
				return GetAttributeValue<string>("title");
			}
            set
			{
				Element.SetAttributeValue("title", value);
			}
		}

		#endregion
		protected override string[] RequiredCapabilities { get { return new string[] { "utag" }; } }
        #region Operator overloads

        public static implicit operator UTag(string path)
        {
            return FromPath(path);
        }
        public static UTag FromPath(string path)
        {
            return new UTag(Ranorex.Core.Element.FromPath(path));
        }
        public static implicit operator UTag(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }
        public static UTag FromElement(Ranorex.Core.Element element)
        {
            return new UTag(element);
        }
        #endregion
	}
}

namespace Ranorex
{
    /// <summary>
    /// Adapter class wrapping the HTML VarTag tag.
    /// </summary>
    /// <remarks>
    /// Represents HTML variable.
    /// </remarks>
	public class VarTag : WebElement
	{
		// inherited constructor
		protected VarTag() : base() {}
		// inherited constructor
		public VarTag(Element element) : base(element) {}

		#region Element Properties

		/// <summary>
		/// Gets the title of the element.
		/// </summary>
		/// <value>Returns the title of the element.</value>
		public virtual string Title
		{
			get
			{
				return GetAttributeValue<string>("title");
			}
            set
			{
				Element.SetAttributeValue("title", value);
			}
		}

		#endregion
		protected override string[] RequiredCapabilities { get { return new string[] { "vartag" }; } }
        #region Operator overloads

        public static implicit operator VarTag(string path)
        {
            return FromPath(path);
        }
        public static VarTag FromPath(string path)
        {
            return new VarTag(Ranorex.Core.Element.FromPath(path));
        }
        public static implicit operator VarTag(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }
        public static VarTag FromElement(Ranorex.Core.Element element)
        {
            return new VarTag(element);
        }
        #endregion
	}
}

namespace Ranorex
{
    /// <summary>
    /// Adapter class wrapping the HTML VideoTag tag.
    /// </summary>
    /// <remarks>
    /// Represents HTML video player.
    /// </remarks>
	public class VideoTag : WebElement
	{
		// inherited constructor
		protected VideoTag() : base() {}
		// inherited constructor
		public VideoTag(Element element) : base(element) {}

		#region Element Properties

		/// <summary>
		/// Gets whether the video should start to play as soon as it is ready.
		/// </summary>
		/// <value>Returns whether the video should start to play as soon as it is ready.</value>
		public virtual string Autoplay
		{
			get
			{
				return GetAttributeValue<string>("autoplay");
			}
            set
			{
				Element.SetAttributeValue("autoplay", value);
			}
		}

		/// <summary>
		/// Gets whether the video player controls should be visible.
		/// </summary>
		/// <value>Returns whether the video player controls should be visible.</value>
		public virtual string Controls
		{
			get
			{
				return GetAttributeValue<string>("controls");
			}
            set
			{
				Element.SetAttributeValue("controls", value);
			}
		}

		/// <summary>
		/// Gets the height of the video.
		/// </summary>
		/// <value>Returns the height of the video.</value>
		public virtual string Height
		{
			get
			{
				return GetAttributeValue<string>("height");
			}
            set
			{
				Element.SetAttributeValue("height", value);
			}
		}

		/// <summary>
		/// Gets whether the video should start all over again when it has finished playing.
		/// </summary>
		/// <value>Returns whether the video should start all over again when it has finished playing.</value>
		public virtual string Loop
		{
			get
			{
				return GetAttributeValue<string>("loop");
			}
            set
			{
				Element.SetAttributeValue("loop", value);
			}
		}

		/// <summary>
		/// Gets hint on how the video should be loaded when the page loads.
		/// </summary>
		/// <value>Returns hint on how the video should be loaded when the page loads.</value>
		public virtual string Preload
		{
			get
			{
				return GetAttributeValue<string>("preload");
			}
            set
			{
				Element.SetAttributeValue("preload", value);
			}
		}

		/// <summary>
		/// Gets the source url of the video.
		/// </summary>
		/// <value>Returns the source url of the video.</value>
		public virtual string Src
		{
			get
			{
				return GetAttributeValue<string>("src");
			}
            set
			{
				Element.SetAttributeValue("src", value);
			}
		}

		/// <summary>
		/// Gets the title of the video.
		/// </summary>
		/// <value>Returns the title of the video.</value>
		public virtual string Title
		{
			get
			{
				return GetAttributeValue<string>("title");
			}
            set
			{
				Element.SetAttributeValue("title", value);
			}
		}

		/// <summary>
		/// Gets the width of the video.
		/// </summary>
		/// <value>Returns the width of the video.</value>
		public virtual string Width
		{
			get
			{
				return GetAttributeValue<string>("width");
			}
            set
			{
				Element.SetAttributeValue("width", value);
			}
		}

		#endregion
		protected override string[] RequiredCapabilities { get { return new string[] { "videotag" }; } }
        #region Operator overloads

        public static implicit operator VideoTag(string path)
        {
            return FromPath(path);
        }
        public static VideoTag FromPath(string path)
        {
            return new VideoTag(Ranorex.Core.Element.FromPath(path));
        }
        public static implicit operator VideoTag(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }
        public static VideoTag FromElement(Ranorex.Core.Element element)
        {
            return new VideoTag(element);
        }
        #endregion
	}
}

namespace Ranorex
{
    /// <summary>
    /// Adapter class wrapping the HTML ViewTag tag.
    /// </summary>
    /// <remarks>
    /// Represents SVG view.
    /// </remarks>
	public class ViewTag : Adapter
	{
		// inherited constructor
		protected ViewTag() : base() {}
		// inherited constructor
		public ViewTag(Element element) : base(element) {}

		#region Element Properties

		#endregion
		protected override string[] RequiredCapabilities { get { return new string[] { "viewtag" }; } }
        #region Operator overloads

        public static implicit operator ViewTag(string path)
        {
            return FromPath(path);
        }
        public static ViewTag FromPath(string path)
        {
            return new ViewTag(Ranorex.Core.Element.FromPath(path));
        }
        public static implicit operator ViewTag(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }
        public static ViewTag FromElement(Ranorex.Core.Element element)
        {
            return new ViewTag(element);
        }
        #endregion
	}
}

namespace Ranorex
{
    /// <summary>
    /// Adapter class wrapping the HTML VkernTag tag.
    /// </summary>
    /// <remarks>
    /// Represents SVG kerning pair.
    /// </remarks>
	public class VkernTag : Adapter
	{
		// inherited constructor
		protected VkernTag() : base() {}
		// inherited constructor
		public VkernTag(Element element) : base(element) {}

		#region Element Properties

		#endregion
		protected override string[] RequiredCapabilities { get { return new string[] { "vkerntag" }; } }
        #region Operator overloads

        public static implicit operator VkernTag(string path)
        {
            return FromPath(path);
        }
        public static VkernTag FromPath(string path)
        {
            return new VkernTag(Ranorex.Core.Element.FromPath(path));
        }
        public static implicit operator VkernTag(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }
        public static VkernTag FromElement(Ranorex.Core.Element element)
        {
            return new VkernTag(element);
        }
        #endregion
	}
}

namespace Ranorex
{
    /// <summary>
    /// Adapter class wrapping the HTML WbrTag tag.
    /// </summary>
    /// <remarks>
    /// Represents HTML line-break opportunity.
    /// </remarks>
	public class WbrTag : WebElement
	{
		// inherited constructor
		protected WbrTag() : base() {}
		// inherited constructor
		public WbrTag(Element element) : base(element) {}

		#region Element Properties

		#endregion
		protected override string[] RequiredCapabilities { get { return new string[] { "wbrtag" }; } }
        #region Operator overloads

        public static implicit operator WbrTag(string path)
        {
            return FromPath(path);
        }
        public static WbrTag FromPath(string path)
        {
            return new WbrTag(Ranorex.Core.Element.FromPath(path));
        }
        public static implicit operator WbrTag(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }
        public static WbrTag FromElement(Ranorex.Core.Element element)
        {
            return new WbrTag(element);
        }
        #endregion
	}
}
