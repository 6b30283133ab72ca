/*
 * Contract for advancing progress by one step per Tick call.
 */
using OmniSharp.Models;

namespace System.Linq
{
	public interface IProgressTicker
	{
		void Tick ();
	}
}
