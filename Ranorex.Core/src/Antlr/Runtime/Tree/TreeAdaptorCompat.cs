/*
 * Adds a GetNilNode extension that returns the result of the adaptor's own Nil method unchanged.
 */
namespace Antlr.Runtime.Tree;

internal static class TreeAdaptorCompat
{
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static object GetNilNode(this ITreeAdaptor adaptor)
    {
        return adaptor.Nil();
    }
}
