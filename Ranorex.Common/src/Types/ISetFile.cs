namespace Ranorex.Common.Types
{
    /// <summary>
    /// Second step of building an <see cref="AbsoluteFilePath"/>: the directory is set, the file follows.
    /// </summary>
    public interface ISetFile
    {
        AbsoluteFilePath AndFile(FileName file);
    }
}
