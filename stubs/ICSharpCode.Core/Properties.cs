// Stand-in of the IDE framework's property bag (ICSharpCode.Core, not served): named values, e.g. a view's memento or
// a settings group; a value read with a default keeps that default, and a changed value is notified.
using System.Collections.Generic;
using System.ComponentModel;

namespace ICSharpCode.Core
{
    public class Properties : INotifyPropertyChanged
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        public bool Contains(string key)
        {
            lock (values)
            {
                return values.ContainsKey(key);
            }
        }

        public T Get<T>(string key, T defaultValue)
        {
            lock (values)
            {
                if (values.TryGetValue(key, out var value) && value is T typed)
                {
                    return typed;
                }
                values[key] = defaultValue;
                return defaultValue;
            }
        }

        public void Set<T>(string key, T value)
        {
            object oldValue;
            lock (values)
            {
                values.TryGetValue(key, out oldValue);
                values[key] = value;
            }
            if (!Equals(oldValue, value))
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(key));
            }
        }
    }
}
