/*
 * Pairs a key and a value with a list of immediate child groups; summary writers treat a null list
 * as having no children.
 */
namespace Ranorex.Libs.PerformanceLogger;

internal struct Group<TKey, TValue>
{
    public readonly TKey Key;
    public readonly TValue Value;
    public readonly List<Group<TKey, TValue>> ImmediateGroupedChildren;

    public Group(TKey key, TValue value, List<Group<TKey, TValue>> children)
    {
        this.Key = key;
        this.Value = value;
        this.ImmediateGroupedChildren = children;
    }
}
