namespace Ranorex.Controls
{
    /// <summary>
    /// The data source save event arguments.
    /// </summary>
    public class DataSourceDialogSavingEventArgs : System.EventArgs
    {
        /// <summary>
        /// Initializes a new instance of <see cref="DataSourceDialogSavingEventArgs"/>.
        /// </summary>
        /// <param name="dialog">data source dialog</param>
        public DataSourceDialogSavingEventArgs(ManageDataSourcesDialog dialog)
        {
            Dialog = dialog;
            IsValid = true;
        }

        /// <summary>
        /// Gets or sets a value showing if the data source is valid or not.
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// Gets the <see cref="ManageDataSourcesDialog"/> object.
        /// </summary>
        public ManageDataSourcesDialog Dialog { get; private set; }
    }
}
