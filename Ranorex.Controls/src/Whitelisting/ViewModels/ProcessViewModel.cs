using System;
using System.Drawing;
using System.Windows.Media;
using Ranorex.Common.Types;
using Ranorex.Controls.Infrastructure.Extensions;
using Ranorex.Core.ProcessHandling.DataTransferObjects;
using Ranorex.Mvvm;

namespace Ranorex.Controls.Whitelisting.ViewModels;

/// <summary>
/// Class that implements the ProcessViewModel.
/// </summary>
internal sealed class ProcessViewModel : ViewModel, IComparable<ProcessViewModel>, IEquatable<ProcessViewModel>
{
  private string processName;
  private bool isSelected;
  private Opt<Action> selectionChanged;

  /// <summary>
  /// Initializes a new instance of <see cref="ProcessViewModel"/>.
  /// </summary>
  /// <param name="processName">The name of the <see cref="ProcessViewModel"/>.</param>
  /// <param name="isSelected">Whether the <see cref="ProcessViewModel"/> is selected by default.</param>
  public ProcessViewModel(string processName, bool isSelected = false)
  {
    ProcessName = processName;
    IsSelected = isSelected;
  }

  /// <summary>
  /// Initializes a new instance of <see cref="ProcessViewModel"/>
  /// with an optional value for its selection state.
  /// </summary>
  /// <param name="info">The <see cref="ProcessInfo"/> whose data would be used to populate this <see cref="ProcessViewModel"/> instance.</param>
  /// <param name="isSelected">Optional. Determines whether it should be selected by default. <c>false</c> by default.</param>
  public ProcessViewModel(ProcessInfo info, bool isSelected = false)
  {
    Icon = info.Icon.AndThen(i => i.ToImageSource()).UnwrapOr(GetDefaultApplicationIcon());
    ProcessName = info.Name.Value;
    IsSelected = isSelected;
  }

  /// <summary>
  /// Removes the icon image.
  /// </summary>
  public void RemoveIcon()
  {
    Icon = null;
  }

  /// <summary>
  /// Sets the <see cref="Action"/> to execute when the selection state changes.
  /// </summary>
  /// <param name="updateControls">The <see cref="Action"/> to execute.</param>
  public void SetSelectionChangedAction(Opt<Action> updateControls)
  {
    selectionChanged = updateControls;
  }

  /// <summary>
  /// Sets the icon image.
  /// </summary>
  /// <param name="icon">The new icon.</param>
  public void SetIcon(Opt<Icon> icon)
  {
    Icon = icon.AndThen(i => i.ToImageSource()).UnwrapOrDefault();
  }

  /// <summary>
  /// Returns the default application icon.
  /// </summary>
  /// <returns>Default application icon.</returns>
  private ImageSource GetDefaultApplicationIcon()
  {
    return System.Windows.Media.Imaging.BitmapFrame.Create(new Uri("pack://application:,,,/Ranorex.Controls;component/Resources/Images/Whitelist_DefaultApp16.ico", UriKind.RelativeOrAbsolute));
  }

  /// <summary>
  /// The icon image of the process.
  /// </summary>
  public ImageSource Icon { get; private set; }

  /// <summary>
  /// The name of the process.
  /// </summary>
  public string ProcessName
  {
    get => processName;
    set => SetProperty(ref processName, value);
  }

  /// <summary>
  /// Whether the process is selected or not.
  /// </summary>
  public bool IsSelected
  {
    get => isSelected;
    set
    {
      SetProperty(ref isSelected, value);
      if (selectionChanged.HasValue)
        selectionChanged.Value();
    }
  }

  /// <summary>
  /// Compares the <see cref="ProcessViewModel"/> to the supplied one.
  /// </summary>
  /// <param name="other">The other <see cref="ProcessViewModel"/> to compare to.</param>
  /// <returns>For details see: <see cref="string.CompareTo(string)"/></returns>
  public int CompareTo(ProcessViewModel other)
  {
    return string.Compare(ProcessName, other.ProcessName, StringComparison.Ordinal);
  }

  /// <summary>
  /// Checks whether the process model has always the same process name.
  /// </summary>
  /// <param name="other"><see cref="ProcessViewModel"/> to compare.</param>
  /// <returns>True if the process model has the same process name otherwise false.</returns>
  public bool Equals(ProcessViewModel other)
  {
    return other != null &&
           ProcessName == other.ProcessName;
  }

  public override bool Equals(object obj)
  {
    return Equals(obj as ProcessViewModel);
  }

  public override int GetHashCode()
  {
    return ProcessName.GetHashCode();
  }
}
