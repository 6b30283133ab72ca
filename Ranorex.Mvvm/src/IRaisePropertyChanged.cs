/*
 * Lets other code raise a property-change notification on an implementer by name.
 */
namespace Ranorex.Mvvm
{
    public interface IRaisePropertyChanged
    {
        void RaisePropertyChanged(string propertyName);
    }
}
