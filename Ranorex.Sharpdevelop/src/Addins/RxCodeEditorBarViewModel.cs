/*
 * View model behind the code editor bar. The constructor builds the commands, all but InitCommand
 * only outside design mode. Init runs through InitCommand once CodeEditor is set. It sets header
 * and variable-button visibility, binds Ctrl+Shift+R to the run command, and subscribes to parser
 * updates, run-context changes and the editor's focus events. Play runs the editor's file as a
 * code module through a replay runner and keeps Running set until the runner reports it stopped;
 * StopModule aborts that runner. Dispose removes the parser subscription and disposes the
 * run-context observer.
 */
namespace Ranorex.Addins;

using ICSharpCode.AvalonEdit.AddIn;
using ICSharpCode.Core;
using ICSharpCode.Core.Presentation;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Widgets;
using Ranorex.Controls;
using Ranorex.Core.Recorder;
using Ranorex.Sharpdevelop;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;

internal sealed class RxCodeEditorBarViewModel : ViewModelBase, IDisposable {
	/// <summary>
	/// Starts with an empty handler, so raising the event needs no null check.
	/// </summary>
	internal event System.EventHandler<System.EventArgs> OpenAboutDialog = (a, b) => {};
	/// <summary>
	/// Backing field of HeaderVisible.
	/// </summary>
	private Visibility headerHeight;
			
	public RxCodeEditorBarViewModel()
	{
		this.InitCommand = new RelayCommand(Init);
			
		// In the designer, only InitCommand exists; the other commands stay null.
		if (!DesignerProperties.GetIsInDesignMode(new DependencyObject())) {
			this.VariableCommand = new RelayCommand(InsertNewVariable);
			// Runs only while this bar's editor is the active one and a module GUID is found for
			// its file.
			this.RunWithLevelCommand = new RelayCommand<ReportLevel?>(Play, _ => this.CheckIsCorrectCodeEditor() && Sharpdevelop.RxTestingUtil.GetModuleGuidByFileName(this.CodeEditor.FileName, false) != null);
			this.StopCommand = new RelayCommand(StopModule);
			this.LogoCommand = new RelayCommand(() => this.OpenAboutDialog(this, System.EventArgs.Empty));
		}
	}

	public ICommand InitCommand { get; }

	public ICommand VariableCommand { get; }

	public ICommand RunWithLevelCommand { get; }

	public ICommand LogoCommand { get; }

	public ICommand StopCommand { get; }

	private bool headerEnabled = true;
	/// <summary>
	/// This and the other setters return early on an unchanged value, so PropertyChanged is raised
	/// only on real changes.
	/// </summary>
	public bool HeaderEnabled {
		get => this.headerEnabled;
		set {
			if (value == this.headerEnabled) return;
			this.headerEnabled = value;
			this.RaisePropertyChanged(() => this.HeaderEnabled);
		}
	}

	public Visibility HeaderVisible {
		get => this.headerHeight;
		set {
			if (value == this.headerHeight) return;
			this.headerHeight = value;
			this.RaisePropertyChanged(() => this.HeaderVisible);
		}
	}

	private Visibility variableButtonVisible = Visibility.Collapsed;
	public Visibility VariableButtonVisible {
		get => this.variableButtonVisible;
		set {
			if (value == this.variableButtonVisible) return;
			this.variableButtonVisible = value;
			this.RaisePropertyChanged(() => this.VariableButtonVisible);
		}
	}

	private Visibility newButtonVisible;
	public Visibility NewButtonVisible {
		get => this.newButtonVisible;
		set {
			if (value == this.newButtonVisible) return;
			this.newButtonVisible = value;
			this.RaisePropertyChanged(() => this.NewButtonVisible);
		}
	}

	/// <summary>
	/// Margin used while the New button is shown; a 4-unit left margin replaces it while the
	/// variable button is shown.
	/// </summary>
	private static readonly Thickness DefaultRunButtonMargin = new Thickness(120, 0, 0, 0);
	private Thickness runButtonMargin = DefaultRunButtonMargin;
	private bool isCodeToolBarEnabled = true;

