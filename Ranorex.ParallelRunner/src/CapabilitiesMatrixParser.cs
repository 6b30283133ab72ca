/*
 * Reads a capabilities matrix column by column. Column 0 holds the row labels, and each further
 * column describes one browser. A column with a blank browser cell is skipped, while a non-blank
 * name that fails validation stops parsing with InvalidBrowserException. Below the browser row,
 * the cells at the platform and version rows set those options. Rows from the
 * additional-capabilities index onward become name/value pairs keyed by their label in column 0.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;
using Ranorex.Tools.Data;

namespace Ranorex.Tools
{
    internal sealed class CapabilitiesMatrixParser
    {
        private readonly CapabilitiesMatrix matrix;

        private CapabilitiesMatrixParser(CapabilitiesMatrix matrix)
        {
            this.matrix = matrix;
        }

        public static IEnumerable<CapabilitiesInput> Parse(CapabilitiesMatrix capabilitiesMatrix)
        {
            capabilitiesMatrix.CheckNotNull(nameof(capabilitiesMatrix));
            return new CapabilitiesMatrixParser(capabilitiesMatrix).Parse();
        }

        private IEnumerable<CapabilitiesInput> Parse()
        {
            // Range(1, ColumnCount - 1) visits columns 1 through ColumnCount - 1 and leaves out
            // the label column; with 4 columns it yields 1, 2, 3. The final ToList makes parsing
            // and validation errors happen during Parse itself.
            return Enumerable
                  .Range(1, matrix.ColumnCount - 1)
                  .Select(columnIndex => matrix.SliceColumn(columnIndex, 0))
                  .Select(columnContent => ParseColumn(columnContent.ToArray()))
                  .Where(i => i != null)
                  .ToList();
        }

        private CapabilitiesInput ParseColumn(string[] column)
        {
            var browserName = column[matrix.BrowserNameRowIndex];

            if (browserName.IsNullOrWhiteSpace())
            {
                return null;
            }

            if (!BrowserName.IsValid(browserName))
            {
                throw new InvalidBrowserException($"Browser '{browserName ?? "null"}' is not a valid browser");
            }

            var capabiliesInput = new CapabilitiesInput(
                BrowserName.Create(browserName));

            // Scanning starts just below the browser row, so cells above it are never read, and a
            // blank cell leaves its option unset.
            for (int rowIndex = matrix.BrowserNameRowIndex + 1; rowIndex < column.Length; ++rowIndex)
            {
                var value = column[rowIndex];
                if (value.IsNullOrWhiteSpace()) continue;

                // Platform and version are tested before the additional-capability range, so if
                // their row indices fall inside that range, those rows still count as platform or
                // version.
                if (rowIndex == matrix.PlatformRowIndex)
                {
                    capabiliesInput.Platform = value.ToName().ToOpt();
                }
                else if (rowIndex == matrix.VersionRowIndex)
                {
                    capabiliesInput.Version = value.ToName().ToOpt();
                }
                else
                if (rowIndex >= matrix.AdditionalCapabilitiesIndex)
                {
                    // The capability name comes from column 0 of the same row; a row without a
                    // label is dropped even when this column has a value.
                    var capName = matrix[rowIndex, 0];
                    if (capName.IsNullOrWhiteSpace())
                    {
                        continue;
                    }
                    capabiliesInput.AddAdditionalCapabilities(capName.ToName(), value.ToName());
                }
            }

            return capabiliesInput;
        }
    }
}
