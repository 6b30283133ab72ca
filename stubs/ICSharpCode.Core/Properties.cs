// Stand-in of the IDE host's property container (ICSharpCode.Core, the IDE framework the add-ins plug into; no registry
// serves it): named values of one settings group; a value read with a default keeps that default, as the host does.
using System.Collections.Generic;
using System.ComponentModel;

namespace ICSharpCode.Core
{
    public class Properties : INotifyPropertyChanged
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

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
