using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Keeps objects of the application's process (e.g. a hosted Flash control) for calls that come back later
	/// with their <see cref="RemoteRef"/>; the same object always gets the same reference.
	/// </summary>
	public static class RefCache
	{
		static readonly object sync = new object();
		static readonly Dictionary<long, object> objects = new Dictionary<long, object>();
		static readonly ConditionalWeakTable<object, RemoteRef> references = new ConditionalWeakTable<object, RemoteRef>();
		static long lastId;

		public static RemoteRef GetReference(object obj)
		{
			lock (sync)
			{
				RemoteRef reference;
				if (!references.TryGetValue(obj, out reference))
				{
					reference = new RemoteRef(++lastId);
					references.Add(obj, reference);
					objects.Add(reference.Id, obj);
				}
				return reference;
			}
		}

		public static T GetObject<T>(RemoteRef reference)
		{
			lock (sync)
			{
				object obj;
				if (!objects.TryGetValue(reference.Id, out obj))
					throw new ArgumentException("No object is kept for reference " + reference.Id + ".", nameof(reference));
				return (T)obj;
			}
		}
	}
}
