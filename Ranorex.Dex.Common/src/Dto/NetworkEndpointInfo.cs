/*
 * Agent address with a display name and an optional agent name, convertible to and from a plain
 * string form. Equality and hash use only the lowercased address text, so names never affect them.
 */
using System;

using Ranorex.Common.Types;

namespace Ranorex.Dex.Common.Dto {
	/// <summary>
	/// The address of an agent with the names it answered with; equal when the address is equal.
	/// </summary>
	public class NetworkEndpointInfo : IEquatable<NetworkEndpointInfo> {

		public Uri Location { get; }

		public string DisplayName { get; set; }

		public Opt<Name> Name { get; set; }

		public NetworkEndpointInfo(Uri location) {
			Location = location;
			// Until the agent answers, the host part of the address serves as display name.
			DisplayName = GetDisplayNameFromApiUrl(location);
			Name = Opt<Name>.None;
		}

		public NetworkEndpointInfo(string location) : this(new Uri(location)) {
		}

		public static string GetDisplayNameFromApiUrl(Uri url) => url.Host;

		/// <summary>
		/// Null or empty names become None, matching ToPlain, which writes None as null.
		/// </summary>
		public static NetworkEndpointInfo FromPlain(PlainNetworkEndpointInfo p) =>
			new NetworkEndpointInfo(p.Location) {
				DisplayName = p.DisplayName,
				Name = string.IsNullOrEmpty(p.Name) ? Opt<Name>.None : Opt.From(new Name(p.Name)),
			};

		public PlainNetworkEndpointInfo ToPlain() =>
			new PlainNetworkEndpointInfo {
				Location = Location.ToString(),
				DisplayName = DisplayName,
				Name = Name.HasValue ? Name.Value.Value : null,
			};

		public bool Equals(NetworkEndpointInfo other) =>
			other != null && Key == other.Key;

		public override bool Equals(object obj) => Equals(obj as NetworkEndpointInfo);

		public override int GetHashCode() => Key.GetHashCode();

		public override string ToString() => $"{DisplayName} ({Location})";

		private string Key => Location.ToString().ToLowerInvariant();
	}
}
