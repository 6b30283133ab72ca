namespace Ranorex.Controls
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using NLog;

	using Ranorex.Common.Validation;

	/// <summary>
	/// This factory maintains a list with <see cref="DataConnectorConfig"/> instances.
	/// </summary>
	public static class DataConnectorConfigFactory
	{
		/// <summary>
		/// Creates the data connector config instance for a specific data source name.
		/// </summary>
		/// <returns>The data connector config.</returns>
		/// <param name="dataSourceName">Data source name.</param>
		public static DataConnectorConfig CreateDataConnectorConfig(string dataSourceName)
		{
			// Unknown names are logged and return null, while null or empty names throw
			// ArgumentException.
			if (!VerifyValidName(dataSourceName)) {
				return null;
			}

			// The registered delegate is invoked again on every call.
			return connectorLookup[dataSourceName].Item1();
		}

		/// <summary>
		/// Gets the data connector type name for a specific data source name.
		/// </summary>
		/// <returns>The data connector config.</returns>
		/// <param name="dataSourceName">Data source name.</param>
		public static string CreateDataConnectorTypeName(string dataSourceName)
		{
			if (!VerifyValidName(dataSourceName)) {
				return null;
			}

			return connectorLookup[dataSourceName].Item2();
		}

		/// <summary>
		/// Gets the name of all registered data sources.
		/// </summary>
		/// <value>The name of all registered data sources.</value>
		public static IEnumerable<string> RegisteredDataSourceConfigNames {
			get {
				// Returns a snapshot, so names registered later don't appear in an earlier result.
				return new ReadOnlyCollection<string>(new List<string>(connectorLookup.Keys));
			}
		}

		/// <summary>
		/// Registers a name for a data source config.
		/// </summary>
		/// <param name="dataSourceName">Data source name.</param>
		/// <param name="del">A delegate that instantiates a new data source config.</param>
		/// <param name="tn">A delegate that returns the data source type name.</param>
		public static void RegisterNameForConfig(string dataSourceName, CreateDataConnectorConfigDelegate del, GetTypeNameDelegate tn)
		{
			// Both delegates are required, so a registration is never partial.
			del.CheckNotNull(nameof(del));
			tn.CheckNotNull(nameof(tn));

			if (string.IsNullOrEmpty(dataSourceName)) {
				throw new ArgumentException("dataSourceName must not be null or empty");
			}

			// A name can be registered only once. A second registration throws instead of
			// replacing the first.
			if (connectorLookup.ContainsKey(dataSourceName)) {
				throw new ArgumentException("Already a dataSource with this name registered");
			}

			connectorLookup.Add(dataSourceName, new Tuple<CreateDataConnectorConfigDelegate, GetTypeNameDelegate>(del, tn));
		}

		private static bool VerifyValidName(string dataSourceName)
		{
			if (string.IsNullOrEmpty(dataSourceName)) {
				throw new ArgumentException("dataSourceName must not be null or empty");
			}

			if (!connectorLookup.ContainsKey(dataSourceName)) {
				LogManager.GetCurrentClassLogger().Fatal("Failed to get data source config instance for '" + dataSourceName);
				return false;
			}
			return true;
		}

		/// <summary>
		/// One static dictionary shared by the whole process, with no locking. Keys use the default
		/// string comparer, so they are ordinal and case-sensitive.
		/// </summary>
		private static readonly Dictionary<string, Tuple<CreateDataConnectorConfigDelegate, GetTypeNameDelegate>> connectorLookup = new Dictionary<string, Tuple<CreateDataConnectorConfigDelegate, GetTypeNameDelegate>>();

		/// <summary>
		/// A delegate that creates a new <see cref="DataConnectorConfig"/> instance.
		/// </summary>
		public delegate DataConnectorConfig CreateDataConnectorConfigDelegate();

		/// <summary>
		/// A delegate that creates a new type name for a datasource config registered with <see cref="RegisterNameForConfig"/>.
		/// </summary>
		public delegate string GetTypeNameDelegate();
	}
}
