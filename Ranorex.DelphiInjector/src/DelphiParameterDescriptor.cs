/*
 * Managed description of one method parameter with its .NET data type.
 */
using System;

namespace Ranorex.DelphiInjector {
    [Serializable]
    public class DelphiParameterDescriptor {
        public string Name;
        public string Description;
        public Type DataType;
    }
}
