/*
 * Holds an editable copy of the Android instrumentation options. The stored config, or defaults
 * when none exists, is loaded on construction, and the copy is written back only when SaveOptions
 * is called.
 */
using Ranorex.Mvvm;
using Ranorex.Core.Remoting.RecordItems;
using Ranorex.Controls.Instrumentation.Helpers;

namespace Ranorex.Controls.Instrumentation.ViewModels.Pages
{
	public class AndroidSettingsPageViewModel : ViewModel
	{
        #region Public Properties
        public InstrumentApkOptions InstrumentApkOptions { get; private set; }

        #endregion

        #region Constructor

        public AndroidSettingsPageViewModel()
        {
            LoadOptions();
        }

        #endregion

        #region Public Methods
        public void SaveOptions()
        {
            InstrumentationSettingsHelper.SetConfig(InstrumentApkOptions);
        }
        
        #endregion
        #region Private Methods
        private void LoadOptions()
        {
            var options = InstrumentationSettingsHelper.GetConfig() ?? new InstrumentApkOptions();
            // Cloned so that edits made on the page leave the stored options untouched until
            // SaveOptions.
            this.InstrumentApkOptions = options.Clone();
        }
        #endregion

    }
}
