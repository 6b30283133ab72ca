using System.Drawing.Imaging;
using NLog;

using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Reporting;

using Ranorex.Core.Testing;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Which button of the spinbox shold be pressed?
	/// </summary>
	public enum SpinBoxButtonKind {
		/// <summary>
		/// Up button.
		/// </summary>
		Up = 1,
		/// <summary>
		/// Down button.
		/// </summary>
		Down = 2
	}
}
