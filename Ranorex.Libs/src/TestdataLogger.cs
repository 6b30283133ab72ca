namespace Ranorex.Libs
{
    /// <summary>Justification texts for code analysis suppressions.</summary>
    internal static class TestdataLogger
    {
        internal const string Invariant = "The instance holds no unmanaged resources; Dispose only restores the original value.";
    }
}
