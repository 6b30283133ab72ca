/*
 * Code-behind and value converters for the data binding pad. The static FuncConvertDelegate fields
 * turn binding texts, row data and widths into visibilities, brushes, icons, strings and counts
 * for the XAML. The instance handlers pass search box and search option changes to the view
 * model's SearchCommand, reading the view model from the DataContext the constructor sets.
 * HeaderBooleanToCollapsedWidthConverter combines a column width and a collapse flag into a header
 * width.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using Ranorex.Mvvm.Converters;
using Ranorex.Controls.Data.Resources;
using Ranorex.Controls.Data.ViewModels;
using Ranorex.Controls.Infrastructure.Extensions;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Libs.FormsTheme;
using Button = System.Windows.Controls.Button;

namespace Ranorex.Controls.Data.Views
{
  internal partial class DataBindingPadView
  {
    /// <summary>
    /// Hides the text when it is null or one of the status texts listed in IsInHidingWhiteList.
    /// </summary>
    public static readonly Mvvm.Converters.FuncConvertDelegate HideWhitelistedStringConv =
      (v, param) => (IsInHidingWhiteList(v as string) ? Visibility.Collapsed : Visibility.Visible);

    /// <summary>
    /// DataToVisibilityConverter and ShowOnEmptyDataConv are opposites: a DataBindingInfoTable
    /// shows the first and hides the second.
    /// </summary>
    public static readonly Mvvm.Converters.FuncConvertDelegate DataToVisibilityConverter =
      (v, param) => (v is DataBindingInfoTable ? Visibility.Visible : Visibility.Collapsed);

    public static readonly Mvvm.Converters.FuncConvertDelegate ShowOnEmptyDataConv =
      (v, param) => (v is DataBindingInfoTable ? Visibility.Collapsed : Visibility.Visible);

    /// <summary>
    /// The value is compared with the Unbound text exactly; any other value, including null, gets
    /// the themed text color.
    /// </summary>
    public static readonly Mvvm.Converters.FuncConvertDelegate BoundToColorConverter =
      (v, param) => (v as string == DataBindingResources.Unbound ? CreateUnboundColor() : CreateForeColor());

    public static readonly Mvvm.Converters.FuncConvertDelegate BindingToImgConv =
      (v, param) => (GetImageFromString(v as string).ToBitmapSource());

    public static readonly Mvvm.Converters.FuncConvertDelegate SearchOptionToStringConverter =
      (v, param) => (GetStringFromSearchEnum((CurrentSearchOptionEnum)v));

    public static readonly Mvvm.Converters.FuncConvertDelegate AdjustColumnWidthConv =
      (v, param) => (ReturnAdjustedWidth(v));
    
    public static readonly Mvvm.Converters.FuncConvertDelegate FalseToVisibilityConverter =
      (v, param) => ((bool)v ? Visibility.Collapsed : Visibility.Visible);

    /// <summary>
    /// Values that are not IEnumerable&lt;object&gt;, null included, count as 0.
    /// </summary>
    public static readonly Mvvm.Converters.FuncConvertDelegate DataRowToCountConverter =
      (v, param) => (v is IEnumerable<object> enumerable ? enumerable.Count() : 0);

    private static bool IsInHidingWhiteList(string s)
    {
      // Built anew on every call; null is treated as listed too.
      var whitelist = new List<string>
      {
        DataBindingResources.Unbound,
        DataBindingResources.Used,
        DataBindingResources.Unused,
        string.Empty,
        DataBindingResources.UsedInCode,
        DataBindingResources.UsedFromRepo
      };

      return s == null || whitelist.Contains(s);
    }

    private static SolidColorBrush CreateForeColor()
    {
      var color = WinFormsThemeManager.Text.Color;
      // Copies the themed System.Drawing color channel by channel, alpha included, into a WPF
      // brush.
      return new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
    }
    
    private static SolidColorBrush CreateUnboundColor()
    {
      var color = WinFormsThemeManager.Get(ThemeColors.RanorexOrange, System.Drawing.Color.Orange).Color;
      return new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
    }

    private static System.Drawing.Bitmap GetImageFromString(string binding)
    {
      var table = new Dictionary<string, System.Drawing.Bitmap>
      {
        { DataBindingResources.Unbound, Images.DataBinding_Unbound16 },
        { DataBindingResources.ConstantValue, Images.DataBinding_DataSource16 },
        { DataBindingResources.GroupVariable, Images.DataBinding_DataSource16 },
        { DataBindingResources.Parameter, Images.DataBinding_Parameter16 },
        { DataBindingResources.Used, Images.Variables_IconInUse16 },
        { DataBindingResources.UsedInCode, Images.Variables_IconInUse16 },
        { DataBindingResources.Unused, Images.Variables_IconNotInUse16 },
        { DataBindingResources.UsedFromRepo, Images.Variables_IconInUseFromRepo16 }
      };
      // Null or an unknown text falls back to the data source icon, as do ConstantValue and
      // GroupVariable.
      return binding != null && table.TryGetValue(binding, out var image) ? image : Images.DataBinding_DataSource16;
    }

    private static string GetStringFromSearchEnum(CurrentSearchOptionEnum s)
    {
      var table = new Dictionary<CurrentSearchOptionEnum, string>
      {
        { CurrentSearchOptionEnum.SearchAll, DataBindingResources.SearchAll },
        { CurrentSearchOptionEnum.SearchBound, DataBindingResources.SearchBound },
        { CurrentSearchOptionEnum.SearchUnbound, DataBindingResources.SearchUnbound }
      };
      // An option without a table entry leaves result null, which is what the converter returns.
      table.TryGetValue(s, out var result);
      return result;
    }

    private static object ReturnAdjustedWidth(object v)
    {
      try
      {
        // A width of 120 gives 115; 3 gives -2, which is not positive, so the original 3 is
        // returned. A non-double such as null or a boxed int throws here.
        var width = (double)v - 5;
        return (width > 0) ? (object)width : v;
      }
      catch (Exception)
      {
        // UnsetValue tells WPF the conversion produced no value, so the target uses its fallback
        // or default.
        return System.Windows.DependencyProperty.UnsetValue;
      }
    }

    public DataBindingPadView(IDataBindingViewModel viewModel)
    {
      InitializeComponent();
      // The handlers below cast DataContext back to IDataBindingViewModel, so it must stay that
      // type.
      DataContext = viewModel;
    }

    internal void SearchTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
    {
      var dataBindingViewModel = (IDataBindingViewModel)DataContext;
      // Runs the search with an empty term only when the box reports it has no term to clear.
      if (!SearchTextBox.CanClearSearchTerm)
      {
        var searchParams = new Wpf.SearchTextBox.SearchParams { SearchTerm = string.Empty };
        dataBindingViewModel.SearchCommand.Execute(searchParams);
      }
    }

    private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
      var scrollViewer = (ScrollViewer)sender;
      // Scrolls by the raw wheel delta, so one notch up (Delta 120) moves the offset from 300 to
      // 180. Marking the event handled keeps inner controls from scrolling on it too.
      scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
      e.Handled = true;
    }

    private void SearchOptions_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      var dataBindingViewModel = (IDataBindingViewModel)DataContext;
      // Reruns the search with the current text so the newly selected option takes effect.
      var searchParams = new Wpf.SearchTextBox.SearchParams { SearchTerm = SearchTextBox.Text };
      dataBindingViewModel.SearchCommand.Execute(searchParams);
    }

    private void IncludeCodeVars_Click(object sender, RoutedEventArgs e)
    {
      CodeVarsResultText.Visibility = Visibility.Visible;
      codeVarInfo.Visibility = Visibility.Collapsed;
    }
  }

  /// <summary>
  /// Multi-binding converter: values[0] is the width and values[1] is the collapse flag.
  /// </summary>
  internal class HeaderBooleanToCollapsedWidthConverter : System.Windows.Data.IMultiValueConverter
  {
    public object Convert(object[] values)
    {
      // Returns a shallow copy of the array.
      return values.Clone();
    }

    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      try
      {
        var width = (double)values[0];

        var shouldCollapse = (bool)values[1];

        // Width 100 gives 95 when the flag is false and 0 when it is true; missing or wrongly
        // typed values throw and give UnsetValue.
        return shouldCollapse ? 0 : (width - 5);
      }
      catch (Exception)
      {
        return System.Windows.DependencyProperty.UnsetValue;
      }
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
      // One-way only: converting back is not supported.
      throw new NotSupportedException();
    }
  }
}
