using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Ranorex.Core.Testing;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// The data connectors of a test suite (each with its data cache). In the test suite file they are
    /// the <c>datasource</c> elements of the <c>datasources</c> element.
    /// </summary>
    public sealed class DataConnectorManager : ISerializableToXmlNode, IXmlDeserializable
    {
        internal const string DataSourcesXmlNodeName = "datasources";

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private readonly List<DataCache> dataConnectorCaches = new List<DataCache>();

        /// <summary>Gets the caches of all data connectors (read-only).</summary>
        public IList<DataCache> DataConnectorCaches
        {
            get { return dataConnectorCaches.AsReadOnly(); }
        }

        /// <summary>Gets all data connectors.</summary>
        public IEnumerable<DataConnector> DataConnectors
        {
            get { return dataConnectorCaches.Select(c => c.Connector).ToList(); }
        }

        /// <summary>Gets the file names of the file based data connectors (e.g. CSV files).</summary>
        public IEnumerable<string> UsedDataConnectorFiles
        {
            get
            {
                return dataConnectorCaches
                    .Select(c => c.Connector)
                    .OfType<IFileDataConnector>()
                    .Select(c => c.FileName)
                    .Where(f => !string.IsNullOrEmpty(f))
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .ToList();
            }
        }

        /// <summary>Gets the cache of the data connector with the given id, or <c>null</c>.</summary>
        public DataCache GetDataCacheByConnectorId(Guid connectorId)
        {
            return dataConnectorCaches.FirstOrDefault(c => c.Connector != null && c.Connector.Id == connectorId);
        }

        /// <summary>Gets the cache of the data connector with the given name, or <c>null</c>.</summary>
        public DataCache GetDataCacheByConnectorName(string connectorName)
        {
            return dataConnectorCaches.FirstOrDefault(c => c.Connector != null
                && string.Equals(c.Connector.Name, connectorName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Whether a data connector with the name of the given cache's connector is present.</summary>
        public bool IsDataConnectorUsed(DataCache dataCache)
        {
            return dataCache != null && dataCache.Connector != null
                && GetDataCacheByConnectorName(dataCache.Connector.Name) != null;
        }

        internal void AddDataConnectorCacheInternal(DataCache dataCache)
        {
            if (dataCache == null) throw new ArgumentNullException("dataCache");
            if (!dataConnectorCaches.Contains(dataCache))
                dataConnectorCaches.Add(dataCache);
        }

        internal void RemoveDataConnectorCacheInternal(DataCache dataCache)
        {
            dataConnectorCaches.Remove(dataCache);
        }

        internal void ClearDataConnectorsInternal()
        {
            dataConnectorCaches.Clear();
        }

        /// <summary>
        /// Points the data context of every test case (and smart folder) of the test suite at the current
        /// cache of its data connector, after data connectors were changed, added or removed.
        /// </summary>
        public static void RefreshTestCasesDataConnector(TestSuite testSuite)
        {
            if (testSuite == null) throw new ArgumentNullException("testSuite");
            foreach (var testCase in testSuite.GetAllTestSuiteEntries().OfType<TestCaseNode>())
            {
                var source = testCase.DataContext?.Source;
                if (source == null || source.Connector == null)
                    continue;
                var cache = testSuite.DataConnectorManager.GetDataCacheByConnectorId(source.Connector.Id)
                    ?? testSuite.DataConnectorManager.GetDataCacheByConnectorName(source.Connector.Name);
                if (!ReferenceEquals(cache, source))
                    testCase.SetDataContext(cache);
            }
        }

        void ISerializableToXmlNode.SerializeToXml(XmlNode node)
        {
            var dataSources = node.AddElement(DataSourcesXmlNodeName);
            foreach (var cache in dataConnectorCaches)
                dataSources.AddChild(cache.Connector.GetXMLNode(dataSources));
        }

        void IXmlDeserializable.DeserializeFromXml(XmlNode node)
        {
            dataConnectorCaches.Clear();
            if (node == null || node.Children == null)
                return;
            foreach (var child in node.Children.Where(c => c.NodeType == XmlNodeType.Element))
            {
                try
                {
                    dataConnectorCaches.Add(new DataCache(DataConnectorFactory.CreateDataConnectorFromXmlNode(child)));
                }
                catch (Exception ex)
                {
                    logger.Warn(ex, "Failed to create data connector '" + child["name"] + "'.");
                }
            }
        }
    }
}
