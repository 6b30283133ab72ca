/*
 * Wraps a raw grid of capability strings and finds the row whose first cell is "BrowserName". The
 * platform row, version row and first additional-capability row are taken to follow it directly,
 * so all their indices come from that one lookup. Create is the only way to build an instance, and
 * it rejects grids without the label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Validation;
using Ranorex.Tools.Util;

namespace Ranorex.Tools.Data;

internal sealed class CapabilitiesMatrix
{
    internal const string BrowserNameColumn = "BrowserName";
    private readonly string[,] rawMatrix;

    public static CapabilitiesMatrix Create(string[,] rawCapabilitesMatrix)
    {
        rawCapabilitesMatrix.CheckNotNull(nameof(rawCapabilitesMatrix));

        // IndexOf needs an exact, case-sensitive match and returns -1 when none exists. With more
        // than one match, the first row wins.
        int browserNameRowIndex = GetBrowserNameRowIndex(rawCapabilitesMatrix);
        if (browserNameRowIndex == -1)
        {
            throw new InvalidMatrixException("Capabilities matrix does not contain a 'BrowserName' column.");
        }

        return new CapabilitiesMatrix(rawCapabilitesMatrix, browserNameRowIndex);
    }

    private CapabilitiesMatrix(string[,] rawCapabilitesMatrix,
                               int browserNameRowIndex)
    {
        // The array is kept by reference, so later writes to the caller's array show through the
        // indexer.
        rawMatrix = rawCapabilitesMatrix;

        BrowserNameRowIndex = browserNameRowIndex;
        // Example: with the label in row 2, platform is row 3, version is row 4 and additional
        // capabilities start at row 5. These indices are not checked against RowCount.
        PlatformRowIndex = browserNameRowIndex + 1;
        VersionRowIndex = browserNameRowIndex + 2;
        AdditionalCapabilitiesIndex = browserNameRowIndex + 3;
    }

    public string this[int row, int column] => rawMatrix[row, column];

    public int RowCount => rawMatrix.GetLength(0);

    public int ColumnCount => rawMatrix.GetLength(1);

    public int BrowserNameRowIndex { get; }

    public int PlatformRowIndex { get; }

    public int VersionRowIndex { get; }

    public int AdditionalCapabilitiesIndex { get; }

    /// <summary>
    /// Lazy: an out-of-range rowIndex throws only when the sequence is enumerated.
    /// </summary>
    public IEnumerable<string> SliceRow(int rowIndex)
    {
        for (int columnIndex = 0; columnIndex < ColumnCount; columnIndex++)
        {
            yield return rawMatrix[rowIndex, columnIndex];
        }
    }

    /// <summary>
    /// rowIndexStart lets callers skip the rows above a given index. The default of 0 yields the
    /// whole column.
    /// </summary>
    public IEnumerable<string> SliceColumn(int columnIndex, int rowIndexStart = 0)
    {
        for (int rowIndex = rowIndexStart; rowIndex < RowCount; rowIndex++)
        {
            yield return rawMatrix[rowIndex, columnIndex];
        }
    }

    private static int GetBrowserNameRowIndex(string[,] capabilitiesMatrix)
    {
        // The browserName lives within the first column of the matrix.
        var firstColumnItems = capabilitiesMatrix.SliceColumn(0).ToList();
        return firstColumnItems.IndexOf(BrowserNameColumn);
    }
}
