/*
 * Converters for the job filter drop-downs, which map filter values to integer indexes and back.
 * IndexToIssuerFilterConverter casts between IssuerFilter and int. ResultConverter turns a set of
 * OverallResult values into a ResultFilter by set equality, then into an index through an
 * EnumToInt converter whose name-to-value map the constructor fills. Going back, it turns the
 * index into a ResultFilter and that into its shared result set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ranorex.Common.Extensions;
using Ranorex.Dex.Client.Panel.Logic.ViewModels;
using Ranorex.Dex.Client.Wpf.ValueConverters;
using Ranorex.Dex.Common.Dto;

namespace Ranorex.Dex.Client.Panel.Views
{
  public class StringToIntMap : Dictionary<string, int> {}
  
  public class IndexToIssuerFilterConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Any value that is not an IssuerFilter, null included, becomes -1.
      return (value is IssuerFilter 
        ? (int)(IssuerFilter)value 
        : -1);
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // The cast does not check that the int names a defined IssuerFilter member; non-int values
      // fall back to None.
      return (value is int 
        ? (IssuerFilter)value 
        : IssuerFilter.None);
    }
  }

  public class ResultConverter : IValueConverter
  {
    private static readonly HashSet<OverallResult> allResults = ListExtensions.AddAllValues(new HashSet<OverallResult>());
    private static readonly HashSet<OverallResult> successResults = new HashSet<OverallResult>() { OverallResult.Success };
    /// <summary>
    /// Every OverallResult in allResults except Success.
    /// </summary>
    private static readonly HashSet<OverallResult> failedResults = allResults.ReturnAllBut(OverallResult.Success);
    
    /// <summary>
    /// The three entries are also the only filters HashSetToResultFilter can recognise; any other
    /// set maps to Unknown.
    /// </summary>
    private static readonly Dictionary<ResultFilter, HashSet<OverallResult>> resultMap = new Dictionary<ResultFilter, HashSet<OverallResult>>
    {
      // list of overall values in order of appearance in UI drop down box
      {ResultFilter.All, allResults},
      {ResultFilter.Failure, failedResults},
      {ResultFilter.Success, successResults},
    };

    private readonly EnumToInt<ResultFilter> innerConverter = new EnumToInt<ResultFilter>();

    public ResultConverter()
    {
      // Keys each ResultFilter name to its numeric value, e.g. "Failure" to
      // (int)ResultFilter.Failure, so the inner converter can find the index.
      Enum.GetValues(typeof(ResultFilter)).Cast<ResultFilter>()
        .ToList().ForEach(v => innerConverter.EnumValueToIndexMap[v.ToString()] = (int)v);
    }
    
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // The value must be a HashSet<OverallResult>; any other type throws InvalidCastException.
      var hashSetFilter = (HashSet<OverallResult>) value;
      var enumValue = HashSetToResultFilter(hashSetFilter);
      return innerConverter.Convert(enumValue, targetType, parameter, culture);
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // The lookup below throws KeyNotFoundException for a filter without an entry, such as
      // Unknown.
      var enumValue = (ResultFilter)innerConverter.ConvertBack(value, targetType, parameter, culture);
      return resultMap[enumValue];
    }

    private HashSet<OverallResult> ResultFilterToOverallResult(ResultFilter f)
    {
      return resultMap[f];
    }

    private static ResultFilter HashSetToResultFilter(HashSet<OverallResult> h)
    {
      // SetEquals ignores order, so {Success} matches Success, while a set holding only some
      // failure kinds matches nothing and yields Unknown.
      var matchingResults = resultMap.ToList()
        .Where(kv => kv.Value.SetEquals(h)).ToList();
      if (matchingResults.Count == 0)
        return ResultFilter.Unknown;
      return matchingResults.First().Key;
    }
  }

  /// <summary>
  /// Interaction logic for FilterJobsView.xaml
  /// </summary>
  public partial class FilterJobsView
  {
    public FilterJobsView()
    {
      InitializeComponent();
    }
  }
}
