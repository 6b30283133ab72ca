using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core.Recorder;
using Ranorex.Core.Remote;
using Ranorex.Core.Remote.Service;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Remoting.RecordItems
{
	/// <summary>
	/// Defines a record item that may use the current device name.
	/// </summary>
	internal abstract class DynamicDeviceNameRecordItem : DelayRecordItem, ICustomDeviceSelectionEntry
	{
		private static readonly string DynamicDeviceNameCodeLine = "Ranorex.Core.Remoting.RemoteServiceLocator.GetCurrentDeviceName()";
		private static readonly string Placeholder = ("$" + RemoteServiceLocator.CurrentEndpointString) + "$";
		/// <summary>
		/// The binding target for the device name value.
		/// </summary>
		public static readonly string DeviceDisplayNameBindingTarget = "DeviceDisplayName";
		/// <summary>
		/// The column header used by devices value argument
		/// </summary>
		protected const string ArgumentDisplayNameDeviceDisplay = "Endpoint";

		[Browsable(false)]
		public IEnumerable<string> DynamicEntries
		{
			get
			{
				yield return GetDynamicDisplayString();
			}
		}

		/// <summary>
		/// Gets or sets the device display name contained in this record item.
		/// </summary>
		/// <value>The device display name value.</value>
		[DisplayName("Endpoint")]
		public string DeviceDisplayName { get; set; }

		/// <summary>
		/// Initialize a new instance of the <see cref="DynamicDeviceNameRecordItem"/> class
		/// initialized from an xml node.
		/// </summary>
		/// <param name="deviceName">The device name.</param>
		/// <param name="node">The XML node to be used to initialize this item.</param>
		/// <param name="owner">The record table that contains this item.</param>
		internal DynamicDeviceNameRecordItem(string deviceName, XmlNode node, RecordTable owner)
			: base(node, owner)
		{
			Init(deviceName);
		}

		protected DynamicDeviceNameRecordItem(string deviceName, Duration duration, string comment, RecordTable owner)
			: base(duration, comment, owner)
		{
			Init(deviceName);
		}

		public string PostProcessLog(string logLine)
		{
			return logLine.Replace(Placeholder, "\" + " + DynamicDeviceNameCodeLine + " + \"");
		}

		#region dynamic device name
		private void Init(string deviceName)
		{
			if (deviceName == null)
				deviceName = GetDynamicDisplayString();

			this.DeviceDisplayName = deviceName;
			UpdateDynamicDeviceName(null, null);
			RemotePluginService.Instance.ActiveRootChanged.Subscribe(UpdateDynamicDeviceName);
		}

		private ListViewItem.ListViewSubItem cell;

		protected ListViewItem.ListViewSubItem CreateDeviceCell(string FieldTagDeviceName, string DeviceBindingTarget, ListViewItem owner, Color variableColor)
		{
			cell = RecordItemHelpers.CreateSubItem(owner, FieldTagDeviceName, this.DeviceDisplayName, DeviceBindingTarget, this, variableColor);

			return cell;
		}

		private void UpdateDynamicDeviceName(object o, EventArgs e)
		{
			if (DeviceDisplayName.StartsWith(RemoteServiceLocator.CurrentEndpointString))
			{
				this.DeviceDisplayName = GetDynamicDisplayString();
				if (cell != null)
					cell.Text = DeviceDisplayName;
			}
		}

		/// <summary>
		/// The device name within a display string of the current endpoint ("current (name)"); other names as they are.
		/// </summary>
		internal static string RemoveCurrentPrefix(string displayName)
		{
			var prefix = RemoteServiceLocator.CurrentEndpointString + " (";
			if (displayName != null && displayName.StartsWith(prefix) && displayName.EndsWith(")"))
				return displayName.Substring(prefix.Length, displayName.Length - prefix.Length - 1);
			return displayName;
		}

		private string GetDynamicDisplayString()
		{
			var deviceName = RemoteServiceLocator.GetCurrentDeviceName();
			return RemoteServiceLocator.CurrentEndpointString + " (" + deviceName + ")";
		}

		protected string GetDynamicLogLine(string defaultLine)
		{
			if (DeviceDisplayName.StartsWith(RemoteServiceLocator.CurrentEndpointString))
			{
				return DynamicDeviceNameRecordItem.Placeholder;
			}
			return defaultLine;
		}

		protected string GetDeviceCodeLine(string bindingTarget, CodeGenLanguage language, ICodeGenerationUtils utils)
		{
			bool currentEndpoint = IsCurrentEndpointString();
			bool noBinding = IsNotVariableBound(bindingTarget);
			if (currentEndpoint && noBinding)
			{
				return DynamicDeviceNameRecordItem.DynamicDeviceNameCodeLine;
			}
			else
			{
				string deviceCodeLine = utils.MakeExpression(this, bindingTarget, this.DeviceDisplayName, language);
				return deviceCodeLine;
			}
		}
		private bool IsCurrentEndpointString()
		{
			return DeviceDisplayName.StartsWith(RemoteServiceLocator.CurrentEndpointString);
		}

		private bool IsNotVariableBound(string bindingTarget)
		{
			return GetBoundVariableName(bindingTarget) == null;
		}
		#endregion dynamic device name
	}
}
