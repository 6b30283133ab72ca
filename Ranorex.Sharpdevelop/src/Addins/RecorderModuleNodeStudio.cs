/*
 * Module-browser node for a recording module that finds its backing record table through the
 * project. The module file's project item is looked up once and cached. If that item depends on
 * another file by ID, that file is used instead. Source opens or reuses the record table and keeps
 * it, so UpdateSource can refresh the recorder view with it until ClearSource drops the reference.
 */
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Core.Testing;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
    class RecorderModuleNodeStudio : ModuleNodeStudio
	{
        public RecorderModuleNodeStudio(string text, CaseInsensitiveString moduleGuid, string fileName)
            : base(text, moduleGuid, fileName, ModuleType.Recording)
        {
        }

        /// <summary>
        /// Returns the mode of an already open table, otherwise the mode resolved from the file,
        /// and Global when no project item is found.
        /// </summary>
        public RecordTable.RecorderMode RecorderMode
        {
            get
            {
				var fpi = GetRecorderFpi();
				if (fpi != null)
				{
					var table = RecorderUtil.GetOpenRecordTable(fpi.FileName);
					return table != null ? table.RecordingMode : RecordTable.ResolveRecordMode(fpi.FileName);
				}
				else
					return RecordTable.RecorderMode.Global;
            }
        }

		public override object Source
		{
			get
			{
				var fpi = GetRecorderFpi();
				if(fpi == null)
					return null;
				recordTable = RecorderUtil.GetOrOpenRecordTable(fpi.FileName);
				return recordTable;
			}
		}

		public override void UpdateSource()
		{
			RecorderUtil.UpdateRecorderView(recordTable);
		}

		public override void ClearSource()
		{
			recordTable = null;
		}

		private FileProjectItem GetRecorderFpi() {
			if(fpi == null)
				fpi = ProjectService.FindFile(FileName);
			if(fpi != null) {
				var recFpi = fpi;
				if(!string.IsNullOrEmpty(fpi.DependentUpon) && !string.IsNullOrEmpty(fpi.DependentUponID))
					recFpi = ProjectService.FindFileByID(fpi.DependentUponID);
				return recFpi;
			}
			return null;
		}

		private RecordTable recordTable;

		private FileProjectItem fpi;
    }
}
