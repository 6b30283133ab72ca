/*
 * Keeps a registry of type keys and factory delegates that rebuild data connectors from their XML
 * description. The static constructor registers the CSV, simple and SQL connectors.
 * CreateDataConnectorFromXmlNode first calls the plugin manager, then reads the node's "type"
 * attribute and invokes the delegate registered under it. Register and Unregister change the same
 * shared dictionary at runtime.
 */
using Ranorex.Libs.Xml;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ranorex.Core.Data
{
    public static class DataConnectorFactory
    {
        /// <summary>
        /// Keys are the values written as the "type" attribute; the default comparer makes lookups
        /// case-sensitive.
        /// </summary>
        private static readonly IDictionary<string, CreateDataSource> foo;

        static DataConnectorFactory()
        {
            foo = new Dictionary<string, CreateDataSource>();

            // Register implementation.
            RegisterDataConnectorType(CsvDataConnector.FactorySerializationKey,
                node => new CsvDataConnector(node));
            RegisterDataConnectorType(SimpleDataConnector.FactorySerializationKey,
                node => new SimpleDataConnector(node));
            RegisterDataConnectorType(SqlDataConnector.FactorySerializationKey,
                node => new SqlDataConnector(node));
        }

        public static IEnumerable<string> RegisteredDataSourceNames
        {
            // Copies the keys into a new list, so later registrations do not show up in a
            // collection returned earlier.
            get => new ReadOnlyCollection<string>(new List<string>(foo.Keys));
        }

        public static DataConnector CreateDataConnectorFromXmlNode(XmlNode node)
        {
            PluginManager.Instance.LoadDefaultPluginsSuppressible(false);

            var sourceType = node.Get<string>("type");
            if (!foo.ContainsKey(sourceType))
            {
                // An unknown or misspelled type key fails here rather than returning null.
                throw new DataException("Failed to construct data source for unknown type '" + sourceType +
                                        "'. Use the RegisterDataConnectorType function to register your datatype");
            }

            // The delegate receives the whole node, so each connector reads its own name, id and
            // columns from it.
            return foo[sourceType](node);
        }

        public static void RegisterDataConnectorType(string name, CreateDataSource del)
        {
            if (del == null)
            {
                throw new ArgumentNullException("del must not be null");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name must not be null or empty");
            }

            // Duplicates are rejected, so replacing a factory requires calling
            // UnregisterDataConnectorType first.
            if (foo.ContainsKey(name))
            {
                throw new ArgumentException("A data connector with this type is already registered");
            }

            foo.Add(name, del);
        }

        public static void UnregisterDataConnectorType(string name)
        {
            if (!foo.ContainsKey(name))
            {
                throw new ArgumentException("No dataconnector with this type registered");
            }

            foo.Remove(name);
        }

        public delegate DataConnector CreateDataSource(XmlNode node);
    }
}
