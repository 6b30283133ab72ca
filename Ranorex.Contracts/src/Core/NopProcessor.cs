/*
 * Supplies a content processor that returns its input string unchanged.
 */
namespace Ranorex.Contracts.Core
{
    internal sealed class NopProcessor : IContentProcessor
    {
        public string Process(string input) => input;
    }
}
