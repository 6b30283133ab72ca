using System;

namespace Ranorex.Plugin
{
	/// <summary>
	/// A reference to an object kept by the <see cref="RefCache"/> of the application's process, passed across the
	/// process boundary in its place.
	/// </summary>
	[Serializable]
	public sealed class RemoteRef
	{
		internal RemoteRef(long id)
		{
			Id = id;
		}

		public long Id { get; private set; }
	}
}
