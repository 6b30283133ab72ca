namespace Ranorex.Core.Remote
{
    /// <summary>
    /// The view showing the details of an endpoint (provided by the endpoint's remote plug-in).
    /// </summary>
    internal interface IEndpointDetailsControl
    {
    }
}
