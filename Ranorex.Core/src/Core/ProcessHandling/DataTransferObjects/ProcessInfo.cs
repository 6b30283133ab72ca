using System.Drawing;
using Ranorex.Common.Types;

namespace Ranorex.Core.ProcessHandling.DataTransferObjects
{
    /// <summary>
    /// A running process as listed for whitelisting: id, name, icon (if any) and executable file name.
    /// </summary>
    public sealed class ProcessInfo
    {
        public ProcessInfo(int processId, CIName name, Opt<Icon> icon, string fileName)
        {
            ProcessId = processId;
            Name = name;
            Icon = icon;
            FileName = fileName ?? string.Empty;
        }

        public int ProcessId { get; }

        public CIName Name { get; }

        public Opt<Icon> Icon { get; }

        public string FileName { get; }

        public override string ToString()
        {
            return Name.Value;
        }
    }
}
