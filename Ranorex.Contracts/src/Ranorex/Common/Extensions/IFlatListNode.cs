/*
 * Describes a node in a flat list by its id and an optional parent id.
 */
using Ranorex.Common.Types;

namespace Ranorex.Common.Extensions
{
    internal interface IFlatListNode<T>
    {
        T Id { get; }
        Opt<T> ParentId { get; }
    }
}
