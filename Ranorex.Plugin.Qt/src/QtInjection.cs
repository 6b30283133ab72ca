/*
 * Exposes Qt injection registration across a Remoting boundary, passing the library path straight
 * to the injector.
 */
using System;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Controls (un)instrumenting of an application
	/// </summary>
	public sealed class QtInjection : MarshalByRefObject, IQtInjection
	{
		/// <inheritdoc />
		public void Register(string qtLibPath)
		{
			Ranorex.QtInjector.QtInjection.Register(qtLibPath);
		}

		/// <inheritdoc />
		[Obsolete("Legacy Remoting lifetime service; retained to preserve the infinite-lease behavior for the marshalled Qt injection object.")]
		public override object InitializeLifetimeService()
		{
			// Returning null gives the object an infinite lease.
			return null;
		}
	}
}
