/*
 * Adds one table-of-contents entry per call. It bookmarks the target paragraph under a unique
 * name, then appends a row to the shared PDFCreator.headerTable holding an icon, a hyperlink to
 * that bookmark, a dotted leader and the page number. The page number gets a second bookmark,
 * which the caller's reference paragraph links back to. Names stay unique through the static
 * hyperlinkNames list, which is shared by every call.
 */
using System;
using System.Collections.Generic;
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Tables;

namespace Ranorex.PDFReport.PDF
{
    using Cell = MigraDoc.DocumentObjectModel.Tables.Cell;
    using DateTime = System.DateTime;
    using Row = MigraDoc.DocumentObjectModel.Tables.Row;

    static class Bookmark
    {
        /// <summary>
        /// Every name handed out so far; entries are only ever added, so a repeated name always
        /// gets a suffix, even across documents in the same process.
        /// </summary>
        private static List<string> hyperlinkNames = new List<string>();

        static internal void CreateBookmark(Paragraph paragraph, string name, int outlineLevel, Font tOCFont, MigraDoc.DocumentObjectModel.Shapes.Image image, Paragraph tOCRefParagraph)
        {
            string hyperlink = CreateUniqueHyperlink(name);

            paragraph.AddBookmark(hyperlink, true);

            //TextFormatter.Tm is the TextMeasurement class 
            if (tOCFont!=null)
            {
                // TextFormatter.Tm must be set before AdjustString runs below, because the name is
                // fitted into the cell with a measurement built from this font.
                TextFormatter.Tm = new TextMeasurement(tOCFont.Clone());
            }
            else
            {
                // With no font given, the default font of PDFCreator.ch is used, so that
                // ConfigurationHandler must exist before the first call.
                tOCFont = PDFCreator.ch.defaultFont.Clone();
                TextFormatter.Tm = new TextMeasurement(tOCFont.Clone());
            }
            

            //Outline Table
            Row row = PDFCreator.headerTable.AddRow();
            row.Format.SpaceBefore = Unit.FromCentimeter(0.05);
            row.Format.SpaceAfter = Unit.FromCentimeter(0.05);
            // The indent grows by a third of a centimetre per level, so level 2 gives about 0.667
            // cm.
            float value = (float)outlineLevel / (float)3;
            row.Format.LeftIndent = Unit.FromCentimeter(value);

            //Image
            Paragraph imageParagraph = row.Cells[0].AddParagraph();
            imageParagraph.Add(image.Clone());
            // A near-zero font size keeps the text line of the image paragraph from adding height
            // beyond the image.
            imageParagraph.Format.Font.Size = Unit.FromMillimeter(0.0001);
            row.Cells[0].VerticalAlignment = MigraDoc.DocumentObjectModel.Tables.VerticalAlignment.Center;

            Paragraph hlinkParagraph = row.Cells[1].AddParagraph();
            hlinkParagraph.Format.Font = tOCFont.Clone();

            row.Cells[1].Format.LineSpacingRule = LineSpacingRule.Exactly;
            
            //Hyperlink
            Hyperlink link = hlinkParagraph.AddHyperlink(hyperlink);
            // SETUP and TEARDOWN entries are shown in brackets and 2 points smaller than the test
            // case TOC font, so 10 pt becomes 8 pt.
            if (name == "SETUP")
            {
                name = "[" + name + "]";
                link.Font.Size = PDFCreator.ch.tOCTestCaseFont.Size - 2;
            }
            if (name == "TEARDOWN")
            {
                name = "[" + name + "]";
                link.Font.Size = PDFCreator.ch.tOCTestCaseFont.Size - 2;
            }

            // Width reserved for the icon column and the indent, passed on in points. At outline
            // level 3 this is 1.6 + 1 = 2.6 cm, about 73.7 points.
            Unit subtraction = Unit.FromCentimeter(1.6) + row.Format.LeftIndent;
            string stringName = TextFormatter.AdjustString(row.Cells[1], name, subtraction.Point);
            // Carriage returns in the shortened text become line feeds before the text is added to
            // the link.
            stringName = stringName.Replace("\r", "\n");
            //Hyperlink
            link.AddText(stringName);
            
            
            //Point Leader
            FormattedText ft = hlinkParagraph.AddFormattedText("");
            ft.Font.Color = new Color(128, 128, 128);
            ft.Font.Size = 9;
            // Sets a right-aligned dotted tab stop 1.2 cm before the column's right edge, so the
            // tab below draws dots up to the page number.
            row.Cells[1].Format.AddTabStop(row.Table.Columns[1].Width - Unit.FromCentimeter(1.2), TabAlignment.Right, TabLeader.Dots);

            ft.AddTab();   
            ft.AddSpace(2);

            //Reference
            FormattedText pageRefFt = hlinkParagraph.AddFormattedText("");
            pageRefFt.Font = tOCFont.Clone();
            pageRefFt.Font.Size = 9;
            // This page number field is resolved from the bookmark set on the target paragraph at
            // the start of this method.
            pageRefFt.AddPageRefField(hyperlink);

            //Bookmark
            string tocHyperlink = CreateUniqueHyperlink("anything");
            pageRefFt.AddBookmark(tocHyperlink, true);
            //Link to Bookmark
            tOCRefParagraph.AddHyperlink(tocHyperlink);
        }

        /// <summary>
        /// Returns the name unchanged if it is unused. Otherwise it appends a random number and a
        /// timestamp, repeating until the result is not in the list, then records it. For example,
        /// a second "SETUP" becomes "SETUP" followed by digits and the formatted time.
        /// </summary>
        private static string CreateUniqueHyperlink(string hyperlink)
        {
            Random rnd = new Random();
            DateTime timestamp = DateTime.Now;

            while (hyperlinkNames.Contains(hyperlink))
            {
                hyperlink = hyperlink + rnd.Next().ToString() + timestamp.ToString("dMMMyyyyHH:mm:ss.fff");
            }
                
            hyperlinkNames.Add(hyperlink);

            return hyperlink;
        }
    }
}
