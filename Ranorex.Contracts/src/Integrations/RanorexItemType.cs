namespace Ranorex.Contracts.Integrations
{
    /// <summary>
    /// Keys for RxOS service provider result dictionaries.
    /// </summary>
    internal static class RanorexItemType
    {
        /// <summary>
        /// Test suites
        /// </summary>
        internal static readonly string TestSuites = "suites";
        /// <summary>
        /// Test cases
        /// </summary>
        internal static readonly string TestCases = "cases";
    }
}
