// Stand-in of the IDE framework's property bag (ICSharpCode.Core, not served): named values, e.g. a view's memento.
using System.Collections.Generic;

namespace ICSharpCode.Core
{
    public class Properties
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public bool Contains(string key) => values.ContainsKey(key);

        public T Get<T>(string key, T defaultValue)
        {
            return values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;
        }

        public void Set<T>(string key, T value)
        {
            values[key] = value;
        }
    }
}
