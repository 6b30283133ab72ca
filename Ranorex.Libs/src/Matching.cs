using System;

namespace Ranorex.Libs
{
    internal interface IWithPredicate
    {
        Predicate<object> Predicate { get; }
    }

    internal interface IMatcher : IWithPredicate
    {
        /// <summary>
        ///     Applies the matcher to the given object.
        /// </summary>
        void Apply(object o);
    }

    internal interface IMatcher<TReturn> : IWithPredicate
    {
        /// <summary>
        ///     Applies the matcher to the given object.
        /// </summary>
        TReturn Apply(object o);
    }
}
