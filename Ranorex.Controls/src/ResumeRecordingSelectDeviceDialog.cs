/*
 * Lets the user pick a device or emulator that is ready for recording from a combo box, and
 * exposes the choice through Selected. On load the form subscribes to status changes of every
 * known endpoint and fills the list. Each status change is marshalled to the UI thread and
 * rebuilds the list, and closing the form unsubscribes again. Each rebuild first drops entries
 * whose endpoint no longer exists, then adds ready endpoints and removes those that stopped being
 * ready, keeping the prior selection where possible. The OK button is enabled only while an
 * endpoint is selected.
 */
using NLog;
using System;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.Controls;

namespace Ranorex.Controls
{
	using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
	using Button = System.Windows.Forms.Button;
	using ComboBox = System.Windows.Forms.ComboBox;
	using Form = System.Windows.Forms.Form;
	using KeyEventHandler = System.Windows.Forms.KeyEventHandler;
	public class ResumeRecordingSelectDeviceDialog : Form
	{
		private System.ComponentModel.IContainer components;
		private ComboBox comboBoxDevices;
		private Button buttonOK;
		private Button buttonCancel;
		private Label recordingTopLabel;
		private Label label1;
		private Label label2;

		public ResumeRecordingSelectDeviceDialog()
		{
			InitializeComponent();
		}

		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Captures the combo box's selected item when created and, on Dispose, restores it if an
		/// equal item is still listed; otherwise the text shows a prompt instead. Wrapping a
		/// refresh in a using block keeps the user's choice across list rebuilds.
		/// </summary>
		private readonly struct ReSelectContext(ComboBox target) : IDisposable
		{
			private readonly object toReselect = target.SelectedItem;
			private readonly ComboBox target = target;

			public void Dispose()
			{
				if (toReselect != null &&
					target.Items.Contains(toReselect))
				{
					target.SelectedItem = toReselect;
				}else{
					target.Text = "Choose Device/Emulator...";
				}
			}
		}

		private class ComboItem
		{
			public ComboItem(IRemoteEndpoint ep)
			{
				Endpoint = ep;
			}

			public IRemoteEndpoint Endpoint { get; private set; }

			public override string ToString()
			{
				return Endpoint.RemoteInfo.DisplayName;
			}

			/// <summary>
			/// Items are equal when their display names match, so a fresh ToItem wrapper finds or
			/// removes the existing entry through Items.Contains and Items.Remove; two endpoints
			/// sharing a display name count as one entry.
			/// </summary>
			public override bool Equals(object obj)
			{
				var other = obj as ComboItem;
				return other != null && other.Endpoint.RemoteInfo.DisplayName == Endpoint.RemoteInfo.DisplayName;
			}

			public override int GetHashCode()
			{
				return Endpoint.RemoteInfo.DisplayName.GetHashCode();
			}
		}

		public IRemoteEndpointInformation Selected
		{
			get
			{
				// FromItem yields null for no selection or a non-ComboItem entry, so Selected is
				// then null.
				var itm = FromItem(comboBoxDevices.SelectedItem);
				return itm?.RemoteInfo;
			}
		}

		private static ComboItem ToItem(IRemoteEndpoint ep)
		{
			return new ComboItem(ep);
		}

		private static IRemoteEndpoint FromItem(object o)
		{
			if (o is ComboItem cbi)
			{
				return cbi.Endpoint;
			}
			else
			{
				return null;
			}
		}

		private void ResumeRecordingSelectDeviceDialog_Load(object sender, EventArgs e)
		{
			//Hook up to device/emulator status changes.
			foreach (var ep in RemoteServiceLocator.Service.AllKnownEndpoints)
			{
				ep.StatusChangedEvent += OnEndpointStatusChanged;
			}
			RefreshAvailableEndpoints();
		}

		private void RefreshAvailableEndpoints()
		{
			using (new ReSelectContext(comboBoxDevices))
			{
				RemoveItemsForDevicesNotExistingAnymore();
				UpdateItemsFromDevices();
				UpdateUIState();
			}
		}

		private void UpdateItemsFromDevices()
		{
			foreach (var ep in RemoteServiceLocator.Service.AllKnownEndpoints)
			{
				if (ShouldBeAdded(ep))
				{
					Add(ep);
				}
				else if (ShouldBeRemoved(ep))
				{
					Remove(ep);
				}
			}
		}

		private bool ShouldBeAdded(IRemoteEndpoint ep)
		{
			var item = ToItem(ep);
			return ep.Status == ChannelState.ReadyForRecording && !comboBoxDevices.Items.Contains(item);
		}

		private bool ShouldBeRemoved(IRemoteEndpoint ep)
		{
			var item = ToItem(ep);
			return ep.Status != ChannelState.ReadyForRecording && comboBoxDevices.Items.Contains(item);
		}

