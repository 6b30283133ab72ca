/*
 * Reads a type's instance properties, and the attributes of a given type on a property, through
 * reflection.
 */
namespace Ranorex.Plugin.Mobile.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    internal class ReflectionHelper
    {
        /// <summary>
        /// Returns public and non-public instance properties; includeInherited false limits them to
        /// the type's own declarations. Private properties of base classes are not returned either
        /// way.
        /// </summary>
        public static PropertyInfo[] GetProperties(Type t, bool includeInherited)
        {
            var bindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            if (!includeInherited)
            {
                bindingFlags = bindingFlags | BindingFlags.DeclaredOnly;
            }

            return t.GetProperties(bindingFlags);
        }

        public static bool HasAttribute<T>(PropertyInfo pi)
            where T : Attribute
        {
            return GetPropertyAttributesWithType<T>(pi).Count > 0;
        }

        public static IList<T> GetPropertyAttributesWithType<T>(PropertyInfo pi)
            where T : Attribute
        {
            return GetPropertyAttributesWithTypeInternal<T>(pi);
        }

        /// <summary>
        /// Inherited attributes are not searched (GetCustomAttributes(false)); attributes whose
        /// types derive from T also match because of the as cast.
        /// </summary>
        private static IList<T> GetPropertyAttributesWithTypeInternal<T>(PropertyInfo pi) where T : Attribute
        {
            var resultList = new List<T>();
            foreach (var attrib in pi.GetCustomAttributes(false))
            {
                var expectedAttrib = attrib as T;
                if (expectedAttrib != null)
                {
                    resultList.Add(expectedAttrib);
                }
            }

            return resultList;
        }
    }
}
