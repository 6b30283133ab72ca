namespace Ranorex.Plugin.Wpf.Core.TreeBuilding.Base {
    /// <summary>
    /// Holds one step of an unfolded lineage, so that a step can be told apart from its end (null).
    /// </summary>
    internal sealed class q<T> {
        public q(T current) {
            Current = current;
        }

        public T Current { get; }
    }
}
