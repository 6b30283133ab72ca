using System;
using Microsoft.Office.Interop.Excel;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// An opened workbook of an Excel data file, shared by the callers that open the same file.
    /// </summary>
    public interface IWorkbookContext : IDisposable, IEquatable<IWorkbookContext>
    {
        Workbook Workbook { get; }

        string FileName { get; }
    }
}
