namespace Ranorex.Dex.Common.Dto {
	/// <summary>
	/// Storable form of <see cref="NetworkEndpointInfo"/>.
	/// </summary>
	public class PlainNetworkEndpointInfo {

		public string Location { get; set; }

		public string DisplayName { get; set; }

		public string Name { get; set; }
	}
}
