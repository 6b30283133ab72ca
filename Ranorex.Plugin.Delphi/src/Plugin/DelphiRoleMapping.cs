/*
 * Turns the role the injector reports for a Delphi control into the core Role with one switch,
 * where several injector roles fold onto the same core role.
 */
using Ranorex.Core;
using Ranorex.DelphiInjector;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Maps the role that the injector reports for a Delphi control to the element role.
    /// </summary>
    internal class DelphiRoleMapping
    {
        internal Role GetRanorexRole(DelphiInjector.DelphiElement element)
        {
            // Reading Role throws a NullReferenceException for a null element. Both combo box
            // kinds become ComboBox, Edit becomes Text, Menu becomes MenuBar and TreeView becomes
            // Tree.
            switch (element.Role)
            {
                case RoleType.Button: return Role.Button;
                case RoleType.CheckBox: return Role.CheckBox;
                case RoleType.ComboBox:
                case RoleType.LookupComboBox: return Role.ComboBox;
                case RoleType.Edit: return Role.Text;
                case RoleType.Form: return Role.Form;
                case RoleType.List: return Role.List;
                case RoleType.ListItem: return Role.ListItem;
                case RoleType.Menu: return Role.MenuBar;
                case RoleType.MenuItem: return Role.MenuItem;
                case RoleType.Table: return Role.Table;
                case RoleType.Cell: return Role.Cell;
                case RoleType.TreeView: return Role.Tree;
                case RoleType.TreeItem: return Role.TreeItem;
                // Every RoleType value without its own case here maps to Unknown.
                default: return Role.Unknown;
            }
        }
    }
}
