/*
 * Tests whether an object matches the string given as r.
 */
namespace Ranorex.Core.Remote
{
    internal interface ISearchable
    {
        bool Match(string r);
    }
}
