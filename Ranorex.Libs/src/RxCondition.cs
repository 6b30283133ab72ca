/*
 * Provides a small pattern-matching helper. Case<T> builds matchers that fire when the value is a
 * T, Else builds catch-all matchers, and Match runs the first matcher in list order whose
 * predicate accepts the value. When none does, Match throws ArgumentOutOfRangeException naming the
 * value's runtime type. Cases packs matchers into a list that can be built once and reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ranorex.Libs
{
    internal static class RxCondition
    {
        public static void Match<TBase>(TBase o, IList<IMatcher> matcher)
        {
            // Order matters: a catch-all from Else placed before a Case hides it, so Else entries
            // belong at the end.
            var matchFor = matcher.FirstOrDefault(m => m.Predicate(o));
            if (matchFor != null)
            {
                matchFor.Apply(o);
                return;
            }
            // For a null o, GetType throws NullReferenceException. No Case<T> predicate accepts
            // null, because null is not a T, so only an Else matcher handles null.
            throw Else.NoMatchException(o.GetType());
        }

        public static TReturn Match<TBase, TReturn>(TBase o, IList<IMatcher<TReturn>> matcher)
        {
            var matchFor = matcher.FirstOrDefault(m => m.Predicate(o));
            if (matchFor != null)
            {
                return matchFor.Apply(o);
            }
            throw Else.NoMatchException(o.GetType());
        }


        public static void Match<TBase>(TBase o, params IMatcher[] matcher)
        {
            Match(o, matcher.ToList());
        }


        public static TReturn Match<TBase, TReturn>(TBase o, params IMatcher<TReturn>[] matcher)
        {
            return Match(o, matcher.ToList());
        }

        public static IList<IMatcher<TReturn>> Cases<TReturn>(params IMatcher<TReturn>[] matcher)
        {
            return matcher.ToList();
        }

        public static IList<IMatcher> Cases(params IMatcher[] matcher)
        {
            return matcher.ToList();
        }

        internal static class Case<T>
        {
            public static IMatcher Do(Action<T> a)
            {
                return new Matcher<T>(o => o is T, a);
            }

            public static IMatcher<TReturn> Do<TReturn>(Func<T, TReturn> f)
            {
                return new Matcher<T, TReturn>(o => o is T, f);
            }
        }

        internal static class Else
        {
            public static IMatcher Default()
            {
                // Default silently ignores unmatched values, whereas Fail turns them into the same
                // exception type that Match throws.
                return new Matcher<object>(o => true, _ => { });
            }

            public static IMatcher Do(Action<object> a)
            {
                return new Matcher<object>(o => true, a);
            }

            public static IMatcher<TReturn> Default<TReturn>()
            {
                // The returning variant yields default(TReturn), for example 0 for int or null for
                // reference types.
                return new Matcher<object, TReturn>(o => true, _ => default(TReturn));
            }

            public static IMatcher<TReturn> Do<TReturn>(Func<object, TReturn> f)
            {
                return new Matcher<object, TReturn>(o => true, f);
            }

            public static IMatcher Fail(string message)
            {
                // The exception is built and thrown only when this matcher is applied, that is,
                // when nothing earlier in the list matched.
                return new Matcher<object>(o => true, _ => { throw NoMatchException(message); });
            }

            public static IMatcher<TReturn> Fail<TReturn>(string message)
            {
                return new Matcher<object, TReturn>(o => true, _ => { throw NoMatchException(message); });
            }

            internal static Exception NoMatchException(Type t)
            {
                return NoMatchException("No match found for " + t.FullName + ".");
            }

            internal static Exception NoMatchException(string message)
            {
                return new ArgumentOutOfRangeException("MatchArgument", message);
            }
        }
    }
}