	public bool IsCodeToolBarEnabled {
		get => this.isCodeToolBarEnabled;
		private set {
			if (value == this.isCodeToolBarEnabled) return;
			this.isCodeToolBarEnabled = value;
			this.RaisePropertyChanged(() => this.IsCodeToolBarEnabled);
		}
	}

	/// <summary>
	/// The toolbar is enabled only while the editor has focus, driven by the handlers Init
	/// attaches.
	/// </summary>
	private void CodeEditorOnLostFocus(object sender, RoutedEventArgs routedEventArgs)
	{
		this.IsCodeToolBarEnabled = false;
	}

	private void CodeEditorOnGotFocus(object sender, RoutedEventArgs routedEventArgs)
	{
		this.IsCodeToolBarEnabled = true;
	}

	public Thickness RunButtonMargin {
		get => this.runButtonMargin;
		set {
			if (value == this.runButtonMargin) return;
			this.runButtonMargin = value;
			this.RaisePropertyChanged(() => this.RunButtonMargin);
		}
	}

	private bool running;
	public bool Running {
		get => this.running;
		private set {
			if (value == this.running) return;
			this.running = value;
			this.RaisePropertyChanged(() => this.Running);
		}
	}

	private readonly RunContextObserver runContextObserver = new RunContextObserver();

	private RunContextInformation runContextInformation;

	public RunContextInformation RunContextInformation {
		get => this.runContextInformation;
		set {
			// Compared by reference, so only a different instance raises a change.
			if ((object)value == (object)this.runContextInformation) return;
			this.runContextInformation = value;
			this.RaisePropertyChanged(() => this.RunContextInformation);
		}
	}

	/// <summary>
	/// Set by the bar on each visual parent change; Init and the handlers below need it to be set.
	/// </summary>
	internal CodeEditor @CodeEditor { private get; set; }

	public void Dispose()
	{
		ParserService.ParseInformationUpdated -= ParserService_ParseInformationUpdated;
		this.runContextObserver.Dispose();
	}

	/// <summary>
	/// True only when the workbench's active view content is an AvalonEditViewContent whose editor
	/// is this same instance.
	/// </summary>
	private bool CheckIsCorrectCodeEditor()
	{
		AvalonEditViewContent avalonEditViewContent = WorkbenchSingleton.Workbench.ActiveViewContent as AvalonEditViewContent;
		CodeEditor activeCodeEditor = avalonEditViewContent?.CodeEditor;
		return activeCodeEditor != null && CodeEditor != null && activeCodeEditor == CodeEditor;
	}

	private void Init()
	{
		var isModuleEditor = Ranorex.Sharpdevelop.RxTestingUtil.GetModuleGuidByFileName(CodeEditor.FileName, true) != null;
		UpdateHeaderVisibility(isModuleEditor);
		UpdateVariableButtonVisibility();
		MenuService.AddGestureToInputBindingOwner(CodeEditor, new KeyGesture(Key.R, ModifierKeys.Control | ModifierKeys.Shift), this.RunWithLevelCommand, "Run");
		ParserService.ParseInformationUpdated += ParserService_ParseInformationUpdated;

		// Every run context the observer reports is copied into RunContextInformation for binding.
		this.runContextObserver.Subscribe(ctx => this.RunContextInformation = ctx);
				
		this.CodeEditor.LostFocus += CodeEditorOnLostFocus;
		this.CodeEditor.GotFocus += CodeEditorOnGotFocus;
	}

	/// <summary>
	/// Reacts only to updates for this editor's file. The header is only ever made visible here,
	/// while HeaderEnabled follows each update. A file that stops being a module therefore keeps a
	/// visible but disabled header.
	/// </summary>
	private void ParserService_ParseInformationUpdated(object sender, ParseInformationEventArgs e)
	{
		var codeEditor = this.CodeEditor;
		if (codeEditor == null) return;
		if (e.FileName == codeEditor.FileName) {
			var isModuleEditor = Ranorex.Sharpdevelop.RxTestingUtil.GetModuleGuid(e.NewCompilationUnit, false, true) != null;
			if (isModuleEditor && this.HeaderVisible == Visibility.Collapsed) {
				UpdateHeaderVisibility(isModuleEditor);
			}
			this.HeaderEnabled = isModuleEditor;
		}
	}

