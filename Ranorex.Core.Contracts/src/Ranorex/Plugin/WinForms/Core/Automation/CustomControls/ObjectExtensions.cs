/*
 * Converts between objects and property dictionaries by reflection: ToObject builds a new T and
 * copies each entry whose key string names a public property, ignoring other keys, while
 * AsDictionary reads property values into a map keyed by name.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Plugin.WinForms.Core.Automation.CustomControls;

public static class ObjectExtensions
{
    public static T ToObject<T>(this IDictionary<object, object> source)
        where T : class, new()
    {
        T dObject = new T();
        var type = dObject.GetType();

        foreach (var item in source)
        {
            var prop = type.GetProperty(item.Key.ToString());
            prop?.SetValue(dObject, item.Value, null);
        }

        return dObject;
    }

    public static IDictionary<string, object> AsDictionary(this object source, System.Reflection.BindingFlags bindingAttr = System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
        => source.GetType().GetProperties(bindingAttr).ToDictionary
        (
            propInfo => propInfo.Name,
            propInfo => propInfo.GetValue(source, null)
        );
}
