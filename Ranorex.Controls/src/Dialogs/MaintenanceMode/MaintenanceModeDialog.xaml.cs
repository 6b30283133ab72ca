/*
 * Shows the maintenance mode dialog after a replay failure, in a loop that ends only when the user
 * picks a result to return. Each Show method builds a fresh MainViewModel per round and passes it
 * to the static ShowDialog. That method opens a new modal dialog and closes it once the view model
 * reports a DialogResult. Results that open the report viewer or Spy run that tool and then show
 * the dialog again. A confirmed Spy edit or EditAttributeValues becomes Repair, and all other
 * results go straight back to the caller.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Core;
using Ranorex.Core.Controls;
using Ranorex.Core.Controls.MaintenanceMode;
using Ranorex.Core.Repository;
using Ranorex.Core.Reporting;

namespace Ranorex.Controls.Dialogs.MaintenanceMode
{
  internal partial class MaintenanceModeDialog : IMaintenanceModeDialog
  {
    public MaintenanceModeDialog()
    {
      InitializeComponent();

      Icon = GetRanorexStudioIcon();
    }

    private MaintenanceModeDialog(MainViewModel vm)
    {
      InitializeComponent();

      MaintenanceModeControl.DataContext = vm;

      Icon = GetRanorexStudioIcon();
    }

    public MaintenanceModeResult ShowElementNotFound(RanorexException ex, IRepositoryEntry repoItemInfo, string reportViewFilePath)
    {
      while (true)
      {
        var vm = new MainViewModel(ex, true, repoItemInfo.AbsolutePath);
        var result = ShowDialog(vm);

        // A path applied in Spy counts as repaired; closing Spy any other way shows the dialog
        // again.
        if (result == MaintenanceModeResult.EditInSpyAndReplay)
        {
          if (EditInSpy(repoItemInfo) == System.Windows.Forms.DialogResult.OK)
          {
            return MaintenanceModeResult.Repair;
          }

          continue;
        }

        if (result != MaintenanceModeResult.ViewInReportView)
        {
          return result;
        }

        OpenReport(reportViewFilePath);
      }
    }

    public MaintenanceModeResult ShowAttributeValidation(ValidationException ex, IAttributeValidation attributeValidation, string reportViewFilePath)
    {
      while (true)
      {
        var vm = new MainViewModel(ex, attributeValidation);
        var result = ShowDialog(vm);

        switch (result)
        {
          case MaintenanceModeResult.OpenSpy:
            string pathString;
            // The element path comes from the exception's "path" meta info entry.
            ex.MetaInfos.TryGetValue("path", out pathString);
            OpenSpy(pathString);
            break;
          case MaintenanceModeResult.EditAttributeValues:
            return MaintenanceModeResult.Repair;
          case MaintenanceModeResult.ViewInReportView:
            OpenReport(reportViewFilePath);
            break;
          default:
            return result;
        }
      }
    }

    public MaintenanceModeResult ShowExceptionMessage(RanorexException ex, string reportViewFilePath)
    {
      while (true)
      {
        string path;
        // Read on every round; a null path is parsed as an empty string, but OpenSpy still
        // receives the raw value.
        ex.MetaInfos.TryGetValue("path", out path);
        var vm = new MainViewModel(ex, false, RxPath.Parse(path ?? String.Empty));
        var result = ShowDialog(vm);

        switch (result)
        {
          case MaintenanceModeResult.OpenSpy:
            OpenSpy(path);
            break;
          case MaintenanceModeResult.OpenSpyEmpty:
            // Opens Spy with no preset path.
            OpenSpy(null);
            break;
          case MaintenanceModeResult.ViewInReportView:
            OpenReport(reportViewFilePath);
            break;
          default:
            return result;
        }
      }
    }

    private static ImageSource GetRanorexStudioIcon()
    {
      // Pack URI of the icon embedded as a resource in the Ranorex.Controls assembly.
      var iconUri = new Uri("pack://application:,,,/Ranorex.Controls;component/Resources/Images/RanorexStudio60.ico",
                            UriKind.RelativeOrAbsolute);
      return BitmapFrame.Create(iconUri);
    }

    private static MaintenanceModeResult ShowDialog(MainViewModel vm)
    {
      // Turns on WinForms visual styles before any window is shown.
      System.Windows.Forms.Application.EnableVisualStyles();
      var dialog = new MaintenanceModeDialog(vm);

      // Any change notification for DialogResult closes the window, which ends the blocking
      // ShowDialog below. The handler belongs only to this round's view model.
      vm.PropertyChanged += (o, args) =>
                            {
                              if (args.PropertyName == nameof(MainViewModel.DialogResult))
                              {
                                dialog.Close();
                              }
                            };
      dialog.ShowDialog();

      // If the window is closed another way, whatever DialogResult holds is returned.
      return vm.DialogResult;
    }

    private void OpenReport(string reportViewFilePath)
    {
      // The running report is saved before the viewer opens the file at reportViewFilePath.
      TestReport.SaveReport();
      var form = new ReplayReportForm(reportViewFilePath, null);
      var parent = new System.Windows.Forms.NativeWindow();
      // Wraps this window's Win32 handle in a NativeWindow so the WinForms form can take it as
      // owner.
      parent.AssignHandle(new System.Windows.Interop.WindowInteropHelper(this).Handle);
      form.ShowDialog(parent);
    }

    private System.Windows.Forms.DialogResult EditInSpy(IRepositoryEntry entry)
    {
      var spy = new SpyForm { StudioMode = true };
      spy.InitSpyForm();
      // Applying a path sets OK, writes the path into the entry and closes Spy, so ShowDialog
      // returns OK.
      spy.ApplyPathRequested += (o, args) =>
                                {
                                  spy.DialogResult = System.Windows.Forms.DialogResult.OK;
                                  spy.ApplyPathToEntry();
                                  spy.Close();
                                };
      spy.EditRepositoryEntry(entry, entry.DataProvider);
      return spy.ShowDialog();
    }

    private void OpenSpy(string path)
    {
      var spy = new SpyForm { StudioMode = true };
      spy.InitSpyForm();

      if (path.IsNullOrWhiteSpace() == false)
      {
        // Runs once: it unsubscribes itself, then puts the path editor in edit mode and sets the
        // path after Spy has finished initializing.
        void InitSearchPath(object o, EventArgs args)
        {
          spy.SpyFormInitialized -= InitSearchPath;

          var rxPath = new RxPath(path);

          spy.RxPathEditor.EditMode = true;
          spy.CurrentPath = rxPath;
        }

        spy.SpyFormInitialized += InitSearchPath;
      }

      spy.ShowDialog();
    }
  }
}
