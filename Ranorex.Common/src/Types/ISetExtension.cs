namespace Ranorex.Common.Types
{
    /// <summary>
    /// Second step of building a <see cref="FileName"/>: the name is set, the extension follows.
    /// </summary>
    public interface ISetExtension
    {
        FileName AndExtension(FileExtension extension);
    }
}
