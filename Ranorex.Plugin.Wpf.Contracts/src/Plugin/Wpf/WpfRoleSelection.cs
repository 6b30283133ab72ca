namespace Ranorex.Plugin.Wpf
{
  /// The WPF specific handling of a detected role; Passthrough leaves the WPF role unchanged.
  public enum WpfRoleSelection
  {
    Passthrough,
    Button,
    CheckBox,
    ColumnHeader,
    ComboBox,
    Content,
    DataGridRow,
    Datepicker,
    FlowDocument,
    GridViewColumn,
    HwndHost,
    Items,
    Label,
    ListView,
    ListViewItem,
    MenuItem,
    ProgressBar,
    RadioButton,
    RowHeader,
    ScrollBar,
    Slider,
    TabItem,
    TextBlock,
    ToolTip,
    TreeViewItem,
    Window
  }
}
