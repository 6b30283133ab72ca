namespace Ranorex.DelphiInjector {
    /// <summary>Which field of an <see cref="InteropValue"/> holds the value.</summary>
    internal enum GetValueResult {
        None,
        Int,
        Float,
        String
    }
}
