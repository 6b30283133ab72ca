/*
 * Bit flags for optional injector features; None sets no bit.
 */
using System;

namespace Ranorex.DelphiInjector {
    [Flags]
    public enum DelphiFeatureFlags {
        None = 0,
        DelphiVcl = 1
    }
}
