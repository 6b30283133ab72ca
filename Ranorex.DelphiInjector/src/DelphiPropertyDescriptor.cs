/*
 * Managed description of a Delphi property: name, .NET type, and whether it is read-only.
 */
using System;

namespace Ranorex.DelphiInjector {
    [Serializable]
    public class DelphiPropertyDescriptor {
        public string Name;
        public string Description;
        public Type DataType;
        public bool ReadOnly;
    }
}
