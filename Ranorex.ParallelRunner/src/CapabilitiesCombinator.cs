/*
 * Turns a capabilities spreadsheet into a numbered list of concrete capability combinations. The
 * workbook is opened read-only and converted to a cell matrix. Each browser column is then parsed
 * into one input, its cells are expanded into value lists, and the lists are combined. The results
 * are numbered from 0 in the order they come out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;

namespace Ranorex.Tools
{
    internal sealed class CapabilitiesCombinator
    {
        public static IList<Data.IndexedCapabilityCombination> CreateFrom(
            Common.Types.AbsoluteFilePath capabilitiesMatrix)
        {
            capabilitiesMatrix.CheckNotNull(nameof(capabilitiesMatrix));

            try
            {
                // ToList runs the whole chain inside the try, so a FileFormatException raised
                // while the lazy steps are enumerated is still caught and tagged below.
                return CapabilitiesMatrixParser
                      .Parse(SpreadsheetToMatrixConverter.Convert(SpreadsheetDocument.Open(capabilitiesMatrix.Value, false)))
                      .Expand()
                      .SelectMany(c => c.Combine())
                      .Select((c, i) => new Data.IndexedCapabilityCombination(i, c))
                      .ToList();
            }
            catch (FileFormatException e)
            {
                // The rethrow keeps the message and inner exception and adds the matrix path under
                // the "file" key, which Program.Main looks for to name the corrupted file.
                throw new FileFormatException(e.Message, e) { Data = { { "file", capabilitiesMatrix.Value } } };
            }
        }
    }
}
