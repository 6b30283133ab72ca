namespace Ranorex.Controls
{
    using System.ComponentModel;
    using Ranorex.Core.Data;

    /// <summary>
    /// The configuration of a simple data table: its name only; its rows are edited in the data grid.
    /// </summary>
    [DisplayName("Simple data table...")]
    public class SimpleDataConnectorConfig : DataConnectorConfig, IFactoryIdentifier
    {
        public override string ConnectorTypeName
        {
            get { return typeof(SimpleDataConnector).Name; }
        }

        public override void SaveConfigData()
        {
            CheckInputRequirements();
            if (DataCache == null)
                DataCache = new DataCache(new SimpleDataConnector(TextBoxNameText));
            base.SaveConfigData();
        }

        public string GetFactoryIdentifier()
        {
            return SimpleDataConnector.FactorySerializationKey;
        }

        internal override DataConnectorConfig CreateCopy(string newName)
        {
            return new SimpleDataConnectorConfig { TextBoxNameText = newName };
        }
    }
}
