namespace Ranorex.Core.Data {
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using Ranorex.Core.Remoting;
	using Ranorex.Core.Testing;
	using Ranorex.Libs;
	using Ranorex.Libs.Xml;

	/// <summary>
	/// Represents a read-only data source listing the known remote devices.
	/// </summary>
	/// <remarks>
	/// This class is designed to be easily serializable.
	/// </remarks>
	internal class DevicesDataSource : DataConnector {
		private static readonly string FactorySerializationKey = "Ranorex.Core.Data.DevicesDataConnector";
		private const string XmlNodeExcluded = "excluded";
		private const string XmlNodeDevice = "device";
		private const string XmlAttributeAndroid = "android";
		private const string XmlAttributeIos = "ios";

		/// <summary>
		/// The constructor initializes all variables to the appropriate values.
		/// </summary>
		/// <param name="name">The name of the data source</param>
		/// <param name="android">Whether Android devices are included</param>
		/// <param name="ios">Whether iOS devices are included</param>
		/// <param name="excluded">Display names of the devices to leave out</param>
		public DevicesDataSource(string name, bool android, bool ios, List<string> excluded)
			: base(name, true) {
			Android = android;
			Ios = ios;
			Excluded = excluded;
		}

		/// <summary>
		/// Constructor for serialization.
		/// </summary>
		/// <param name="node">XML node that can be used for <c>Get</c> operations.</param>
		public DevicesDataSource(XmlNode node)
			: base(node) {
			IsReadOnly = true;
			Android = node.Get<bool>(XmlAttributeAndroid);
			Ios = node.Get<bool>(XmlAttributeIos);
			Excluded = new List<string>();
			var excludedNode = node.GetChildren(XmlNodeExcluded)[0];
			foreach (var deviceNode in excludedNode.GetChildren(XmlNodeDevice)) {
				Excluded.Add(deviceNode.InnerText);
			}
		}
		
		/// <summary>
		/// Gets the serialization identifier of this instance type.
		/// </summary>
		/// <value>
		/// The factory serialization key.
		/// </value>
		public override string XmlIdentifier { get { return FactorySerializationKey; } }

		public bool Android { get; set; }
		public bool Ios { get; set; }
		public List<string> Excluded { get; set; }

		/// <summary>
		/// Implements LoadData for the device data source. Adds one row for each known device of an included platform that is not excluded.
		/// </summary>
		/// <param name="columns">columns to load</param>
		/// <param name="rows">rows to load</param>
		protected override void LoadDataImpl(out ColumnCollection columns, out RowCollection rows) {
			columns = new ColumnCollection {new Column("Device Name")};
			rows = new RowCollection(columns);

			foreach (var device in RemoteServiceLocator.Service.AllKnownEndpoints) {
				if (Excluded.Contains(device.RemoteInfo.DisplayName)) continue;
				var platform = device.RemoteInfo.Platform.MobilePlatform;
				if (!(Android && platform == RemotePlatform.Android) && !(Ios && platform == RemotePlatform.Ios)) continue;
				rows.Add(new Row(new[] {device.RemoteInfo.DisplayName}));
			}
		}

		/// <summary>
		/// Implements StoreData for the device data source. Not supported as the data source is read-only
		/// </summary>
		/// <param name="columns">columns to store</param>
		/// <param name="rows">rows to store</param>
		protected override void StoreDataImpl(ColumnCollection columns, RowCollection rows) {
			throw new NotSupportedException();
		}

		/// <summary>
		/// Writes the properties of this instance to the passed XML node.
		/// </summary>
		/// <param name="node">The XML representation of this instance</param>
		protected override void GetXMLNodeDerived(XmlNode node) {
			node.Set(XmlAttributeAndroid, Android);
			node.Set(XmlAttributeIos, Ios);
			var excludedNode = new XmlNode(XmlNodeExcluded);
			foreach (var device in Excluded) {
				var deviceNode = new XmlNode(XmlNodeDevice);
				deviceNode.AddText(device);
				excludedNode.AddChild(deviceNode);
			}
			node.AddChild(excludedNode);
		}
	}
}
