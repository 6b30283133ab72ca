using System.Text;
using MigraDoc.DocumentObjectModel;

namespace Ranorex.PDFReport.PDF
{
    using Cell = MigraDoc.DocumentObjectModel.Tables.Cell;

    /// <summary>
    /// Fits texts into table cells: <see cref="Tm"/> measures in the font set before each use.
    /// </summary>
    static class TextFormatter
    {
        internal static TextMeasurement Tm;

        /// <summary>
        /// Breaks the text into lines no wider than the cell's column less <paramref name="subtraction"/> points.
        /// </summary>
        internal static string AdjustString(Cell cell, string text, double subtraction)
        {
            var width = cell.Column.Width.Point - subtraction;
            if (Tm == null || width <= 0 || string.IsNullOrEmpty(text))
                return text;

            var result = new StringBuilder();
            var line = new StringBuilder();
            foreach (var c in text)
            {
                if (c == '\n' || c == '\r')
                {
                    result.Append(line).Append(c);
                    line.Clear();
                    continue;
                }
                line.Append(c);
                if (line.Length > 1 && Tm.MeasureString(line.ToString()).Width > width)
                {
                    line.Length--;
                    result.Append(line).Append('\n');
                    line.Clear().Append(c);
                }
            }
            return result.Append(line).ToString();
        }
    }
}
