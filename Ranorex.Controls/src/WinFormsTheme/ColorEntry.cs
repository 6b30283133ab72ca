using System.Drawing;

namespace Ranorex.Controls.WinFormsTheme
{
	/// <summary>
	/// A palette color with the brush and pen that paint it, created once per color.
	/// </summary>
	public sealed class ColorEntry
	{
		private SolidBrush brush;
		private Pen pen;

		public ColorEntry (Color color)
		{
			Color = color;
		}

		public Color Color { get; }

		public SolidBrush Brush => brush ?? (brush = new SolidBrush (Color));

		public Pen Pen => pen ?? (pen = new Pen (Color));
	}
}
