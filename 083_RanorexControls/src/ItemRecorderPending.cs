// Stands in for the recorder control ItemRecorder while its own files (ItemRecorder*.cs) are in
// the pending group of this project: only the two members that the repository view model reads.
// Delete this file when the ItemRecorder files are built.
using System.Windows.Forms;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;

namespace Ranorex.Controls
{
    public partial class ItemRecorder : UserControl
    {
        public RecordTable CurrentRecordTable { get; set; }

        public ElementRepository CurrentRepository { get; set; }
    }
}
