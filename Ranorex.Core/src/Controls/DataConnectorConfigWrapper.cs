namespace Ranorex.Controls
{
	using System;
	using Ranorex.Core.Data;
	using NLog;

	/// <summary>
	/// Wrapper class around <see cref="DataConnectorConfig"/>.
	/// </summary>
	/// <remarks>
	/// This class allows to:
	/// - Copy <see cref="DataConnectorConfig" />, i.e. create copy of existing connector and edit it.
	/// - Hold <see cref="DataCache" />, i.e. store editor data also in case of no configuration access.
	/// </remarks>
	class DataConnectorConfigWrapper : IDisposable
	{
		private readonly string connectorFactoryKey;
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Data is held either in the control's DataCache or in the cache field.
		/// CreateConfigControl and DeleteConfigControl move it between the two and clear the one
		/// left behind.
		/// </summary>
		private DataConnectorConfig configControl;
		private DataCache cache;
		/// <summary>
		/// null means nothing was recorded while no control existed; it reads as not dirty.
		/// </summary>
		private bool? isDataDirty;

		/// <summary>
		/// Copies the configuration.
		/// </summary>
		/// <returns>The config.</returns>
		/// <param name="newName">New name.</param>
		public DataConnectorConfigWrapper CopyConfig(string newName)
		{
			var newConfigWrapper = new DataConnectorConfigWrapper(this.connectorFactoryKey, null);

			// update name first since config control creates override
			newConfigWrapper.configControl = this.configControl.CreateCopy(newName);
			newConfigWrapper.ConnectorName = newName;

			if (this.DataCache != null) {
				newConfigWrapper.configControl.MaskedColumnNames = this.configControl.MaskedColumnNames;
				newConfigWrapper.configControl.LabelColumnName = this.configControl.LabelColumnName;

				//to update copy of configcontrol in shared project as it copies shared project connector's config
				var columns = this.configControl.GetColumns();
				// Columns are read from this wrapper's control, since the copy has no cache of its
				// own.
				newConfigWrapper.configControl.UpdateMaskOnCloning(columns);
				newConfigWrapper.configControl.UpdateLabelOnCloning(columns);
			}

			return newConfigWrapper;
		}

		public void Dispose()
		{
			// Each disposal is wrapped separately, so a failure in one still lets the other run.
			// Failures are only logged at Info level.
			try {
				if (this.configControl != null) {
					this.configControl.Dispose();
				}
			} catch (Exception ex) {
				logger.Info(() => ex.ToString());
			}

			try {
				if (this.cache != null) {
					this.cache.Dispose();
				}
			} catch (Exception ex) {
				logger.Info(() => ex.ToString());
			}

			// Clearing the fields makes a second Dispose call a no-op.
			this.configControl = null;
			this.cache = null;
		}

		internal DataConnectorConfigWrapper(string connectorFactoryKey, DataCache cache)
		{
			// The key is needed later for factory lookups of the control and the type name.
			if (string.IsNullOrEmpty(connectorFactoryKey)) {
				throw new ArgumentException(nameof(connectorFactoryKey));
			}

			this.connectorFactoryKey = connectorFactoryKey;
			this.cache = cache;
		}

		internal bool IsConfigLoaded {
			get {
				return this.configControl != null && this.configControl.IsConfigLoaded;
			}
		}

		internal bool IsConfigDirty {
			get {
				return this.configControl != null && this.configControl.IsConfigDirty;
			}
		}

		/// <summary>
		/// Gets the existing config or creates a default config.
		/// </summary>
		internal DataConnectorConfig ConfigControl {
			get {
				if (this.configControl == null)
					CreateConfigControl();

				return this.configControl;
			}
		}

		internal DataCache DataCache {
			get {
				// Without a control the wrapper's own cache is used. Once a control exists, its
				// cache is the one in use.
				if (this.configControl == null) {
					return this.cache;
				}

				return this.configControl.DataCache;
			}
			set {
				if (this.configControl != null) {
					this.configControl.DataCache = value;
				} else {
					// Replacing the wrapper-held cache disposes the old one, as the control's own
					// setter does.
					if (this.cache != null) {
						this.cache.Dispose();
					}
					this.cache = value;
				}
			}
		}

		internal bool IsDataDirty {
			get {
				// The wrapper's flag counts only while the wrapper itself holds a cache.
				return (this.configControl != null && this.configControl.IsDataDirty)
					|| (this.cache != null && this.isDataDirty == true);
			}
			set {
				if (this.configControl != null) {
					this.configControl.IsDataDirty = value;
				} else {
					this.isDataDirty = value;
				}
			}
		}

		internal bool IsReloadDataRequired {
			get {
				return (this.configControl != null && this.configControl.DataCache != null && this.configControl.DataCache.IsReloadDataRequired)
					|| (this.cache != null && this.cache.IsReloadDataRequired);
			}
			set {
				if (this.configControl != null && this.configControl.DataCache != null) {
					this.configControl.DataCache.IsReloadDataRequired = value;
				} else if (this.cache != null) {
					this.cache.IsReloadDataRequired = value;
				}
			}
		}

		internal string ConnectorName {
			get {
				if (this.configControl != null) {
					return this.configControl.ConnectorName;
				}

				if (this.cache != null) {
					return this.cache.Connector.Name;
				}

				return string.Empty;
			}
			set {
				// Written to both places, though only one of them holds the data at a time.
				if (this.configControl != null) {
					this.configControl.ConnectorName = value;
				}

				if (this.cache != null) {
					this.cache.Connector.Name = value;
				}
			}
		}

		internal string ConnectorTypeName {
			get { return DataConnectorConfigFactory.CreateDataConnectorTypeName(this.ConnectorFactoryKey); }
		}

		internal string ConnectorFactoryKey {
			get { return this.connectorFactoryKey; }
		}

		/// <summary>
		/// Creates a default config control if no data config exists already.
		/// </summary>
		internal void CreateConfigControl()
		{
			if (this.configControl == null) {
				this.configControl = DataConnectorConfigFactory.CreateDataConnectorConfig(this.connectorFactoryKey);

				//connector wrapper might have a data cache which does not exist yet for the config control
				if (this.cache != null) {
					// The pending cache and dirty flag move into the new control and the wrapper's
					// copies are cleared, so the control becomes the only owner.
					this.configControl.DataCache = cache;
					this.configControl.IsDataDirty = this.isDataDirty ?? false;
					this.isDataDirty = null;

					this.cache = null;
				}
			}
		}

		internal void DeleteConfigControl()
		{
			if (this.configControl != null) {
				if (this.DataCache != null) {
					// Copied before the control is disposed, because disposing the control also
					// disposes its cache.
					this.cache = this.DataCache.CreateCopy();
				}

				// Dirtiness carries over only as true. A clean control leaves any earlier flag
				// unchanged.
				if (this.configControl.IsDataDirty) {
					this.isDataDirty = true;
				}

				this.configControl.Dispose();
				this.configControl = null;
			}
		}
	}
}
