using Ranorex.Mvvm;
using Ranorex.Core.Remoting;
using Ranorex.Controls.Instrumentation.Helpers;

namespace Ranorex.Controls.Instrumentation.ViewModels.Pages
{
	/// <summary>
	/// The settings window of the iOS instrumentation: the stored IPA options, edited on a copy until saved.
	/// </summary>
	public class IosSettingsPageViewModel : ViewModel
	{
		public InstrumentIpaOptions InstrumentIpaOptions { get; private set; }

		public IosSettingsPageViewModel()
		{
			var options = InstrumentationSettingsHelper.GetIpaConfig() ?? new InstrumentIpaOptions();
			InstrumentIpaOptions = options.Clone();
		}

		public void SaveOptions()
		{
			InstrumentationSettingsHelper.SetConfig(InstrumentIpaOptions);
		}
	}
}
