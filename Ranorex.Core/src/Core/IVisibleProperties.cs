/*
 * Exposes an object of visible properties together with a read-only flag.
 */
namespace Ranorex.Core
{
    internal interface IVisibleProperties
    {
        object VisibleProperties { get; }

        bool IsReadOnly { get; }
    }
}
