using System;

namespace Ranorex.Core.Repository
{
	/// <summary>
	/// The FileNameResolve event object
	/// </summary>
	public class FileNameResolveEventArgs : EventArgs
	{
		///<summary>
		/// The local file name of the repository to be loaded
		/// </summary>
		public string FileName
		{
			get;
			set;
		}
	}
}
