// Stand-in for MigraDoc 1.x's TextMeasurement (gone from the served MigraDoc 6.x): measures a string in a MigraDoc
// font with PDFsharp's measuring context. Only the members the PDF report calls.
using System.Drawing;
using PdfSharp.Drawing;

namespace MigraDoc.DocumentObjectModel
{
    public class TextMeasurement
    {
        public TextMeasurement(Font font)
        {
            Font = font;
        }

        public Font Font { get; set; }

        // one measuring context for all measurements of this instance (the PDF report measures character by character)
        private XGraphics measureContext;

        /// <summary>Size of the text in points.</summary>
        public SizeF MeasureString(string text)
        {
            var style = XFontStyleEx.Regular;
            if (Font.Bold)
                style |= XFontStyleEx.Bold;
            if (Font.Italic)
                style |= XFontStyleEx.Italic;
            var font = new XFont(Font.Name, Font.Size.Point > 0 ? Font.Size.Point : 10, style);
            if (measureContext == null)
                measureContext = XGraphics.CreateMeasureContext(new XSize(10000, 10000), XGraphicsUnit.Point, XPageDirection.Downwards);
            var size = measureContext.MeasureString(text ?? string.Empty, font);
            return new SizeF((float)size.Width, (float)size.Height);
        }
    }
}
