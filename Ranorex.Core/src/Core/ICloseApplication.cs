namespace Ranorex.Core
{
    /// <summary>
	/// Interface to be implemented by adapters that support closing their parent application.
	/// </summary>
	internal interface ICloseApplication
	{
		/// <summary>
		/// Closes the application.
		/// </summary>
		void CloseApplication();
	}
}
