/*
 * Sizes the results view to its enclosing ScrollViewer and turns grid selection into view-model
 * commands. On the first Loaded outside the designer, it finds the nearest ScrollViewer ancestor
 * through VisualHelper, takes its height and tracks later size changes. UpdateActionButtons sets
 * which buttons are enabled from the selection count. Delete runs only after an OK/Cancel
 * confirmation and acts on all selected jobs; open and download act only when exactly one job is
 * selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Ranorex.Common.Types;
using Ranorex.Dex.Client.Panel.Logic.ViewModels;
using Ranorex.Dex.Localization;

namespace Ranorex.Dex.Client.Panel.Views
{
  internal static class VisualHelper
  {
    /// <summary>
    /// Yields ancestors lazily, starting with the direct parent; because it yields before testing,
    /// the last item is null. A null or non-visual start yields nothing.
    /// </summary>
    public static IEnumerable<DependencyObject> GetVisualAncestors(this DependencyObject depo)
    {
      if (depo == null || !IsVisual(depo))
        yield break;

      do
      {
        depo = VisualTreeHelper.GetParent(depo);
        yield return depo;
      } while (depo != null);
    }

    public static bool IsVisual(DependencyObject depo)
    {
      return depo is Visual || depo is System.Windows.Media.Media3D.Visual3D;
    }
  }

  /// <summary>
  /// Interaction logic for ResultsView.xaml
  /// </summary>
  public partial class ResultsView
  {
    #region ctor
    public ResultsView()
    {
      InitializeComponent();
      Loaded += ResultsView_Loaded;
      UpdateActionButtons();
    }

    private void ResultsView_Loaded(object sender, RoutedEventArgs e)
    {
      if (DesignerProperties.GetIsInDesignMode(this)) 
        return;

      // The flag keeps a later Loaded event from subscribing to SizeChanged a second time.
      if (!isInitialized)
      {
        isInitialized = true;
        // OfType also drops the trailing null that GetVisualAncestors yields.
        var scrollViewer = VisualHelper.GetVisualAncestors(this).OfType<ScrollViewer>().FirstOrDefault();
        if (scrollViewer == null) { throw new InvalidOperationException("Incompatible XAML - Scrollviewer expected and not found"); }
        // Applies the current height at once rather than waiting for the first resize.
        ContainingScrollViewer_SizeChanged(scrollViewer, null);
        scrollViewer.SizeChanged += ContainingScrollViewer_SizeChanged;
      }
      base.OnInitialized(e);
    }

    private void ContainingScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      var sv = (ScrollViewer)sender;
      // Leaves 34 pixels of the viewer's height for other content, e.g. 400 becomes 366; heights
      // below 34 clamp to 0.
      Height = Math.Max(0, sv.ActualHeight - 30 - 4);
    }

    private bool isInitialized = false;

    #endregion ctor

    #region properties

    /// <summary>
    /// Null whenever DataContext is not an IResultsViewModel; the command calls below would then
    /// throw NullReferenceException.
    /// </summary>
    private IResultsViewModel ViewModel
    {
      get { return DataContext as IResultsViewModel; }
    }

    #endregion

    #region UI Commands

    private void OpenButton_Click(object sender, RoutedEventArgs e)
    {
      OpenReport();
    }

    private void DeleteButton_Click(object sender, RoutedEventArgs e)
    {
      DeleteSelected();
    }

    private void DownloadButton_Click(object sender, RoutedEventArgs e)
    {
      DownloadReport();
    }

    private void resultsGrid_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Delete)
      {
        DeleteSelected();
      }
    }

    private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      UpdateActionButtons();
    }

    private void resultsGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      OpenReport();
    }

    #endregion UI Commands

    #region private helpers
    private void UpdateActionButtons()
    {
      // Everything starts disabled and is then re-enabled by count: 0 enables nothing, 1 enables
      // delete, download and open when a result URI exists, 2 or more enable only delete.
      var jobsCount = resultsGrid.SelectedItems.Count;

      btnOpen.IsEnabled = false;
      btnDelete.IsEnabled = false;
      btnDownload.IsEnabled = false;
      ctxBtnDelete.IsEnabled = false;
      ctxBtnOpen.IsEnabled = false;

      if (jobsCount == 1)
      {
        var currrentJob = SelectedJobs.FirstOrDefault();
        // Any null link in the Job, Result, ResultUri chain leaves open disabled.
        var isAvailable = currrentJob?.Job?.Result?.ResultUri != null;
        btnOpen.IsEnabled = isAvailable;
        ctxBtnOpen.IsEnabled = isAvailable;
      }

      if (jobsCount > 0)
      {
        btnDelete.IsEnabled = true;
        ctxBtnDelete.IsEnabled = true;
        btnDownload.IsEnabled = jobsCount == 1;
      }
    }

    private void DeleteSelected()
    {
      var jobs = SelectedJobs;
      // Each SelectedJobs access builds a new list from the grid's current selection.
      var jobsCount = SelectedJobs.Count;

      if (jobsCount == 0) return;

      if (ShowQuestion(
        Localization.Panel.LabelConfirmDelete,
        string.Format(Localization.Panel.DeleteJobsPermanentlyFromAgentQuestion1A, jobsCount)))
      {
        // The whole list of selected jobs goes to the delete command in one call.
        ViewModel.CommandDeleteJob.Execute(jobs);
      }
    }

    private void OpenReport()
    {
      // Map runs the lambda only when exactly one job is selected; open also checks CanExecute,
      // download does not.
      GetSingleJobSelected().Map(selected =>
      {
        if (ViewModel.CommandOpenReport.CanExecute(selected))
        {
          ViewModel.CommandOpenReport.Execute(selected);
        }
      });
    }

    private void DownloadReport()
    {
      GetSingleJobSelected().Map(selected => ViewModel.CommandDownloadReport.Execute(selected));
    }

    private Opt<IFinishedJobViewModel> GetSingleJobSelected()
    {
      if (SelectedJobs.Count != 1)
      {
        return Opt<IFinishedJobViewModel>.None;
      }
      return Opt.From(SelectedJobs.First());
    }

    private List<IFinishedJobViewModel> SelectedJobs
    {
      get
      {
        // Throws InvalidCastException if any selected item is not an IFinishedJobViewModel.
        return resultsGrid.SelectedItems.Cast<IFinishedJobViewModel>().ToList();
      }
    }

    private static bool ShowQuestion(string title, string question)
    {
      var result = MessageBox.Show(question, title, MessageBoxButton.OKCancel, MessageBoxImage.Question);
      // Only OK confirms; Cancel or closing the box returns false.
      return result == MessageBoxResult.OK;
    }
    #endregion private helpers

  }
}
