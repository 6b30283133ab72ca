using System;
using System.Threading.Tasks;

namespace Ranorex.Common.Network
{
    /// <summary>
    /// Tells whether this machine reaches the internet.
    /// </summary>
    public interface IInternetConnectionChecker : IDisposable
    {
        Task<bool> HasInternetConnectionAsync();
    }
}