		private void Add(IRemoteEndpoint ep)
		{
			var item = ToItem(ep);
			comboBoxDevices.Items.Add(item);
		}

		private void Remove(IRemoteEndpoint ep)
		{
			var item = ToItem(ep);
			comboBoxDevices.Items.Remove(item);
		}

		private void RemoveItemsForDevicesNotExistingAnymore()
		{
			try
			{
				// Walks backwards so that removing an entry does not shift the indexes still to be
				// visited; any failure is logged and the rest of the pass is skipped.
				for (var i = comboBoxDevices.Items.Count - 1; i >= 0; --i)
				{
					var cbi = (ComboItem)comboBoxDevices.Items[i];
					if (!RemoteServiceLocator.Service.Exists(cbi.Endpoint.RemoteInfo))
					{
						comboBoxDevices.Items.Remove(cbi);
					}
				}
			}
			catch (Exception e)
			{
				logger.Warn(e, "Failed to removed outdated devices.");
			}
		}

		private void RegisterStatusEvents()
		{
			foreach (var ep in RemoteServiceLocator.Service.AllKnownEndpoints)
			{
				ep.StatusChangedEvent += OnEndpointStatusChanged;
			}
		}

		private void UnregisterStatusEvents()
		{
			foreach (var ep in RemoteServiceLocator.Service.AllKnownEndpoints)
			{
				ep.StatusChangedEvent -= OnEndpointStatusChanged;
			}
		}

		private void UpdateUIState()
		{
			buttonOK.Enabled = Selected != null;
		}

		private void ResumeRecordingSelectDeviceDialog_FormClosed(object sender, FormClosedEventArgs e)
		{
			UnregisterStatusEvents();
		}

		private void comboBoxDevices_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateUIState();
		}

		private void buttonDevices_Click(object sender, EventArgs e)
		{
			IRemoteConfigurationControl c = RemoteServiceLocator.Service.CreateControl<IRemoteConfigurationControl>();
			c.AllowDeviceSelection = true;
			var dr = c.ShowDeviceManager(this);
			// The list is refreshed unless the device manager was cancelled or aborted.
			if(dr != DialogResult.Cancel && dr != DialogResult.Abort)
			{
				RefreshAvailableEndpoints();
			}
		}

		private void comboBoxDevices_KeyDown(object sender, KeyEventArgs e)
		{
			// Every key except Up, Down, Escape and Enter is swallowed, so no free text can be
			// typed and only listed devices can be chosen.
			if (e.KeyCode != Keys.Up &&
				e.KeyCode != Keys.Down &&
				e.KeyCode != Keys.Escape &&
				e.KeyCode != Keys.Enter)
			{
				e.SuppressKeyPress = true;
			}
			UpdateUIState();
		}

		private void OnEndpointStatusChanged(object sender, EventArgs e)
		{
			// Status events can arrive on another thread, so the handler re-enters itself on the
			// UI thread; it then returns without refreshing if the form is disposing, disposed or
			// has no window handle.
			if(InvokeRequired)
			{
				Invoke((Action)(() => OnEndpointStatusChanged(sender, e)));
				return;
			}
			if (Disposing || IsDisposed || !IsHandleCreated)
			{
				return;
			}

			var ep = (IRemoteEndpoint)sender;
			RefreshAvailableEndpoints();
		}

		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResumeRecordingSelectDeviceDialog));
			this.comboBoxDevices = new System.Windows.Forms.ComboBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.recordingTopLabel = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// comboBoxDevices
			// 
			this.comboBoxDevices.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxDevices, "comboBoxDevices");
			this.comboBoxDevices.Name = "comboBoxDevices";
			this.comboBoxDevices.SelectedIndexChanged += new System.EventHandler(this.comboBoxDevices_SelectedIndexChanged);
			this.comboBoxDevices.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBoxDevices_KeyDown);
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// recordingTopLabel
			// 
			resources.ApplyResources(this.recordingTopLabel, "recordingTopLabel");
			this.recordingTopLabel.BackColor = System.Drawing.Color.Transparent;
			this.recordingTopLabel.ForeColor = System.Drawing.Color.White;
			this.recordingTopLabel.Image = Images.Record16;
			this.recordingTopLabel.Name = "recordingTopLabel";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// ResumeRecordingSelectDeviceDialog
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.BackgroundImage = Images.TopBarBackground4000x40;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.recordingTopLabel);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.comboBoxDevices);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ResumeRecordingSelectDeviceDialog";
			this.ShowInTaskbar = false;
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ResumeRecordingSelectDeviceDialog_FormClosed);
			this.Load += new System.EventHandler(this.ResumeRecordingSelectDeviceDialog_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
