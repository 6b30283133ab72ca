/*
 * Code-behind for the whitelisting pad: it only loads its XAML, and its data and commands come
 * from the assigned DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Ranorex.Controls.Whitelisting.ViewModels;
using Ranorex.Core.ProcessHandling;

namespace Ranorex.Controls.Whitelisting.Views;

/// <summary>
/// Interaction logic for WhitelistingPadView.xaml
/// </summary>
internal partial class WhitelistingPadView : UserControl
{
  public WhitelistingPadView()
  {
    InitializeComponent();
  }
}
