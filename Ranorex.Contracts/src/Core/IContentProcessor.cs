/*
 * Declares a contract that turns one input string into another string.
 */
namespace Ranorex.Contracts.Core
{
    public interface IContentProcessor
    {
        string Process(string input);
    }
}
