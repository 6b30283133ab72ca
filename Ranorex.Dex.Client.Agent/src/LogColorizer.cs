/*
 * Colours each line of the AvalonEdit log view by the severity marker it contains. The editor
 * calls ColorizeLine once per visible line, and the matching branch passes one of the
 * brush-setting callbacks to ChangeLinePart, which applies it to every visual element of that
 * line. The first marker found decides the colour.
 */
using System.Windows.Media;

using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;

using Ranorex.Common.Validation;

namespace Ranorex.Dex.Client.Agent
{
    /// <summary>
    /// Keeps the text document so each line's text can be read from it; the colour is taken only
    /// from that line's own text.
    /// </summary>
    internal sealed class LogColorizer : DocumentColorizingTransformer
    {
        private readonly TextDocument document;

        public LogColorizer(TextDocument document)
        {
            this.document = document.CheckNotNull("document");
        }

        protected override void ColorizeLine(DocumentLine line)
        {
            // The branches are tested in order, so only the first match counts: a line holding
            // both "Warn: " and "Error: " gets the warning colour.
            string content = this.document.GetText(line);
            if (content.Contains("Info: "))
            {
                this.ChangeLinePart(line.Offset, line.EndOffset, this.ColorizeInfo);
            }
            else if (content.Contains("Warn: "))
            {
                this.ChangeLinePart(line.Offset, line.EndOffset, this.ColorizeWarning);
            }
            else if (content.Contains("Error: ")
                || content.Contains("at Ranorex."))
            {
                this.ChangeLinePart(line.Offset, line.EndOffset, this.ColorizeError);
            }
            else if (content.Contains("Debug: "))
            {
                // A line with none of the markers is left alone and keeps the editor's default
                // foreground.
                this.ChangeLinePart(line.Offset, line.EndOffset, this.ColorizeDebug);
            }
            else if (content.Contains("Trace: "))
            {
                this.ChangeLinePart(line.Offset, line.EndOffset, this.ColorizeTrace);
            }
        }
        
        /// <summary>
        /// Each callback builds a new brush for every element it colours, so one line with several
        /// elements gets several brush instances.
        /// </summary>
        private void ColorizeInfo(VisualLineElement element)
        {
            element.TextRunProperties.SetForegroundBrush(new SolidColorBrush(Color.FromRgb(0xFF, 0xFF, 0xFF)));
        }

        private void ColorizeWarning(VisualLineElement element)
        {
            element.TextRunProperties.SetForegroundBrush(new SolidColorBrush(Color.FromRgb(0xEA, 0x9B, 0x33)));
        }

        private void ColorizeError(VisualLineElement element)
        {
            element.TextRunProperties.SetForegroundBrush(new SolidColorBrush(Color.FromRgb(0xE1, 0x00, 0x00)));
        }

        private void ColorizeDebug(VisualLineElement element)
        {
            element.TextRunProperties.SetForegroundBrush(new SolidColorBrush(Color.FromRgb(0xA0, 0xA0, 0xA0)));
        }

        private void ColorizeTrace(VisualLineElement element)
        {
            element.TextRunProperties.SetForegroundBrush(new SolidColorBrush(Color.FromRgb(0x3F, 0xA9, 0xF5)));
        }
    }
}
