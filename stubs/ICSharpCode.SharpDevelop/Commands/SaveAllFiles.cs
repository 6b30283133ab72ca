// Stand-in of the IDE framework's save-all command (ICSharpCode.SharpDevelop, not served): saves every changed open file.
namespace ICSharpCode.SharpDevelop.Commands
{
    public static class SaveAllFiles
    {
        public static void SaveAll()
        {
            foreach (OpenedFile file in FileService.OpenedFiles)
            {
                if (file.IsDirty)
                {
                    SaveFile.Save(file);
                }
            }
        }
    }
}
