/*
 * Creates a Locked wrapper, with its type argument inferred from the value.
 */
namespace Ranorex.Plugin.Wpf.Core.Common
{
    internal static class Locked
    {
        public static Locked<T> From<T>( T value )
        {
            return new Locked<T>( value );
        }
    }
}
