/*
 * Returned by WhenChanges; each ThenAlsoNotify names another dependent property.
 */
namespace Ranorex.Dex.Client.ViewModels
{
    public interface IDefineChain
    {
        IDefineChain ThenAlsoNotify(string propertyName);
    }
}
