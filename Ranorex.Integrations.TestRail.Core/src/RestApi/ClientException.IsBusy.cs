namespace Ranorex.Integrations.TestRail.Core.RestApi
{
    public partial class ClientException
    {
        /// <summary>
        /// The service answered that it is unavailable for now (HTTP 503, e.g. maintenance or overload), so the
        /// same call may succeed later.
        /// </summary>
        public bool IsBusy => StatusCode == "503";
    }
}
