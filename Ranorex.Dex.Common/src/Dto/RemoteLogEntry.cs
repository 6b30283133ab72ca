/*
 * Log entry with timestamp, category and message; Create stamps it with the shared time provider's
 * current UTC time at offset zero.
 */
using System;

using Ranorex.Dex.Common.Util;

namespace Ranorex.Dex.Common.Dto {
	public class RemoteLogEntry : IRemoteLogEntry {

		public DateTimeOffset Timestamp { get; set; }

		public string Category { get; set; }

		public string Message { get; set; }

		public static RemoteLogEntry Create(string category, string message) =>
			new RemoteLogEntry {
				Timestamp = new DateTimeOffset(BaseServices.TimeProvider.UtcNow, TimeSpan.Zero),
				Category = category,
				Message = message,
			};
	}
}
