namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    /// <summary>
    /// A property description together with the object it was read from.
    /// </summary>
    internal sealed class SourcedPropertyDescription<TSource, TProperty>
    {
        public SourcedPropertyDescription(TSource source, TProperty property)
        {
            Source = source;
            Property = property;
        }

        public TSource Source { get; }

        public TProperty Property { get; }
    }
}
