namespace Ranorex.Controls
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using Ranorex.Core;
	using Ranorex.Core.Data;

	public partial class DataConnectorConfig : UserControl
	{
		private DataCache dataCache;
		public Label labelName;
		private ErrorProvider errorProvider;
		private TextBox textBoxName;
		private List<string> maskedColumnNames;
		protected CheckBox checkBoxAutoLoad;
		protected Panel maskContainer;
		internal DropDownControl maskDropDown;
		private Label maskLabel;
		private ErrorProvider maskWarningProvider;
		internal ComboBox labelDropDown;
		private Label labelLabel;
		private Label labelLabelTip;

		#region Public properties
		public event EventHandler DataConnectorConfigChanged;

		/// <summary>
		/// Gets or sets the data cache.
		/// </summary>
		/// <value>The data cache.</value>
		public DataCache DataCache {
			get {
				return this.dataCache;
			}
			set {
				// Assigning a different instance, including null, disposes the previous cache, so
				// the control owns whatever cache it holds. Reassigning the same instance keeps it
				// alive.
				if (null != this.dataCache && this.dataCache != value) {
					this.dataCache.Dispose();
				}
				
				this.dataCache = value;
			}
		}

		/// <summary>
		/// If the connector changes its name, the old one is temporarily stored in this property.
		/// </summary>
		/// <value>The old name of data connector or empty string.</value>
		public string OldTextBoxName {
			get;
			private set;
		}

		/// <summary>
		/// Indicates whether the config control was loaded/initialized.
		/// </summary>
		/// <value><c>true</c> if the config control was initialized; otherwise, <c>false</c>.</value>
		public bool IsConfigLoaded {
			get;
			set;
		}

		/// <summary>
		/// Indicates whether there are unsaved changes made in the config control.
		/// </summary>
		/// <value><c>true</c> if there are unsaved changes; otherwise, <c>false</c>.</value>
		public bool IsConfigDirty {
			get;
			set;
		}

		/// <summary>
		/// Indicates whether the data cache was loaded, i.e. not empty.
		/// </summary>
		/// <value><c>true</c> if the data cache was loaded; otherwise, <c>false</c>.</value>
		public bool IsDataLoaded {
			get {
				if (this.DataCache == null) {
					return false;
				}

				return this.DataCache.Loaded;
			}
		}

		/// <summary>
		/// Specifies whether an explicit load (e.g. after refresh) is required for this datasource.
		/// This is needed for all data sources that provide data only once.
		/// After application startup, this flag is always true.
		/// After loading, this flag is reset to false.
		/// </summary>
		public bool IsReloadDataRequired {
			get {
				// Without a cache there is nothing to reload, so this reads false and the setter
				// does nothing.
				return (this.DataCache != null && this.DataCache.IsReloadDataRequired);
			}
			internal set {
				if (this.DataCache != null) {
					this.DataCache.IsReloadDataRequired = value;
				}
			}
		}

		/// <summary>
		/// Indicates whether there are unsaved changes to the data.
		/// </summary>
		/// <value><c>true</c> if there are unsaved data changes; otherwise, <c>false</c>.</value>
		public bool IsDataDirty {
			get;
			set;
		}

		public virtual string ConnectorTypeName {
			get {
				if (this.DataCache == null) {
					return string.Empty;
				}

				return this.DataCache.Connector.GetType().Name;
			}
		}

		public virtual string ConnectorName {
			get {
				// Before a cache is attached, the name lives only in the text box, so reads and
				// writes fall back to it.
				if (null == this.DataCache) {
					return this.textBoxName.Text;
				}

				return this.DataCache.Connector.Name;
			}
			internal set {
				if (null != this.DataCache) {
					this.DataCache.Connector.Name = value;
				} else {
					this.textBoxName.Text = value;
				}
			}
		}

		public TextBox TextBoxName {
			get {
				return this.textBoxName;
			}
		}

		public string TextBoxNameText {
			get {
				return this.textBoxName.Text;
			}
			set {
				this.textBoxName.Text = value;
			}
		}
		#endregion

		#region Constructors and Destructor
		public DataConnectorConfig()
		{
			this.InitializeComponent();

			// DropDownFormat builds the mask drop-down text and also enables or disables the
			// drop-down depending on whether any columns exist.
			this.maskDropDown.FormattingHandler = this.DropDownFormat;

			// Until columns are loaded, the label drop-down holds one placeholder entry and stays
			// disabled. SetLabelDropDownItemChecked enables it once columns exist.
			this.labelDropDown.Items.Add(CoreResources.NoColumnsAvailableText);
			this.labelDropDown.SelectedIndex = 0;
			this.labelDropDown.Enabled = false;

			// General settings for this control.

			this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.EnableNotifyMessage, true);
			this.DoubleBuffered = true;

			this.IsConfigDirty = false;
			this.IsDataDirty = false;
			this.maskDropDown.Tag = DropDownControl.IgnoreThemeTag;
		}
		#endregion

		protected sealed override bool DoubleBuffered {
			get => base.DoubleBuffered;
			set => base.DoubleBuffered = value;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}

			// The cache is disposed together with the control, so anyone who needs its data
			// afterwards must copy it first.
			if (disposing && this.dataCache != null) {
				this.dataCache.Dispose();
			}

			base.Dispose(disposing);
		}
	}
}
