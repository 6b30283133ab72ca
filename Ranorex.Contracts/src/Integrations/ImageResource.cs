/*
 * Names the three item kinds whose test suite image can be requested.
 */
namespace Ranorex.Contracts.Integrations
{
    internal enum ImageResource
    {
        TestCase,
        TestSuite,
        SmartFolder
    }
}
