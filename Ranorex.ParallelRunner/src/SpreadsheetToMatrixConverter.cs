using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Ranorex.Common.Validation;
using Ranorex.Tools.Data;

namespace Ranorex.Tools;

internal static class SpreadsheetToMatrixConverter
{
    /// <summary>
    /// Only the first sheet of the workbook is read; its rows become the rows of the capabilities
    /// matrix.
    /// </summary>
    public static CapabilitiesMatrix Convert(SpreadsheetDocument document)
    {
        document.CheckNotNull(nameof(document));

        var sheet = (Sheet)document.WorkbookPart.Workbook.Sheets.FirstChild;
        var wsPart = (WorksheetPart)document.WorkbookPart.GetPartById(sheet.Id);

        // Each row places its cells by their column reference, so a row with fewer cells comes out shorter
        // here and is padded below.
        var argumentMatrix = wsPart.Worksheet.Elements<SheetData>().First().ChildElements.OfType<Row>().ToList().Select(r => GetRowValues(document, r)).ToList();

        return CapabilitiesMatrix.Create(CreateRectangularArray(argumentMatrix));
    }

    private static string[] GetRowValues(SpreadsheetDocument document, Row row)
    {
        var values = new List<string>();
        foreach (var cell in row.ChildElements.OfType<Cell>())
        {
            var reference = cell.CellReference?.Value;
            if (!string.IsNullOrEmpty(reference))
            {
                int column = 0;
                foreach (var ch in reference.TakeWhile(char.IsLetter))
                {
                    column = column * 26 + (char.ToUpperInvariant(ch) - 'A' + 1);
                }

                while (values.Count < column - 1)
                {
                    values.Add(null);
                }
            }

            values.Add(GetCellValue(document, cell));
        }

        return values.ToArray();
    }

    private static string GetCellValue(SpreadsheetDocument document, Cell cell)
    {
        var text = cell.InnerText;
        // Cells without a data type hold their literal text, such as numbers.
        if (cell.DataType == null)
        {
            return text;
        }

        switch (cell.DataType.Value)
        {
            case CellValues.SharedString:
            {
                var sharedStringTablePart = document.WorkbookPart.GetPartsOfType<SharedStringTablePart>().FirstOrDefault();

                if (sharedStringTablePart != null)
                {
                    // A shared string cell holds an index into the shared string table rather than
                    // the text itself; a non-numeric index makes int.Parse throw.
                    text = sharedStringTablePart.SharedStringTable.ElementAt(int.Parse(text)).InnerText;
                }

                break;
            }
            case CellValues.Boolean:
            {
                // Any stored value other than "0" reads as TRUE.
                text = text == "0" ? "FALSE" : "TRUE";
                break;
            }
        }

        return text;
    }

    /// <summary>
    /// Converts a list of arrays into a rectangular array.
    /// The size of the new array is determined by the size of the array with the most elements.
    /// </summary>
    /// <typeparam name="T">The array type.</typeparam>
    /// <param name="arrays">The array to convert.</param>
    private static T[,] CreateRectangularArray<T>(IList<T[]> arrays)
    {
        if (arrays.Count == 0)
        {
            // An empty sheet yields a 0 by 0 matrix, which then has no BrowserName row.
            return new T[0, 0];
        }

        // maximum length of the rows in the matrix
        int maximumCount = arrays.Max(x => x.Count());

        var ret = new T[arrays.Count, maximumCount];
        for (int i = 0; i < arrays.Count; i++)
        {
            var array = arrays[i];

            for (int j = 0; j < maximumCount; j++)
            {
                // Short rows are padded with default values, which are null for strings.
                if (array.Length < j + 1)
                {
                    // outside of data range
                    ret[i, j] = default(T);
                    continue;
                }

                ret[i, j] = array[j];
            }
        }

        return ret;
    }
}
