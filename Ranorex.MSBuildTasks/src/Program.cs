namespace Ranorex.MSBuildTasks
{
	using Ranorex.Core;
	using System.Diagnostics;
	using System.Windows.Forms;

	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main(string[] args)
		{
			// create instance and bind to process id
			var uri = "RxResolveComRefsService_" + Process.GetCurrentProcess().Id.ToString();
			// The uri ends with this process id, which is how the starting task finds this
			// instance.
			IpcRemotingService.Register<RxResolveComRefsService>(uri);

			// The message loop keeps the process alive so the registered service stays reachable.
			Application.Run();
		}
	}
}
