/*
 * Keeps a process-wide table of enum types and converts between int values and comma-separated key
 * strings. Each type is a list of key/value pairs parsed from text such as "A=1;B=2;None=0".
 * Register fills the table once per type name, and ToKey, ToValue and IsEnum only read it. All
 * four take the same lock around the shared dictionary.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Plugin
{
       /// <summary>
       /// Converts between enum int vales from remote process and string representations as they are known on .NET side.  
       /// </summary>
      internal class QEnumHelper
      {
          class EnumPair
          {
              public string Key;
              public int Value;
          }

          private static readonly object enumLock = new object();
          /// <summary>
          /// Keyed by enum type name; the first Register call for a type fixes its pair list.
          /// </summary>
          static readonly Dictionary<string, List<EnumPair>> store = new Dictionary<string, List<EnumPair>>();

          public static void Register(string enumType, string enumData)
          {
              var data = enumData.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
              lock (enumLock)
              {
                  // A second Register for a known type is ignored even if its data differs.
                  if (store.ContainsKey(enumType))
                      return;
                  var pairs = store[enumType] = new List<EnumPair>();
                  foreach (var pair in data)
                  {
                      // Each entry must be key=value with an int value, or split[1] or int.Parse
                      // throws.
                      var split = pair.Split('=');
                      pairs.Add(new EnumPair { Key = split[0], Value = int.Parse(split[1]) });
                  }
              }
          }

          public static string ToKey(string enumType, int value)
          {
              lock (enumLock)
              {
                  List<EnumPair> list;
                  if (store.TryGetValue(enumType, out list))
                  {
                      // Collects each key whose nonzero bits are all set in value, and zero-valued
                      // keys only when value is 0. With A=1;B=2;None=0, value 3 gives "A,B" and 0
                      // gives "None". No match yields an empty string; an unknown type yields
                      // null.
                      var fkeys = new List<string>();
                      foreach (var p in list)
                          if (p.Value != 0 && (p.Value & value) == p.Value // normal flag, all the flags set
                             || value == 0 && p.Value == 0) // 0 flag
                              fkeys.Add(p.Key);
                      return string.Join(",", fkeys.ToArray());
                  }
              }
              return null;
          }

          public static int ToValue(string enumType, string value)
          {
              // ORs the values of the trimmed keys, so " A , B" gives 3. Unknown keys are skipped,
              // and an unknown type gives 0.
              var keys = value.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
              lock (enumLock)
              {
                  List<EnumPair> list;
                  if (store.TryGetValue(enumType, out list))
                  {
                      var ret = 0;
                      foreach (var k in keys)
                      {
                          var qkey = k.Trim();                            
                          // Two stored pairs with the same key make SingleOrDefault throw.
                          var pair = list.SingleOrDefault(p => p.Key == qkey);
                          if (pair != null)
                              ret |= pair.Value;
                      }
                      return ret;
                  }
              }
              return 0;
          }

          public static bool IsEnum(string type)
          {
              lock (enumLock)
              {
                  return store.ContainsKey(type);
              }
          }
      }
}
