using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Util
{
    public static class Reflector
    {
        /// <summary>
        /// Walks a dot-separated path, so "A.B" reads target.A and then its B. A null, empty or
        /// whitespace path returns target itself. The default flags also find static and non-public
        /// properties.
        /// </summary>
        public static object GetProperty(
            object target,
            string propertyPath,
            BindingFlags flags = BindingFlags.Instance
                                 | BindingFlags.Static
                                 | BindingFlags.Public
                                 | BindingFlags.NonPublic)
        {
            target.CheckNotNull("target");

            if (string.IsNullOrWhiteSpace(propertyPath))
            {
                return target;
            }

            // Empty segments are dropped, so "A..B" behaves like "A.B".
            var propertyNames = propertyPath.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < propertyNames.Length; ++i)
            {
                // Only an intermediate value can be null here, because the starting target was
                // checked above.
                if (target == null)
                {
                    throw new InvalidOperationException(string.Format(Localization.PropErrorBecuaseObjectIsNull1A, propertyNames[i]));
                }

                // Type.GetProperty throws AmbiguousMatchException when more than one property has
                // this name.
                var prop = target.GetType().GetProperty(propertyNames[i], flags);
                if (prop == null)
                {
                    throw new InvalidOperationException(string.Format(Localization.PropNotFoundOnObject2A, target.GetType().Name, propertyNames[i]));
                }

                // A null value from the last segment is returned as is. A null from any earlier
                // segment throws on the next pass.
                target = prop.GetValue(target);
            }

            return target;
        }

        /// <summary>
        /// Gets the element or "item" type of a specified collection.
        /// In case of a generic this is the generic type, in all other cases the type is retrieved from the first item in the collection.
        /// </summary>
        public static Opt<Type> GetCollectionElementType(IEnumerable enumerable)
        {
            if (enumerable == null)
                return None();

            return
                CheckArgumentIsGenericType(enumerable).OrElse(() => CheckFirstItemInCollection(enumerable)).OrElse(() => None());
        }

        internal static Opt<Type> None()
        {
            return Opt<Type>.None;
        }

        internal static Opt<Type> Some(Type type)
        {
            return Opt.From(type);
        }

        /// <summary>
        /// Checks if the enumerable is a generictype. 
        /// Handles System.Collection.Generics.List; yields none if there is more than 1 generic parameter
        /// </summary>
        private static Opt<Type> CheckArgumentIsGenericType(IEnumerable enumerable)
        {
            // Uses the runtime type's generic arguments, so List<string> gives string. Types with
            // several arguments, such as Dictionary<K,V>, yield none and fall back to the first
            // item.
            if (!enumerable.GetType().IsGenericType)
                return None();

            var genericArguments = enumerable.GetType().GetGenericArguments();
            if (genericArguments.Length > 1)
                return None();

            return Some(genericArguments[0]);
        }

        /// <summary>
        /// Checks the 1st element of the enumerable for its type.
        /// </summary>
        private static Opt<Type> CheckFirstItemInCollection(IEnumerable enumerable)
        {
            // Enumerates until the first non-null item. An empty collection, or one holding only
            // nulls, yields none.
            var firstItem = enumerable.Cast<object>().FirstOrDefault(o => o != null);
            if (firstItem == null)
                return None();

            return Some(firstItem.GetType());
        }
    }
}
