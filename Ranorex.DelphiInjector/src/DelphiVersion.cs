namespace Ranorex.DelphiInjector {
    /// <summary>The compiler version of the Delphi application, as the native library reports it.</summary>
    public enum DelphiVersion {
        Unknown
    }
}
