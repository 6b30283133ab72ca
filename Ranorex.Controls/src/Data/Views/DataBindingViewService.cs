/*
 * Keeps the single data binding pad view and swaps view models into it.
 * CreateDataBindingPadControl must run first; until then UpdateView and UpdateEmptyDataBindingView
 * do nothing. On each update the new model takes over the current search option and search box
 * text and runs the search before it becomes the DataContext, so the user's filter survives
 * selection changes.
 */
using System.Windows;
using Ranorex.Controls.Data.ViewModels;

namespace Ranorex.Controls.Data.Views;

internal static class DataBindingViewService
{
    /// <summary>
    /// A single empty model is shared by every empty state, and its search option is reset to
    /// SearchAll each time a control is created.
    /// </summary>
    static DataBindingPadViewModel emptyModel = DataBindingPadViewModel.CreateEmptyDataBindingModel();
    static DataBindingPadView instance { get; set; }

    internal static bool IsDataBindingPadCreated => instance != null;

    internal static void UpdateView(IDataBindingViewModel viewModel)
    {
        if (instance == null)
            return;

        // The option is read from the old DataContext before it is replaced.
        viewModel.CurrentSearchOption = ((IDataBindingViewModel)instance.DataContext).CurrentSearchOption;
        viewModel.SearchCommand.Execute(new Wpf.SearchTextBox.SearchParams {SearchTerm = instance.SearchTextBox.Text});
        
        instance.DataContext = viewModel;
        // Each model swap resets the code-variable area: the result text is hidden and the info
        // element is shown.
        instance.CodeVarsResultText.Visibility = Visibility.Collapsed;
        instance.codeVarInfo.Visibility = Visibility.Visible;
    }

    internal static DataBindingPadView CreateDataBindingPadControl()
    {
        var model = emptyModel;
        model.CurrentSearchOption = CurrentSearchOptionEnum.SearchAll;
        // A new call replaces the stored instance, so later updates reach only the newest view.
        instance = new DataBindingPadView(model);
        instance.SearchTextBox.Text = string.Empty;
        return instance;
    }

    internal static void UpdateEmptyDataBindingView()
    {
        if (instance != null)
            UpdateView(emptyModel);
    }
}
