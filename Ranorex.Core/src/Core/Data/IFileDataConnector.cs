/*
 * Exposes a data connector's file name, its resolved form and a three-state include flag.
 */
using System.Windows.Forms;

namespace Ranorex.Core.Data
{
    internal interface IFileDataConnector
    {
        string FileName { get; set; }

        string ResolvedFileName { get; }

        CheckState IncludeFile { get; set; }
    }
}
