/*
 * Job issuer filter choices.
 */
namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    public enum IssuerFilter
    {
        /// <summary>
        /// Explicit -1 leaves MyJobs at 0 and AllJobs at 1.
        /// </summary>
        None = -1,
        MyJobs,
        AllJobs
    }
}
