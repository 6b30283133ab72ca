using System.Linq;

namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
    /// <summary>
    /// Base type of a custom conflict resolver implementation.
    /// </summary>
    public abstract class ConflictResolverBase<T>
    {
        /// <summary>
        /// Transparent delegate-conversion operator for conflict resolver implementations.
        /// </summary>
        public static implicit operator MergeConflictResolverDelegate<T>(ConflictResolverBase<T> impl) =>
            impl != null ? (MergeConflictResolverDelegate<T>)impl.Resolve : null;

        /// <summary>
        /// Resolves a merge conflict.
        /// </summary>
        public abstract ConflictResolution Resolve(MergeConflict<T> conflict);
    }

    /// <summary>
    /// Implements a chain of conflict resolvers that callback to the next one as long as the return value is <see cref="ConflictResolution.Continue"/>.
    /// </summary>
    public class MergeConflictResolverChain<T> : ConflictResolverBase<T>
    {
        /// <summary>
        /// The resolvers in the chain
        /// </summary>
        private readonly MergeConflictResolverDelegate<T>[] resolversDelegate;

        /// <summary>
        /// Initializes the chain
        /// </summary>
        public MergeConflictResolverChain(params MergeConflictResolverDelegate<T>[] resolversDelegate)
        {
            // Null entries are dropped once here so Resolve can invoke each handler without a null
            // check; an empty chain resolves every conflict to Fail.
            this.resolversDelegate = resolversDelegate.Where(r => r != null).ToArray();
        }

        /// <inheritdoc />
        public override ConflictResolution Resolve(MergeConflict<T> conflict)
        {
            foreach (var handler in this.resolversDelegate)
            {
                // Handlers run in constructor order, and the first result other than Continue ends
                // the chain, so later handlers never see that conflict.
                var res = handler(conflict);
                if (res != ConflictResolution.Continue) return res;
            }

            // fail: the conflict could not be handled
            return ConflictResolution.Fail;
        }
    }
}
