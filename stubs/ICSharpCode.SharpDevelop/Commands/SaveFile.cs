// Stand-in of the IDE framework's save command (ICSharpCode.SharpDevelop, not served): writes an opened file through
// its current view (the file-saving notice first: e.g. source control makes the file writable); a view that cannot save
// reports it and the file stays unsaved.
using System;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Commands
{
    public static class SaveFile
    {
        public static void Save(OpenedFile file)
        {
            if (file == null || file.IsUntitled)
            {
                return;
            }
            try
            {
                ICSharpCode.Core.FileUtility.RaiseFileSaving(new ICSharpCode.Core.FileNameEventArgs(file.FileName));
                file.SaveToDisk();
            }
            catch (FileSaveFailedException ex)
            {
                MessageService.ShowError(ex.Message);
            }
            catch (Exception ex) when (ex is System.IO.IOException || ex is UnauthorizedAccessException)
            {
                MessageService.ShowError("Unable to save " + file.FileName + ": " + ex.Message);
            }
        }
    }
}
