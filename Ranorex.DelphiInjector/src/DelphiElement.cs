using System;

namespace Ranorex.DelphiInjector {
    /// <summary>
    /// One Delphi object (control or item) as the injector describes it.
    /// </summary>
    [Serializable]
    public class DelphiElement {
        public IntPtr Object;
        public IntPtr Handle;
        public string Name;
        public RoleType Role;
        public string Type;
        public string FullType;
        public string[] FullTypeLineage;
        public long Row;
        public long Column;
        public bool DelphiOnly;
    }
}
