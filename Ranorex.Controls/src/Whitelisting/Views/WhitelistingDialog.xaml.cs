/*
 * Window hosting the whitelisting dialog, which closes itself when its view model raises
 * RequestClose.
 */
using System;
using System.Windows;
using Ranorex.Controls.Whitelisting.Interfaces;

namespace Ranorex.Controls.Whitelisting.Views;

/// <summary>
///     Interaction logic for WhitelistingDialog.xaml
/// </summary>
public partial class WhitelistingDialog : Window
{
	public WhitelistingDialog(IWhitelistingDialogViewModel vm)
	{
		InitializeComponent();

		// Closing from the handler also ends a pending ShowDialog call made by the caller.
		vm.RequestClose += OnViewModelRequestClose;
		DataContext = vm;
	}

	private void OnViewModelRequestClose(object sender, EventArgs e)
	{
			Close();
	}
}
