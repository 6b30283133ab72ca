/*
 * Registers the Excel data connector with the data connector factory during plugin initialization,
 * so serialized connector nodes stored under its key are rebuilt as ExcelDataConnector instances.
 */
using Ranorex.Core.Data;
using Ranorex.Libs.Xml;

namespace Ranorex.Plugin
{
    public class ExcelDataConnectorPlugin : Core.Plugin
    {
        public ExcelDataConnectorPlugin():
            base("ExcelDataConnectorPlugin", "Provides data connectors to Excel worksheets.", "http://www.testvendor.example")
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            DataConnectorFactory.RegisterDataConnectorType(ExcelDataConnector.FactorySerializationKey, node => new ExcelDataConnector(node));
        }
    }
}
