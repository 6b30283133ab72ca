using System;

namespace Ranorex.DelphiInjector {
    /// <summary>
    /// A value read from or written to a Delphi object, with its .NET type.
    /// </summary>
    [Serializable]
    public class DelphiValue {
        public static readonly DelphiValue None = new DelphiValue();

        public Type TypeKind;
        public object Value;
    }
}
