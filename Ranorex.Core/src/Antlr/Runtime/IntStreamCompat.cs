/*
 * Lets callers use a Size() extension call to read the stream's Count property, returning the same
 * value.
 */
namespace Antlr.Runtime;

internal static class IntStreamCompat
{
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static int Size(this IIntStream stream)
    {
        return stream.Count;
    }
}
