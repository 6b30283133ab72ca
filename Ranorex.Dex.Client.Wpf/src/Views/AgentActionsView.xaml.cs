/*
 * Code-behind for the agent actions control; its single converter chooses the tooltip for the
 * pause button.
 */
namespace Ranorex.Dex.Client.Panel.Views
{
	/// <summary>
	/// Interaction logic for AgentActionsView.xaml
	/// </summary>
	using System.Windows;
	using System.Windows.Controls;
	using Ranorex.Dex.Common.Types.Progress;
	using Ranorex.Mvvm.Converters;

	public partial class AgentActionsView : UserControl
	{
		/// <summary>
		/// Only a PauseStatus equal to Paused gives the resume tooltip, and any other value, null
		/// included, gives the pause tooltip.
		/// </summary>
		public static readonly FuncConvertDelegate PauseStatusToTooltipConverter = (v, _) => v is PauseStatus status && status == PauseStatus.Paused ? Ranorex.Dex.Localization.Panel.ToolTipResume : Ranorex.Dex.Localization.Panel.ToolTipPause;

		public AgentActionsView() => InitializeComponent();
	}
}
