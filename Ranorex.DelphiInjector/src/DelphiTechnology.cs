namespace Ranorex.DelphiInjector {
    /// <summary>The UI library of the Delphi application, as the native library reports it.</summary>
    public enum DelphiTechnology {
        Unknown,
        Vcl
    }
}
