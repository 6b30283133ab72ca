/*
 * Contract for objects whose read-only state can be both read and set.
 */
namespace Ranorex.Core
{
    internal interface IReadOnlyCapable
    {
        bool IsReadOnly
        {
            get;
            set;
        }
    }
}
