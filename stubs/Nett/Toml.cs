// Stand-in for Nett's Toml entry points (Nett is not served): maps the public properties of an
// object to a TOML table and back; the TOML text itself is read and written by Tomlyn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tomlyn;
using Tomlyn.Model;

namespace Nett
{
    public static class Toml
    {
        public static T ReadString<T>(string text, TomlSettings settings)
        {
            var table = TomlSerializer.Deserialize<TomlTable>(text, (TomlSerializerOptions)null);
            var result = settings.Creators.TryGetValue(typeof(T), out var create) ? create() : Activator.CreateInstance(typeof(T));
            // Only the top-level public read-write properties are filled, each from the table key
            // of the same name and converted by FromToml; Nett also maps nested tables onto nested
            // objects, which this stub does not.
            foreach (var property in Properties(result.GetType()))
            {
                if (table.TryGetValue(property.Name, out var raw))
                {
                    property.SetValue(result, FromToml(raw, property.PropertyType, settings));
                }
            }

            return (T)result;
        }

        public static string WriteString<T>(T obj, TomlSettings settings)
        {
            var table = new TomlTable();
            foreach (var property in Properties(obj.GetType()))
            {
                var value = property.GetValue(obj);
                if (value != null)
                {
                    table[property.Name] = ToToml(value, property.PropertyType, settings);
                }
            }

            return TomlSerializer.Serialize(table, (TomlSerializerOptions)null);
        }

        private static IEnumerable<PropertyInfo> Properties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0);
        }

        private static object FromToml(object raw, Type type, TomlSettings settings)
        {
            if (settings.FromToml.TryGetValue(type, out var convert))
            {
                return convert(raw);
            }

            if (type.IsEnum)
            {
                return Enum.Parse(type, raw.ToString());
            }

            if (type == typeof(List<string>))
            {
                return ((IEnumerable)raw).Cast<object>().Select(o => o.ToString()).ToList();
            }

            return Convert.ChangeType(raw, type);
        }

        private static object ToToml(object value, Type type, TomlSettings settings)
        {
            if (settings.ToToml.TryGetValue(type, out var convert))
            {
                value = convert(value);
            }
            else if (type.IsEnum)
            {
                value = value.ToString();
            }
            else if (value is IEnumerable<string> items)
            {
                var array = new TomlArray();
                foreach (var item in items)
                {
                    array.Add(item);
                }

                return array;
            }

            return value is int i ? (long)i : value;
        }
    }
}
