/*
 * Decides whether to fetch the DOM: in Always mode it always fetches, otherwise only when there
 * are changes.
 */
namespace Ranorex.Plugin.Integrate
{
    internal static class FetchDomModeExtensions
    {
        public static bool ShouldFetch( this FetchDomMode mode, bool domHasChanges )
        {
            return mode == FetchDomMode.Always | domHasChanges;
        }
    }
}
