using System.Threading.Tasks;

namespace Ranorex.Core.Contracts
{
	/// <summary>
	/// Implemented by remote automation objects so callers can check that the other side still answers.
	/// </summary>
	public interface IPingable
	{
		Task<bool> Ping();
	}
}
