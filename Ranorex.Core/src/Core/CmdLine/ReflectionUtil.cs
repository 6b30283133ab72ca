/*
 * Reflection helpers for binding command-line options to attributed properties. They find types,
 * their public instance properties and the attributes on those properties. RetrievePropertyList
 * pairs each writable property of an object with each matching attribute. Attribute lookups here
 * pass false, so attributes inherited from base members are not returned.
 */
namespace Ranorex.Core.CmdLine
{
  using System;
  using System.Collections.Generic;
  using System.Reflection;

  internal static class ReflectionUtil
  {
    // Retrieves all properties with settable setter of target object.
    public static IList<Pair<PropertyInfo, TAttribute>> RetrievePropertyList<TAttribute>(object target)
      where TAttribute : System.Attribute
    {
      IList<Pair<PropertyInfo, TAttribute>> result = new List<Pair<PropertyInfo, TAttribute>>();
      // A null target yields an empty list rather than an exception.
      if (target == null)
      {
        return result;       // return empty list
      }

      PropertyInfo[] propInfos = target.GetType().GetProperties();
      foreach (PropertyInfo pi in propInfos)     // iterate over all properties
      {
        if (pi == null)
        {
          continue;
        }
        if (!(pi.CanWrite && pi.CanRead))     // require both getter and setter
        {
          continue;
        }
        // GetSetMethod() returns only a public setter, so properties with a non-public setter are
        // skipped, as are static ones.
        MethodInfo setter = pi.GetSetMethod();
        if (setter == null || setter.IsStatic)
        {
          continue;
        }

        System.Attribute[] attribs = Attribute.GetCustomAttributes(pi, typeof(TAttribute), inherit : false);
        // A property with several matching attributes, such as a repeated AllowMultiple attribute,
        // yields one pair per attribute.
        foreach (System.Attribute attrib in attribs)
        {
          result.Add(new Pair<PropertyInfo, TAttribute>(pi, (TAttribute)(object)attrib));
        }
      }
      return result;
    }


    public static T CreateObjectInstance<T>(Type t) where T : class
    {
      // Needs a public parameterless constructor, and the cast throws if the instance is not a T.
      return (T)Activator.CreateInstance(t);
    }

    public static IList<T> GetAttributes<T>(Type t, bool searchProperties, bool includeInherited) where T : Attribute
    {
      List<T> attribs = new List<T>();

      // Type-level attributes come first, then those of each property. Using "as T" also keeps
      // attributes derived from T.
      foreach (object attrib in t.GetCustomAttributes(false))
      {
        T att = attrib as T;
        if (att != null)
          attribs.Add(att);
      }

      if (searchProperties)
      {
        foreach (PropertyInfo pi in GetProperties(t, includeInherited))
        {
          foreach (T attr in GetPropertyAttributesWithType<T>(pi))
          {
            attribs.Add(attr);
          }
        }
      }
      return attribs;
    }

    public static PropertyInfo[] GetProperties(Type t, bool includeInherited)
    {
      BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;

      // DeclaredOnly drops properties declared in base types.
      if (!includeInherited)
        flags |= BindingFlags.DeclaredOnly;

      return t.GetProperties(flags);
    }


    public static IList<T> GetPropertyAttributesWithType<T>(PropertyInfo pi) where T : Attribute
    {
      List<T> attribs = new List<T>();

      foreach (object attrib in pi.GetCustomAttributes(false))
      {
        T att = attrib as T;
        if (att != null)
          attribs.Add(att);
      }
      return attribs;
    }


    public static bool HasAttributeOfType<T>(PropertyInfo pi) where T : Attribute
    {
      // A null property yields false instead of an exception.
      return (pi != null) && ((GetPropertyAttributesWithType<T>(pi)).Count > 0);
    }


    public static IList<Type> GetTypesWithProperty(IList<Type> typesToCheck, Type propertyType)
    {
      List<Type> types = new List<Type>();
      foreach (Type t in typesToCheck)
      {
        // Matches the exact property type, not assignable ones. A type is added once per matching
        // property, so it can appear more than once.
        foreach (PropertyInfo pi in t.GetProperties())
        {
          if (pi.PropertyType == propertyType)
          {
            types.Add(t);
          }
        }
      }

      return types;
    }


    public static IList<Type> GetSubTypesOfType<T>(Assembly asm)
      where T : class
    {
      List<Type> result = new List<Type>();

      foreach (Type t in asm.GetTypes())
      {
        // IsSubclassOf excludes T itself.
        if (t.IsSubclassOf(typeof(T)))
        {
          result.Add(t);
        }
      }

      return result;
    }


    public static IList<Type> GetTypesWithAttribute<T>(IList<Type> allTypes, bool searchProperties)
      where T : System.Attribute
    {
      List<Type> result = new List<Type>();

      foreach (Type t in allTypes)
      {
        // Only properties declared on the type itself are searched.
        if (GetAttributes<T>(t, searchProperties, includeInherited : false).Count > 0)
          result.Add(t);
      }
      return result;
    }


    public static IList<PropertyInfo> GetPropertiesAttributeIsAppliedOn<TAttribute>(Type t, bool includeInherited)
      where TAttribute : System.Attribute
    {
      // Unlike HasAttributeOfType, this method rejects a null type.
      if (t == null)
      {
        throw new ArgumentNullException(nameof(t));
      }

      List<PropertyInfo> propertyInfos = new List<PropertyInfo>();
      foreach (PropertyInfo pi in GetProperties(t, includeInherited))
      {
        if (GetPropertyAttributesWithType<TAttribute>(pi).Count > 0)
        {
          propertyInfos.Add(pi);
        }
      }
      return propertyInfos;
    }
  }
}
