namespace Ranorex.Plugin
{
	/// <summary>
	/// Qt injection support
	/// </summary>
	public interface IQtInjection
	{
		/// <summary>
		/// Injects the qt-Process when Ranorex is started
		/// </summary>
		/// <param name="qtLibPath">path to Qt-DLLs</param>
		void Register(string qtLibPath);
	}
}
