/*
 * Models the rows and tables the data binding pad displays. Each DataBindingInfoRowData holds a
 * variable's name, owner, value and binding text. It is built either from a binding provider's
 * module variable id or from plain strings for a variable store. The static factories decide what
 * goes into BoundTo and BindingOwner from a data source descriptor's type. GroupedObject gives
 * every row a group key, and ModuleGroupDescription matches groups by that key's id so rows group
 * per module. DataBindingInfoTable wraps the rows in an observable collection with a name and
 * column headers, and can pick out rows marked as used only in code.
 */
using System;
using System.Linq;
using System.Windows.Data;
using Ranorex.Controls.Data.Resources;
using Ranorex.Core.Testing;

namespace Ranorex.Controls.Data.ViewModels;

/// <summary>
/// Holds the information for one row in the DataBindingPad
/// </summary>
internal class DataBindingInfoRowData : IEquatable<DataBindingInfoRowData>
{
    public string Name { get; }
    public string Owner { get; }
    public string Value { get; }
    public string BoundTo { get; }
    public string BindingOwner { get; }
    public int ModuleIndex { get; }
    public GroupedObject ModuleGroupInfo { get; }
    public string SelectedBinding { get; internal set; }
    public IBindingProvider BindingProvider { get; }
    public IModuleVariableId Id { get; }
    
    /// <summary>
    /// This constructor is used for TestSuiteEntry, BindingProvider, ModulVars binding.
    /// </summary>
    public DataBindingInfoRowData(IBindingProvider bindingProvider,
        IModuleVariableId id, 
        string value, 
        string bound, 
        string bindingOwner)
    {
        Name = id.Name.ToString();
        Owner = id.ModuleName;
        Value = value;
        BoundTo = bound;
        BindingOwner = bindingOwner;
        BindingProvider = bindingProvider;
        Id = id;
        // The group key uses the module id as GroupId and the module name as label, so two modules
        // with the same display name still form separate groups.
        ModuleGroupInfo = new GroupedObject(id.ModuleId.ToString(), id.ModuleName);
    }
    
    /// <summary>
    /// This constructor is used for VariableStore and its bindings.
    /// </summary>
    public DataBindingInfoRowData(string name, string owner, string value, string bound,  
        string bindingOwner)
    {
        Name = name;
        Owner = owner;
        Value = value;
        BoundTo = bound;
        BindingOwner = bindingOwner;
        // Variable-store rows are grouped by their binding status text itself, so all rows with
        // the same status share one group; BindingProvider and Id stay null on this path.
        ModuleGroupInfo = new GroupedObject(bound, bound);
    }
    
    /// <summary>
    /// Creates an Info Row object for a binding, based on the information of an IDataSourceDescriptor
    /// </summary>
    public static DataBindingInfoRowData CreateInfoRowDataForBindingProvider(
        IModuleVariableId moduleVar,
        IBindingProvider provider,
        IDataSourceDescriptor item)
    {
        // A parameter source whose SourceDisplayName is exactly "local" gets the Parameter label;
        // any other display name gets the GlobalParam label.
        string ReturnLocalGlobalParam(IDataSourceDescriptor info) =>
            info.SourceDisplayName == "local"
                ? DataBindingResources.Parameter
                : DataBindingResources.GlobalParam;

        string ownerType;
        switch (item.Type)
        {
            case DataSourceType.Connector:
                ownerType = item.SourceDisplayName;
                break;
            case DataSourceType.Parameter:
                ownerType = ReturnLocalGlobalParam(item);
                break;
            case DataSourceType.GroupVariable:
                // Group variables keep the variable name in BoundTo but put the type name in
                // BindingOwner instead of a display label.
                return new DataBindingInfoRowData(provider, moduleVar, item.Value, item.Name, item.Type.ToString());
            case DataSourceType.ConstantValue:
                // Constant values use a different layout: the descriptor's Name becomes the row
                // Value, BoundTo holds the type name, and BindingOwner is empty.
                return new DataBindingInfoRowData(provider, moduleVar, item.Name, item.Type.ToString(), string.Empty);
            default:
                ownerType = DataBindingResources.Unbound;
                break;
        }

        // Connector, parameter and unmatched types share this layout: descriptor value, descriptor
        // name as BoundTo, and the owner label chosen above.
        return new DataBindingInfoRowData(provider, moduleVar, item.Value, item.Name, ownerType);
    }
    
