// Stand-in for the CustomTabControl library, which no registry here serves: the colors and options its tabs
// are drawn with. Only the members the controls library sets.
using System.ComponentModel;
using System.Drawing;

namespace System.Windows.Forms
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class TabStyleProvider
	{
		private readonly CustomTabControl owner;
		private Color background;
		private Color backgroundSelected;

		internal TabStyleProvider(CustomTabControl owner)
		{
			this.owner = owner;
		}

		public Color Background
		{
			get { return background; }
			set { background = value; owner.StyleChanged(); }
		}

		public Color BackgroundSelected
		{
			get { return backgroundSelected; }
			set { backgroundSelected = value; owner.StyleChanged(); }
		}

		/// <summary>
		/// This and the properties below are only stored in this stub and change no drawing. In the
		/// library, the tab closer, hot tracking and overlap are drawn from them.
		/// </summary>
		public Color BorderColor { get; set; }

		public Color BorderColorHot { get; set; }

		public Color BorderColorSelected { get; set; }

		public Color CloserColor { get; set; }

		public Color TextColor { get; set; }

		public Color TextColorDisabled { get; set; }

		public Color TextColorSelected { get; set; }

		public bool FocusTrack { get; set; }

		public bool HotTrack { get; set; }

		public ContentAlignment ImageAlign { get; set; }

		public float Opacity { get; set; } = 1F;

		public int Overlap { get; set; }

		public Point Padding
		{
			get { return new Point(owner.Padding.X, owner.Padding.Y); }
			set { owner.Padding = value; }
		}

		public bool ShowTabCloser { get; set; }
	}
}
