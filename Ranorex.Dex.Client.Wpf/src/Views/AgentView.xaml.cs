/*
 * Holds the agent view and a text-to-brush converter that share one static map from localized
 * agent state texts to brushes. The converter falls back to its own default brush for text that is
 * not in the map.
 */
namespace Ranorex.Dex.Client.Panel.Views
{
	using System.Windows.Controls;
	using System.Windows.Media;
	using Ranorex.Dex.Client.Wpf.ValueConverters;
	using Localization;
	/// <summary>
	/// Interaction logic for AgentView.xaml
	/// </summary>
	public partial class AgentView : UserControl
	{
		private static TextToColorMap defaultMap;

		public static TextToColorMap DefaultMap { get; set; }

		static AgentView() => defaultMap = new TextToColorMap
		  {
			  { AgentViews.AgentStateTextIdle, new SolidColorBrush(Color.FromArgb(255, 66, 174, 110)) },
			  { AgentViews.AgentStateTextOffline, new SolidColorBrush(Color.FromArgb(255, 255, 0, 0)) },
		  };

		public AgentView()
		{
			// The map is published before InitializeComponent so that converters built while the
			// XAML loads read a filled DefaultMap rather than null.
			DefaultMap = defaultMap;
			InitializeComponent();
		}

	}
	public class TextToColorConverter : StringToBrushConverter
	{
		public TextToColorConverter()
		{
			DefaultBrush = new SolidColorBrush(Color.FromArgb(255, 87, 143, 193));
			Mapping = AgentView.DefaultMap;
		}
	}
}
