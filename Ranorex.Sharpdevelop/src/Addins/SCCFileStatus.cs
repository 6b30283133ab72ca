/*
 * Turns a source control provider's bit-flag file status into the IDE's single StatusKind value,
 * and lets callers also set a StatusKind directly. The constructor stores the name and then
 * translates the flags. The translation tests the bits in a fixed order and, as a last step,
 * checks the disk.
 */
using System.IO;
using ICSharpCode.SharpDevelop.SourceControl;
using StatusKind = ICSharpCode.SharpDevelop.SourceControl.StatusKind;

namespace Ranorex.Addins
{
	public class SCCFileStatus
	{
		StatusKind fileState = StatusKind.NotVersioned;
		
		public SCCFileStatus(string fileName, SCCAPI.SccStatus fileState)
		{
			// FileName must be set before the translation runs, because its last step tests
			// whether this path exists.
			FileName = fileName;
            SetFileStateInternal(fileState);
        }
		
		#region Properties
		public string FileName { get; private set; }
		
		public StatusKind FileState
		{ 
			get { return fileState; }
		}
		#endregion
		
		public void SetFileState(SCCAPI.SccStatus fileState)
		{
			SetFileStateInternal(fileState);
		}
		
		/// <summary>
		/// Skips flag translation and stores the given kind as is.
		/// </summary>
		public void SetFileState(StatusKind fileState)
		{
			this.fileState = fileState;
		}
		
		private void SetFileStateInternal(SCCAPI.SccStatus status)
		{
			// Default icon handling
			if (status == SCCAPI.SccStatus.SCC_STATUS_NOTCONTROLLED)
			{
				this.fileState = StatusKind.NotVersioned;
				return;
			}

			// A nonzero status without the controlled bit, such as only SCC_STATUS_OUTOTHER,
			// matches no branch and keeps the previous state.
			if ((status & SCCAPI.SccStatus.SCC_STATUS_CONTROLLED) == SCCAPI.SccStatus.SCC_STATUS_CONTROLLED)
			{
				// Only consider some status bits: different overlays for different providers...
				if ((status & SCCAPI.SccStatus.SCC_STATUS_DELETED) == SCCAPI.SccStatus.SCC_STATUS_DELETED)
				{
					this.fileState = StatusKind.Deleted;
					return;
				}
				if ((status & SCCAPI.SccStatus.SCC_STATUS_INVALID) == SCCAPI.SccStatus.SCC_STATUS_INVALID)
				{
					this.fileState = StatusKind.Conflict;
					return;
				}
				if ((status & SCCAPI.SccStatus.SCC_STATUS_MODIFIED) == SCCAPI.SccStatus.SCC_STATUS_MODIFIED)
				{
					this.fileState = StatusKind.AddedInWorkingDirectory;
					return;
				}
				if ((status & SCCAPI.SccStatus.SCC_STATUS_MERGED) == SCCAPI.SccStatus.SCC_STATUS_MERGED)
				{
					this.fileState = StatusKind.Merged;
					return;
				}
				if ((status & SCCAPI.SccStatus.SCC_STATUS_OUTOFDATE) == SCCAPI.SccStatus.SCC_STATUS_OUTOFDATE)
				{
					this.fileState = StatusKind.Unknown;
					return;
				}
				if ((status & SCCAPI.SccStatus.SCC_STATUS_CHECKEDOUT) == SCCAPI.SccStatus.SCC_STATUS_CHECKEDOUT)
				{
					this.fileState = StatusKind.UpToDate;
					return;
				}
				// Files in SCC are always UPTODATE unless overriden by another status looked for above
				if (File.Exists(FileName) || Directory.Exists(FileName))
				{
					this.fileState = StatusKind.Normal;	
				}
				else
				{
					this.fileState = StatusKind.Missing;
				}
				return;
			}	
		}
	}
}
