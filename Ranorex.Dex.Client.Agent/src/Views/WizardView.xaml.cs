/*
 * Code-behind for the wizard view, doing nothing beyond loading its XAML-defined component tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Ranorex.Dex.Client.Agent.Logic.ViewModels;

namespace Ranorex.Dex.Client.Agent.Views
{
	/// <summary>
	/// Interaction logic for WizardView.xaml
	/// </summary>
	public partial class WizardView : UserControl
	{
		public WizardView()
		{
			InitializeComponent();
		}
	}
}
