// Stand-in of the IDE host's property-change notice (ICSharpCode.Core, the IDE framework the add-ins plug into; no
// registry serves it).
using System;

namespace ICSharpCode.Core
{
    public class PropertyChangedEventArgs : EventArgs
    {
        public PropertyChangedEventArgs(Properties properties, string key, object oldValue, object newValue)
        {
            Properties = properties;
            Key = key;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public Properties Properties { get; }

        public string Key { get; }

        public object OldValue { get; }

        public object NewValue { get; }
    }
}
