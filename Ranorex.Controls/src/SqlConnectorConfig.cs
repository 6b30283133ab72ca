/*
 * Edits the connection string and query of an SQL data connector through two text boxes that the
 * constructor lays out under the base panel's controls. SetConfigData fills the boxes from the
 * SqlDataConnector held in DataCache. SaveConfigData checks the input, then either wraps a new
 * connector in a new DataCache or writes the texts back into the existing connector. CreateCopy
 * gives a new panel with the given name and the same texts.
 */
namespace Ranorex.Controls
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Ranorex.Core.Data;

    /// <summary>
    /// The configuration of an SQL connector: its connection string and query.
    /// </summary>
    [DisplayName("SQL connector...")]
    public class SqlConnectorConfig : DataConnectorConfig, IFactoryIdentifier
    {
        private readonly System.Windows.Forms.TextBox textBoxConnectionString;
        private readonly System.Windows.Forms.TextBox textBoxQuery;

        public SqlConnectorConfig()
        {
            textBoxConnectionString = new System.Windows.Forms.TextBox { Name = "textBoxConnectionString", Location = new Point(110, 60), Width = 300, Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right };
            textBoxQuery = new System.Windows.Forms.TextBox { Name = "textBoxQuery", Location = new Point(110, 90), Size = new Size(300, 60), Multiline = true, Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right };
            Controls.Add(new System.Windows.Forms.Label { Text = "Connection string:", Location = new Point(3, 63), AutoSize = true });
            Controls.Add(new System.Windows.Forms.Label { Text = "SQL query:", Location = new Point(3, 93), AutoSize = true });
            Controls.Add(textBoxConnectionString);
            Controls.Add(textBoxQuery);
        }

        public override string ConnectorTypeName
        {
            get { return typeof(SqlDataConnector).Name; }
        }

        /// <summary>
        /// Null when there is no DataCache or when its connector is not a SqlDataConnector; callers
        /// below test DataCache or this value before using it.
        /// </summary>
        private SqlDataConnector Connector
        {
            get { return DataCache == null ? null : DataCache.Connector as SqlDataConnector; }
        }

        public override void SetConfigData()
        {
            // With no SQL connector the boxes keep their current text and the base class is not
            // called.
            if (Connector != null)
            {
                textBoxConnectionString.Text = Connector.ConnectionString;
                textBoxQuery.Text = Connector.Query;
                base.SetConfigData();
            }
        }

        public override void SaveConfigData()
        {
            CheckInputRequirements();
            // The first save of a new panel creates the connector from the name and both texts;
            // later saves change the existing connector in place.
            if (DataCache == null)
            {
                DataCache = new DataCache(new SqlDataConnector(TextBoxNameText, textBoxConnectionString.Text, textBoxQuery.Text, string.Empty, string.Empty));
            }
            else
            {
                // A reload is requested only when the connection string or the query has actually
                // changed, so saving unchanged values does not force the data to be fetched again.
                if (Connector.ConnectionString != textBoxConnectionString.Text || Connector.Query != textBoxQuery.Text)
                    IsReloadDataRequired = true;
                Connector.ConnectionString = textBoxConnectionString.Text;
                Connector.Query = textBoxQuery.Text;
            }
            base.SaveConfigData();
        }

        public string GetFactoryIdentifier()
        {
            return SqlDataConnector.FactorySerializationKey;
        }

        internal override DataConnectorConfig CreateCopy(string newName)
        {
            // The copy gets only the name and the two texts and no DataCache, so its first
            // SaveConfigData builds a new connector.
            var copy = new SqlConnectorConfig { TextBoxNameText = newName };
            copy.textBoxConnectionString.Text = textBoxConnectionString.Text;
            copy.textBoxQuery.Text = textBoxQuery.Text;
            return copy;
        }
    }
}
