/*
 * Integer result status codes from 1 to 5; no constant uses 0.
 */
namespace Ranorex.Integrations.TestRail.Core.RestApi
{
    internal static class ResultStatusId
    {
        public const int Passed = 1;
        public const int Blocked = 2;
        public const int Untested = 3;
        public const int Retest = 4;
        public const int Failed = 5;
    }
}
