namespace Ranorex.DelphiInjector {
    /// <summary>The role of a Delphi object, as the native library reports it.</summary>
    public enum RoleType {
        Unknown,
        Button,
        CheckBox,
        ComboBox,
        Edit,
        Form,
        List,
        ListItem,
        LookupComboBox,
        Menu,
        MenuItem,
        Table,
        Cell,
        TreeView,
        TreeItem
    }
}
