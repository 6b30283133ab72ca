/*
 * Managed description of a Delphi method: name, .NET return type, parameters.
 */
using System;

namespace Ranorex.DelphiInjector {
    [Serializable]
    public class DelphiMethodDescriptor {
        public string Name;
        public Type Returns;
        public DelphiParameterDescriptor[] Params;
    }
}
