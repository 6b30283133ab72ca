/*
 * Adds a DecrFollowingSP extension that lowers the shared state's _fsp field by one on each call,
 * with no bounds check.
 */
namespace Antlr.Runtime;

internal static class RecognizerSharedStateCompat
{
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static void DecrFollowingSP(this RecognizerSharedState state)
    {
        state._fsp--;
    }
}
