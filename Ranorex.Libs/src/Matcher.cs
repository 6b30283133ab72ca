/*
 * Pairs a type-test predicate with an action or a function. RxCondition.Match checks Predicate
 * first and then calls Apply on the first matcher that accepts the value.
 */
using System;

namespace Ranorex.Libs
{
    internal class Matcher<T> : IMatcher, IWithPredicate
    {
        public Matcher(Predicate<object> p, Action<T> a)
        {
            Predicate = p;
            action = a;
        }

        private Action<T> action;

        public Predicate<object> Predicate { get; }

        public void Apply(object o)
        {
            // The cast throws InvalidCastException when o is not a T, so Apply is meant to run
            // only after Predicate accepted o.
            action((T)o);
        }
    }

    internal class Matcher<T, TReturn> : IMatcher<TReturn>, IWithPredicate
    {
        public Matcher(Predicate<object> p, Func<T, TReturn> f)
        {
            Predicate = p;
            func = f;
        }

        private Func<T, TReturn> func;

        public Predicate<object> Predicate { get; }

        public TReturn Apply(object o)
        {
            return func((T)o);
        }
    }
}
