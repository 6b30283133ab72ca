/*
 * Toolbar control that sits with a code editor. Its buttons' enabled state follows the read-only
 * and debugger flags set on it. The RxCodeEditorBarViewModel is read from DataContext. Each time
 * the control gets a new visual parent, the CodeEditor held in Tag is passed to the view model on
 * the workbench thread. On the first such call only, the about-dialog event is wired and
 * InitCommand runs.
 */
namespace Ranorex.Addins;

using ICSharpCode.AvalonEdit.AddIn;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

public partial class RxCodeEditorBar : UserControl, ISupportsReadonly, IDebuggerObserver, IDisposable
{
	public RxCodeEditorBar()
	{
		this.InitializeComponent();
	}

	public bool IsReadOnly {
		get => this.Variable.IsEnabled;
		set => this.NewButton.IsEnabled = !value;
	}

	public bool IsDebuggerRunning {
		set {
			this.Run.IsEnabled = !value;
			this.Variable.IsEnabled = !value;
		}
	}

	public bool RunWithDebugger {
		set {
		}
	}

	public bool IsDebuggerRunningDetached {
		set { this.Run.IsEnabled = (value == false); }
	}

	/// <summary>
	/// Tag must hold a CodeEditor, or this cast throws.
	/// </summary>
	internal CodeEditor CodeEditor => (CodeEditor)this.Tag;

	/// <summary>
	/// Guards the one-time event wiring and InitCommand run in OnVisualParentChanged.
	/// </summary>
	private bool initialized;

	public void Dispose()
	{
		(this.DataContext as IDisposable)?.Dispose();
	}

	protected override void OnVisualParentChanged(DependencyObject oldParent)
	{
		base.OnVisualParentChanged(oldParent);
		// Deferred to the workbench thread, so DataContext and Tag are read after the parent
		// change has been handled.
		WorkbenchSingleton.SafeThreadAsyncCall(() =>
		{
			var viewModel = (RxCodeEditorBarViewModel)this.DataContext;
			// The editor is handed over on every parent change, while initialization below happens
			// once.
			viewModel.CodeEditor = CodeEditor;
			if (this.initialized) {
				return;
			}
			this.initialized = true;
			viewModel.OpenAboutDialog += this.vm_OpenAboutDialog;
			viewModel.InitCommand.Execute(null);
		});
	}

	private void vm_OpenAboutDialog(object sender, System.EventArgs e)
	{
		AboutBox.ShowModal(WorkbenchSingleton.MainWin32Window);
	}

	/// <summary>
	/// Shows the clicked button's context menu, enabled and placed directly below the button.
	/// </summary>
	private void NewButton_Click(object sender, RoutedEventArgs e)
	{
		var button = (System.Windows.Controls.Button)sender;
		button.ContextMenu.IsEnabled = true;
		button.ContextMenu.PlacementTarget = button;
		button.ContextMenu.Placement = PlacementMode.Bottom;
		button.ContextMenu.IsOpen = true;
	}
}