    /// <summary>
    /// Creates an Info Row object for a module variable that has no binding
    /// </summary>
    public static DataBindingInfoRowData CreateInfoRowDataForUnboundBindingProvider(IModuleVariableId id, IBindingProvider provider)
    {
        // Unbound rows have an empty value and the Unbound text in both BoundTo and BindingOwner,
        // which the pad's bound/unbound search option looks for in ToString.
        return new DataBindingInfoRowData(provider, id, string.Empty, DataBindingResources.Unbound, DataBindingResources.Unbound);
    }
    
    public static DataBindingInfoRowData CreateInfoRowDataForVariableStore(string name, string owner, string value, string bound,  string bindingOwner)
    {
        return new DataBindingInfoRowData(name, owner, value, bound, bindingOwner);
    }

    /// <summary>
    /// This text is what the pad's search filters match against, so every field joined here is
    /// searchable while ModuleIndex and the group info are not.
    /// </summary>
    public override string ToString() => Name + " " + Owner + " " + Value + " " + BoundTo + " " + BindingOwner;

    public bool Equals(DataBindingInfoRowData other)
    {
        // Equality leaves out BoundTo, so two rows that differ only in their binding target
        // compare equal.
        return Name == other.Name && Owner == other.Owner && Value == other.Value && BindingOwner == other.BindingOwner;
    }
}

internal class GroupedObject
{
    public string GroupId { get; }
    public string GroupName { get; }

    public GroupedObject(string groupId, string groupName)
    {
        GroupId = groupId;
        GroupName = groupName;
    }
    
    /// <summary>
    /// Groups match on GroupId alone with ordinal string comparison; a null argument gives false.
    /// </summary>
    public bool GroupEquals(GroupedObject obj) => GroupId.Equals(obj?.GroupId);
}

internal class ModuleGroupDescription : PropertyGroupDescription
{
    public ModuleGroupDescription() : base()
    {
    }

    public ModuleGroupDescription(string groupName) : base(groupName)
    {
    }

    /// <summary>
    /// WPF calls this to decide whether an item belongs to an existing group; a group name that is
    /// not a GroupedObject never matches, so grouping depends on the grouped property holding
    /// GroupedObject values.
    /// </summary>
    public override bool NamesMatch(object groupName, object itemName)
    {
        if (!(groupName is GroupedObject compareGroupName))
            return false;

        var compareValue = itemName as GroupedObject;
        return compareGroupName.GroupEquals(compareValue);
    }
}


internal class DataBindingInfoTable
{
    public string Name { get; }
    public System.Collections.Generic.IEnumerable<string> Columns { get; }
    public System.Collections.ObjectModel.ObservableCollection<object> Rows { get; }

    public DataBindingInfoTable(string name, System.Collections.Generic.IEnumerable<string> columns, System.Collections.Generic.IEnumerable<object> rows)
    {
        Name = name;
        Columns = columns;
        // The rows are copied into a new collection, so later changes to the source sequence do
        // not reach the table.
        Rows = new System.Collections.ObjectModel.ObservableCollection<object>(rows);
    }
    
    /// <summary>
    /// Code-only rows are those whose BoundTo equals the UsedInCode text, a status set only by the
    /// variable store table.
    /// </summary>
    public System.Collections.Generic.IEnumerable<object> CodeOnlyRows() => Rows
        ?.Where(r => r is DataBindingInfoRowData info &&
                     info.BoundTo == DataBindingResources.UsedInCode);
}
