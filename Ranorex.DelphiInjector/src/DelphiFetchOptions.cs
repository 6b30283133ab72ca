using System;

namespace Ranorex.DelphiInjector {
    /// <summary>
    /// Tells the native side which sub-item (role, row, column, tree path) a call refers to.
    /// </summary>
    [Serializable]
    public struct DelphiFetchOptions {
        public RoleType PreferedRoleType { get; set; }
        public long Row { get; set; }
        public long Column { get; set; }
        public long[] TreeLinage { get; set; }
    }
}
