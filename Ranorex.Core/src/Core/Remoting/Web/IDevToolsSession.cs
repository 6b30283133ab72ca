using System.Windows.Forms;
using Ranorex.Core.Remoting.Web;

namespace Ranorex.Core.Remoting.Web
{
	/// <summary>
	/// A session that provides access to a browser session
	/// </summary>
	public interface IDevToolsSession
	{
		/// <summary>
		/// Gets the browser session
		/// </summary>
		object GetBrowserSession ();
	}
}