	private void UpdateHeaderVisibility(bool visible)
	{
		if (visible) {
			this.HeaderVisible = Visibility.Visible;
		} else {
			this.HeaderVisible = Visibility.Collapsed;
		}
	}

	private void UpdateVariableButtonVisibility()
	{
		// With a parent recording, the variable button is shown, New is hidden and the run button
		// moves left; otherwise the reverse applies.
		if (AddTestVariableToUserModule.HasRecordingAsParent) {
			this.VariableButtonVisible = Visibility.Visible;
			this.NewButtonVisible = Visibility.Hidden;
			this.RunButtonMargin = new Thickness(4, 0, 0, 0);
		} else {
			this.VariableButtonVisible = Visibility.Hidden;
			this.NewButtonVisible = Visibility.Visible;
			this.RunButtonMargin = DefaultRunButtonMargin;
		}
	}

	/// <summary>
	/// Files outside any project are ignored. If the code file has a recording, its variable store
	/// is edited in a modal dialog and the recorder view is refreshed on OK. Otherwise
	/// AddTestVariableToUserModule runs.
	/// </summary>
	private void InsertNewVariable()
	{
		var fileProjectItem = ProjectService.FindFile(this.CodeEditor.FileName);

		if (fileProjectItem == null) {
			return;
		}

		FileProjectItem? recordingFpiFromCodeFpi = Ranorex.Sharpdevelop.RecorderUtil.GetRecordingFpiFromCodeFpi(fileProjectItem);
		if (recordingFpiFromCodeFpi != null) {
			var recordTable = Ranorex.Sharpdevelop.RecorderUtil.GetOrOpenRecordTable(recordingFpiFromCodeFpi!.FileName);
			var vseForm = VariableStoreEditorForm.Create(recordTable.VariableStore);
			System.Windows.Forms.DialogResult dialogResult = vseForm.ShowDialog(WorkbenchSingleton.MainWin32Window);
			if (dialogResult == System.Windows.Forms.DialogResult.OK) {
				Ranorex.Sharpdevelop.RecorderUtil.UpdateRecorderView(recordTable);
			}
		} else {
			new AddTestVariableToUserModule().Run();
		}
	}

	/// <summary>
	/// The most recently started runner, which StopModule aborts.
	/// </summary>
	private RxCodeModuleReplayRunner? replayRunner;

	private void StopModule()
	{
		if (replayRunner != null) {
			replayRunner.Abort();
		}
	}

	private void Play(ReportLevel? reportLevel)
	{
		// Prevents a second run while one is in progress.
		if (Running) return;

		ICSharpCode.SharpDevelop.Project.IProject? project = Ranorex.Sharpdevelop.ProjectUtil.GetProjectContainingFile(CodeEditor.FileName);

		if (project == null) {
			return;
		}

		// Disposed when Play returns, which is after replayRunner.Run has returned.
		using var solutionContext = new StartupProjectContext(project);
		try {
			this.replayRunner = new RxCodeModuleReplayRunner(this.CodeEditor.ClassBrowser.SelectedClassItemText);
			// When replay stops, Running is cleared and the runner that raised the event disposes
			// itself.
			this.replayRunner.ReplayStopped += (o, e) => {
				Running = false;
				((IDisposable)o).Dispose();
			};

			// A null level leaves the runner's report level as it is.
			if (reportLevel != null) this.replayRunner.ReportLevel = reportLevel;
			List<string>? modules = new List<string>();
			modules.Add(CodeEditor.FileName);
			Running = true;
			// The module list holds only this editor's file.
			this.replayRunner.Run(new List<int>(), modules, false);
		}
		catch (Exception ex) {
			LoggingService.Error(ex);
			Running = false;
		}
	}
}
