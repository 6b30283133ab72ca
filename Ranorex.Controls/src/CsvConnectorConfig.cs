/*
 * Configuration panel for a CSV data connector, built on FileConnectorConfig, which supplies the
 * file name box and the shared checkboxes. SetConfigData copies the header option from an attached
 * CsvDataConnector into the checkbox. SaveConfigData either creates a new connector wrapped in a
 * DataCache or writes the option back to the existing connector, and flags a reload when the
 * option changed on already loaded data. CreateCopy clones the control states into a new panel
 * under another name.
 */
namespace Ranorex.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Ranorex.Controls.WinFormsTheme;
    using Ranorex.Core;
    using Ranorex.Core.Data;
    using Ranorex.Core.Testing;
    using Ranorex.Core.Validation;

    // Using attribute to define the type name, that will be displayed in the UI
    [DisplayName("CSV connector...")]
    public class CsvConnectorConfig : FileConnectorConfig, IFactoryIdentifier
    {
        #region designer variables ***********************************************/
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox checkBoxWithHeaders;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        #endregion

        #region constructor ******************************************************/
        public CsvConnectorConfig()
            : base()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Gets the name of the connector type.  This string will be displayed in the data connector type combobox.
        /// </summary>
        /// <value>The name of the connector type.</value>
        public override string ConnectorTypeName
        {
            get
            {
                return typeof(CsvDataConnector).Name;
            }
        }

        /// <summary>
        /// Null when no DataCache is attached or when its connector is not a CsvDataConnector, so
        /// callers must check before use.
        /// </summary>
        CsvDataConnector SourceFromClassType
        {
            get
            {
                if (DataCache == null)
                    return null;
                return DataCache.Connector as CsvDataConnector;
            }
        }

        //Set user controls values with values of source database
        public override void SetConfigData()
        {
            //Get config attributes
            if (SourceFromClassType != null)
            {
                checkBoxWithHeaders.Checked = SourceFromClassType.WithHeaders;
                base.SetConfigData();
            }
        }

        public override void SaveConfigData()
        {
            // Runs before any state changes, so if it throws, no connector is created or modified.
            CheckInputRequirements();

            if (DataCache == null)
            {
                //new data source
                var source = new CsvDataConnector(TextBoxNameText,
                                                  string.Empty,
                                                  checkBoxWithHeaders.Checked,
                                                  CheckState.Unchecked);
                DataCache = new DataCache(source);
            }
            else
            {
                // The comparison must happen before the assignment below, or the two values would
                // always match. For example, data loaded with headers and the box now unchecked
                // sets IsReloadDataRequired.
                if (DataCache.Loaded && SourceFromClassType.WithHeaders != checkBoxWithHeaders.Checked)
                    IsReloadDataRequired = true;

                SourceFromClassType.WithHeaders = checkBoxWithHeaders.Checked;
                //Path will be set with backgroundworker since filename is full path
            }
            // Base saving runs last, after the connector exists and carries the current header
            // option.
            base.SaveConfigData();
        }

        public string GetFactoryIdentifier()
        {
            return CsvDataConnector.FactorySerializationKey;
        }

        /// <summary>
        /// Builds a separate panel under the new name and copies the file name text and the three
        /// checkbox states; this method copies no DataCache.
        /// </summary>
        internal override DataConnectorConfig CreateCopy(string newName)
        {
            CsvConnectorConfig ret = new CsvConnectorConfig()
            {
                TextBoxNameText = newName,
            };

            ret.FileNameTextBox.Text = FileNameTextBox.Text;
            ret.checkBoxWithHeaders.CheckState = checkBoxWithHeaders.CheckState;
            ret.checkBoxAutoLoad.CheckState = checkBoxAutoLoad.CheckState;
            ret.CopyFileCheckBox.CheckState = CopyFileCheckBox.CheckState;
            return ret;
        }

        /// <summary>
        /// Showing the controls also reruns OnRefresh, so input requirements are checked against
        /// the current values.
        /// </summary>
        protected override void ConfigControlsVisible(bool visible)
        {
            base.ConfigControlsVisible(visible);
            checkBoxWithHeaders.Visible = visible;
            if (visible)
            {
                OnRefresh();
            }
        }

        /// <summary>
        /// Input problems are logged as warnings instead of thrown, so a refresh with incomplete
        /// input does not fail.
        /// </summary>
        protected override void OnRefresh()
        {
            base.OnRefresh();
            try
            {
                CheckInputRequirements(); //don's check file, because it could be that the user has no valide input yet ...
                
            }
            catch (Exception exc)
            {
                logger.Warn(exc, "OnRefresh Failed");
                
            }
        }



        /// <summary>
        /// Change notifications are raised only once IsConfigLoaded is true; setting the box before
        /// that raises nothing.
        /// </summary>
        private void checkBoxWithHeaders_CheckedChanged(object sender, EventArgs e)
        {
            if (IsConfigLoaded)
            {
                OnDataConnectorConfigChanged();
            }
        }

        /// <summary>
        /// Answers the base class's file-dialog filter request with CSV files listed first and an
        /// all-files fallback.
        /// </summary>
        void CsvConnectorConfig_FileFilterRequest(object sender, FileFilterRequestArgs e)
        {
            e.FileFilter = "CSV (*.csv)|*.csv|All files (*.*)|*.*";
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(CsvConnectorConfig));
            checkBoxWithHeaders = new System.Windows.Forms.CheckBox();
            buttonCancel = new System.Windows.Forms.Button();
            buttonOk = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // labelName
            // 
            resources.ApplyResources(labelName, "labelName");
            // 
            // checkBoxAutoLoad
            // 
            resources.ApplyResources(checkBoxAutoLoad, "checkBoxAutoLoad");
            // 
            // maskContainer
            // 
            resources.ApplyResources(maskContainer, "maskContainer");
            // 
            // checkBoxWithHeaders
            // 
            resources.ApplyResources(checkBoxWithHeaders, "checkBoxWithHeaders");
            checkBoxWithHeaders.Checked = true;
            checkBoxWithHeaders.CheckState = CheckState.Checked;
            checkBoxWithHeaders.Name = "checkBoxWithHeaders";
            checkBoxWithHeaders.UseVisualStyleBackColor = false;
            checkBoxWithHeaders.CheckedChanged += new System.EventHandler(checkBoxWithHeaders_CheckedChanged);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(buttonCancel, "buttonCancel");
            buttonCancel.Name = "buttonCancel";
            buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            resources.ApplyResources(buttonOk, "buttonOk");
            buttonOk.Name = "buttonOk";
            buttonOk.UseVisualStyleBackColor = true;
            // 
            // CsvConnectorConfig
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            Controls.Add(checkBoxWithHeaders);
            Name = "CsvConnectorConfig";
            FileFilterRequest += new EventHandler<FileConnectorConfig.FileFilterRequestArgs>(CsvConnectorConfig_FileFilterRequest);
            Controls.SetChildIndex(maskContainer, 0);
            Controls.SetChildIndex(checkBoxAutoLoad, 0);
            Controls.SetChildIndex(checkBoxWithHeaders, 0);
            Controls.SetChildIndex(labelName, 0);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
