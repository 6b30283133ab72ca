/*
 * Builds and drives the view model of the data binding pad. Static factories turn a selection of
 * test suite entries, or a variable store, into a DataBindingInfoTable. Module leaves show only
 * their own module's variables, found through the nearest ancestor that is a binding provider;
 * containers list all their data sinks; a variable store gives one row per entry with its usage
 * status. The model keeps the unfiltered table in fulldataSet and publishes a filtered copy
 * through Data. The search command first applies the bound/unbound option, then a case-insensitive
 * text match on each row's ToString. The properties, auto-bind and include-code-variables commands
 * are enabled only when their callback or store was supplied.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using NLog;
using Ranorex.Controls.Data.Resources;
using static Ranorex.Controls.Wpf.SearchTextBox;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Core.Testing;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.Data.ViewModels;

/// <summary>
/// View model for the data binding pad.
/// </summary>
internal class DataBindingPadViewModel : ViewModel, IDataBindingViewModel
{
    private DataBindingInfoTable dataTable;
    private CurrentSearchOptionEnum currentSearchOption;
    static readonly Logger logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Unfiltered table that every search starts from, while Data holds only the filtered view;
    /// IncludeCodeVars replaces it with a rebuilt table.
    /// </summary>
    private DataBindingInfoTable fulldataSet;
    /// <summary>
    /// Last search parameters, reapplied when the full set is rebuilt so the visible filter stays
    /// the same.
    /// </summary>
    private SearchParams currentSearchTerm;

    /// <summary>
    /// Shared column headers for tables built from test suite entries: name, binding and value.
    /// </summary>
    static readonly List<string> testSuiteEntryColumnHeaders = new()
    { DataBindingResources.NameHeader, DataBindingResources.BindingHeader, DataBindingResources.ValueHeader };

    public DataBindingInfoTable Data
    {
        get => dataTable;
        set => SetProperty(ref dataTable, value);
    }

    public CurrentSearchOptionEnum CurrentSearchOption
    {
        get => currentSearchOption;
        set => SetProperty(ref currentSearchOption, value);
    }
    
    public ICommand SearchCommand { get; }
    
    public DelegateCommand IncludeCodeVarsCommand { get; }
    
    public DelegateCommand OpenDataBindingPropertiesCommand { get; }
    
    public DelegateCommand AutobindVarsCommand { get; }

    public List<string> DisplayNames { get; }

    /// <summary>
    /// Private, so instances come only from the static factories; data may be null for the empty
    /// model, in which case searching does nothing.
    /// </summary>
    DataBindingPadViewModel(List<string> selectedItemsToDisplay, DataBindingInfoTable data,
        System.Action OpenDataBindingPropertiesDialog, VariableStore varStore = null, System.Action autoBindCommand = null,
        bool canAutoBind = false)
    {
        DisplayNames = selectedItemsToDisplay;
        Data = data;
        fulldataSet = data;
        OpenDataBindingPropertiesCommand = new DelegateCommand(
            () => OpenDataBindingPropertiesDialog.Invoke(),
            () => OpenDataBindingPropertiesDialog != null && selectedItemsToDisplay.Count == 1);
        SearchCommand = new DelegateCommand<SearchParams>(SearchForTerm);
        // Only the variable store factory passes a store, so this command stays disabled for test
        // suite selections.
        IncludeCodeVarsCommand = new DelegateCommand(() => IncludeCodeVars(varStore), () => varStore != null);
        AutobindVarsCommand =
            new DelegateCommand(() => autoBindCommand.Invoke(), () => autoBindCommand != null && canAutoBind);
    }

    public static DataBindingPadViewModel CreateEmptyDataBindingModel()
    {
        // Has no data, no dialog and no store, so every command except search is disabled; the
        // view service shares one instance of this model.
        return new DataBindingPadViewModel(new List<string>(), null, null);
    }

    public static DataBindingPadViewModel CreateDataBindingModelForTestSuiteEntry(
        IEnumerable<TestSuiteEntry> selectedEntries,
        System.Action OpenDataBindingPropertiesDialog, System.Action autoBindAction, bool canAutoBind)
    {
        var bindMap = new List<DataBindingInfoRowData>();
        var processedEntries = new List<TestSuiteEntry>();

        foreach (var entry in selectedEntries)
        {
            // Entries already handled are skipped, so a duplicate in the selection does not add
            // its rows twice.
            if (processedEntries.Contains(entry))
                continue;

            bindMap.AddRange(AddBindingForTestSuiteEntry(entry));
            processedEntries.Add(entry);
        }

        var table = new DataBindingInfoTable(
            DataBindingResources.VariablesHeader, 
            testSuiteEntryColumnHeaders, 
            bindMap);
        
        return DataBindingPadViewModelForTestSuiteEntries(
            UpdateNodeSelectionNames(selectedEntries), 
            table, 
            OpenDataBindingPropertiesDialog, 
            autoBindAction, 
            canAutoBind);
    }

    public static DataBindingPadViewModel CreateDataBindingModelForModuleGroupEntry(
        IEnumerable<TestSuiteEntry> selectedEntries,
        System.Action OpenDataBindingPropertiesDialog, 
        System.Action autoBindAction, 
        bool canAutoBind)
    {

        // A single selected folder shows an empty pad rather than an empty table.
        if (selectedEntries.Count() == 1
            && selectedEntries.ElementAt(0) is FolderNode)
        {
            return CreateEmptyDataBindingModel();
        }

        var bindMap = new List<DataBindingInfoRowData>();
        var processedEntries = new List<TestSuiteEntry>();
        foreach (var entry in selectedEntries)
        {
            if (processedEntries.Contains(entry))
                continue;

            if (entry is TestModuleLeaf leaf)
            {
                var dataProvider = GetTestModuleLeafBindingProvider(leaf);
                // Leaves without a binding provider ancestor add no rows and are not recorded as
                // processed.
                if (dataProvider is null)
                    continue;
                bindMap.AddRange(CreateModuleVarBindingInfo(dataProvider, leaf.Id));
            }
            else if (entry is ModuleGroupNode modulegroupNode)
            {
                bindMap.AddRange(CreateAllDataBindingInfo(modulegroupNode));
            }
            else
            {
                // Entries that are neither a module leaf nor a module group add no rows.
                continue;
            }
            processedEntries.Add(entry);
        }

        var table = new DataBindingInfoTable(
            DataBindingResources.ModuleVariablesHeader, 
            testSuiteEntryColumnHeaders, 
            bindMap);
        
        return DataBindingPadViewModelForTestSuiteEntries(
            UpdateNodeSelectionNames(selectedEntries),
            table, 
            OpenDataBindingPropertiesDialog, 
            autoBindAction, 
            canAutoBind);
    }

    public static DataBindingPadViewModel CreateDataBindingModelForVariableStore(
        VariableStore variableStore, 
        System.Action OpenDataBindingPropertiesDialog)
    {
        return new DataBindingPadViewModel(
            new List<string> { variableStore.Container.Name },
            CreateBindingTableForVarStore(variableStore, false), 
            OpenDataBindingPropertiesDialog, 
            variableStore);
    }

    /// <summary>
    /// Read from the full set, not from Data, so the current search filter never hides code-only
    /// rows.
    /// </summary>
    public IEnumerable<object> CodeOnlyRows => fulldataSet?.CodeOnlyRows();

    static DataBindingPadViewModel DataBindingPadViewModelForTestSuiteEntries(
        List<string> selectedItemsToDisplay, 
        DataBindingInfoTable data, 
        System.Action OpenDataBindingPropertiesDialog, 
        System.Action autoBindCommand, 
        bool canAutoBind)
    {
        return new DataBindingPadViewModel(selectedItemsToDisplay, data, OpenDataBindingPropertiesDialog, null, autoBindCommand, canAutoBind);
    }

    /// <summary>
    /// Adds necessary binding information for the selected entry.
    /// </summary>
    /// <param name="sitem">A global test suite entry containing information about data bindings.</param>
    static List<DataBindingInfoRowData> AddBindingForTestSuiteEntry(TestSuiteEntry sitem)
    {
        var bindMap = new List<DataBindingInfoRowData>();
        var tmLeaf = sitem as TestModuleLeaf;
        
        // Module binding info
        void AddBindingForLeaf(TestModuleLeaf leaf)
        {
            var dataProvider = GetTestModuleLeafBindingProvider(leaf);
            if (dataProvider is null)
                return;
            // tmLeaf is the same object as leaf here, because this local function is only called
            // with tmLeaf.
            bindMap.AddRange(CreateModuleVarBindingInfo(dataProvider, tmLeaf.Id));
        }

        //Global variable binding info; SetUp, TearDown, module group, etc.
        void AddBindingForContainer(TestSuiteEntryContainer cont)
        {
            // Containers list every data sink they provide, without filtering by module.
            bindMap.AddRange(CreateAllDataBindingInfo(cont as IBindingProvider));
        }

        if (tmLeaf != null)
        {
            AddBindingForLeaf(tmLeaf);
        }
        else if (sitem is SetupNode or TearDownNode && sitem is TestSuiteEntryContainer container)
        {
            // Setup and teardown nodes add no bindings of their own; their children are processed
            // recursively, so leaves inside them still get their own module filter.
            foreach (var entry in container.Children)
                bindMap.AddRange(AddBindingForTestSuiteEntry(entry));
        }
        else if (sitem is TestSuiteEntryContainer tsCont)
        {
            AddBindingForContainer(tsCont);
        }

        return bindMap;
    }

    static IBindingProvider GetTestModuleLeafBindingProvider(TestModuleLeaf tmLeaf)
    {
        // Walks up from the leaf's parent, and the first ancestor that is an IBindingProvider
        // wins, so the nearest provider takes precedence over ones higher up.
        for (var parentContainer = tmLeaf.Parent; parentContainer != null; parentContainer = parentContainer.Parent)
        {
            // parentContainer could be IBindingProvider
            if (parentContainer is IBindingProvider bindingProvider)
            {
                return bindingProvider;
            }
        }

        // Callers treat the null result by skipping the leaf.
        logger.Error($"Every TestModuleLeaf: {tmLeaf} is supposed to have a IBindingProvider as parent.");
        return null;
    }

    private void SearchForTerm(SearchParams p)
    {
        var data = fulldataSet;
        // The empty model has no full set, so a search on it leaves Data unchanged and does not
        // store the term.
        if (data is null)
            return;
        
        var filter = p.SearchTerm;
        IEnumerable<object> filteredData = null;

        //Option Filter
        filteredData = ApplySearchOptionFilter(data.Rows);
        
        // Text Filter
        if (!string.IsNullOrWhiteSpace(filter))
        {
            // The match is case-insensitive over the whole row text; for example "user" matches a
            // row named "UserName".
            filteredData = filteredData
                .Where(r => r.ToString().ToUpperInvariant().Contains(filter.ToUpperInvariant()));
        }

        //update property
        Data = new DataBindingInfoTable(fulldataSet.Name, fulldataSet.Columns, filteredData);
        // Stored only after a search has run on data; IncludeCodeVars reuses it.
        currentSearchTerm = p;
    }

    private void IncludeCodeVars(VariableStore varStore)
    {
        // Rebuilds from the store with code references included and replaces the full set, not
        // Data directly.
        fulldataSet = CreateBindingTableForVarStore(varStore, true);
        // Reapplies the last search against the rebuilt set so the visible rows keep the user's
        // filter.
        SearchForTerm(currentSearchTerm);
        // CodeOnlyRows is computed from fulldataSet, so listeners must be told explicitly that it
        // changed.
        OnPropertyChanged("CodeOnlyRows");
    }

    private IEnumerable<object> ApplySearchOptionFilter(IEnumerable<object> rows)
    {
        switch (CurrentSearchOption)
        {
            case CurrentSearchOptionEnum.SearchBound:
                // Bound means that neither the Unbound nor the Unused text appears anywhere in the
                // row text, names included, since matching is by substring.
                return rows.Where(r => !r.ToString().Contains(DataBindingResources.Unbound) && !r.ToString().Contains(DataBindingResources.Unused));
            case CurrentSearchOptionEnum.SearchUnbound:
                // The complement of the bound option: rows whose text contains either marker.
                return rows.Where(r => r.ToString().Contains(DataBindingResources.Unbound) || r.ToString().Contains(DataBindingResources.Unused));
            default:
                return rows;
        }
    }

    private static List<string> UpdateNodeSelectionNames(IEnumerable<TestSuiteEntry> selectedObject) => 
        selectedObject.Select(entry => entry.DisplayName).ToList();

    private static IEnumerable<DataBindingInfoRowData> CreateModuleVarBindingInfo(IBindingProvider dataProvider,
        CaseInsensitiveString moduleId)
    {
        var list = new List<DataBindingInfoRowData>();

        // Show only module variables
        foreach (IModuleVariableId sink in dataProvider.DataSinks)
        {
            // Sinks that belong to other modules under the same provider are left out, so a leaf
            // shows only its own variables.
            if(sink.ModuleId != moduleId)
                continue;
            list.AddRange(AddModuleVarRowInfo(dataProvider, sink, moduleId));
        }

        return list;
    }
    
    private static IEnumerable<DataBindingInfoRowData> CreateAllDataBindingInfo(IBindingProvider dataProvider)
    {
        var list = new List<DataBindingInfoRowData>();

        // Show all Variables
        foreach (IModuleVariableId sink in dataProvider.DataSinks)
            list.AddRange(AddModuleVarRowInfo(dataProvider, sink, sink.ModuleId));

        return list;
    }

    static List<DataBindingInfoRowData> AddModuleVarRowInfo(IBindingProvider dataProvider, IModuleVariableId sink,
        CaseInsensitiveString id)
    {
        var infoList = new List<DataBindingInfoRowData>();

        // Without data sources no rows are produced at all, not even an unbound row.
        if (dataProvider.DataSources == null)
            return infoList;

        var boundVarExists = false;

        foreach (var source in dataProvider.DataSources)
        {
            // A sink can be bound by several sources, and each match adds its own row; a variable
            // bound to both a connector column and a parameter gives two rows.
            foreach (var sinkId in source.Sinks.Where(x => x.Id == sink.Id && x.ModuleId == id))
            {
                infoList.Add(DataBindingInfoRowData.CreateInfoRowDataForBindingProvider(sink, dataProvider, source));
                boundVarExists = true;
            }
        }

        // Only when no source refers to the sink is a single unbound row added.
        if (!boundVarExists)
            infoList.Add(DataBindingInfoRowData.CreateInfoRowDataForUnboundBindingProvider(sink, dataProvider));

        return infoList;
    }

    private static DataBindingInfoTable CreateBindingTableForVarStore(VariableStore variableStore,
        bool includeCodeRefs)
    {
        var rowData = new List<DataBindingInfoRowData>();
        
        foreach (var vs in VariableStoreEditorFormHelpers.CreateEntriesFromStore(variableStore, includeCodeRefs))
        {
            // Status precedence is code-only first, then the current store, then the associated
            // store, otherwise Unused; the same text fills both BoundTo and BindingOwner.
            var usedStatus =
                vs.InUseFromCodeOnly ? DataBindingResources.UsedInCode
                : vs.InUseInCurrentStore ? DataBindingResources.Used
                : vs.InUseFromAssociatedStore ? DataBindingResources.UsedFromRepo
                : DataBindingResources.Unused;
            
            // Entries without their own VarName fall back to the associated variable name and read
            // its default from the associated store; a null default becomes an empty string.
            rowData.Add(DataBindingInfoRowData.CreateInfoRowDataForVariableStore(
                (vs.VarName ?? vs.AssociatedVarName).ToString(), 
                string.Empty,
                (vs.VarName != null ? variableStore : vs.AssociatedStore).GetDefaultValue(vs.VarName ?? vs.AssociatedVarName) ?? string.Empty,
                usedStatus,
                usedStatus));
        }

        // The third column shows default values here rather than the current values used for test
        // suite entries.
        var columnNames = new List<string> { DataBindingResources.NameHeader, DataBindingResources.BindingHeader, DataBindingResources.DefaultValueHeader };
        return new DataBindingInfoTable(DataBindingResources.VariablesHeader, columnNames, rowData);
    }
}
