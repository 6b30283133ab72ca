/*
 * Resolves on-disk paths for RanorexFile entries: an existing file, a path to create, or an
 * existing path that falls back to a create path.
 */
namespace Ranorex.Libs.IO
{
    using Ranorex.Common.Types;

    internal interface IRanorexPathService
    {
        Opt<string> TryGetExistingFilePath(RanorexFile file);

        string GetCreateFilePath(RanorexFile file);

        string GetExistingFilePath(RanorexFile file);

        string GetExistingOrCreateFilePath(RanorexFile file);
    }
}
