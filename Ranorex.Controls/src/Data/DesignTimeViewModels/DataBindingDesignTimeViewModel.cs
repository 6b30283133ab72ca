/*
 * Implements the data binding view model with constant content. Each property read builds fresh
 * objects: a new table, new no-op commands and a new name list. The search option always reads
 * `SearchBound` and ignores writes. The table gets its title and three column headers from the
 * data binding resources and its rows from `paramMap`.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Ranorex.Controls.Data.Resources;
using Ranorex.Controls.Data.ViewModels;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.Data.DesignTimeViewModels
{
    internal class DataBindingDesignTimeViewModel : IDataBindingViewModel
    {
        /// <summary>
        /// A new table is built on every read, so two reads never return the same instance.
        /// </summary>
        public DataBindingInfoTable Data => CreateData();

        /// <summary>
        /// Each read returns a new command whose action does nothing.
        /// </summary>
        public DelegateCommand OpenDataBindingPropertiesCommand => new DelegateCommand(() => { });

        public DelegateCommand AutobindVarsCommand => new DelegateCommand(() => { });

        public List<string> DisplayNames => new List<string> { "TestCase", "Recording" };

        public ICommand SearchCommand => new DelegateCommand(() => { });

        /// <summary>
        /// The setter discards the value, so bindings always read back `SearchBound`.
        /// </summary>
        public CurrentSearchOptionEnum CurrentSearchOption
        {
            get { return CurrentSearchOptionEnum.SearchBound; }
            set { }
        }

        /// <summary>
        /// Twenty rows, rebuilt on every read, that repeat the same names. Some have empty owner or
        /// last-column values, so the table shows duplicates and blank cells.
        /// </summary>
        private List<DataBindingInfoRowData> paramMap => new List<DataBindingInfoRowData> {
            DataBindingInfoRowData.CreateInfoRowDataForVariableStore("Param1", "", "val", "bound1", "rec1"),
            DataBindingInfoRowData.CreateInfoRowDataForVariableStore("thisisaverylooooooongname", "own", "val1", "bound1", "local"),
            DataBindingInfoRowData.CreateInfoRowDataForVariableStore("Param144", "own", "val2", "bound1", String.Empty),
            DataBindingInfoRowData.CreateInfoRowDataForVariableStore("Param123", "", "val3", "bound1", "rec4"),
            DataBindingInfoRowData.CreateInfoRowDataForVariableStore("xyc", "yxcyxc", "yxcxyc", "yxcasd", "asdasd"),
            DataBindingInfoRowData.CreateInfoRowDataForVariableStore("thisisaverylooooooongname", "", "val1", "bound1", "rec1"),
            DataBindingInfoRowData.CreateInfoRowDataForVariableStore("Param144", "own", "val2", "bound1", String.Empty),
            DataBindingInfoRowData.CreateInfoRowDataForVariableStore("Param123", "own", "val3", "bound1", "rec1"),
            DataBindingInfoRowData.CreateInfoRowDataForVariableStore("xyc", "yxcyxc", "yxcxyc", "yxcasd", "asdasd"),
            DataBindingInfoRowData.CreateInfoRowDataForVariableStore("thisisaverylooooooongname", "", "val1", "bound1", "local"),
            DataBindingInfoRowData.CreateInfoRowDataForVariableStore("Param144", "own", "val2", "bound1", String.Empty),
            DataBindingInfoRowData.CreateInfoRowDataForVariableStore("Param123", "own", "val3", "bound1", "rec1"),
            DataBindingInfoRowData.CreateInfoRowDataForVariableStore("xyc", "yxcyxc", "yxcxyc", "yxcasd", "asdasd"),
            DataBindingInfoRowData.CreateInfoRowDataForVariableStore("thisisaverylooooooongname", "", "val1", "bound1", "rec1"),
            DataBindingInfoRowData.CreateInfoRowDataForVariableStore("Param144", "own", "val2", "bound1", String.Empty),
            DataBindingInfoRowData.CreateInfoRowDataForVariableStore("Param123", "own", "val3", "bound1", "rec1"),
            DataBindingInfoRowData.CreateInfoRowDataForVariableStore("xyc", "yxcyxc", "yxcxyc", "yxcasd", "asdasd"),
            DataBindingInfoRowData.CreateInfoRowDataForVariableStore("thisisaverylooooooongname", "", "val1", "bound1", "rec1"),
            DataBindingInfoRowData.CreateInfoRowDataForVariableStore("Param144", "own", "val2", "bound1", String.Empty),
            DataBindingInfoRowData.CreateInfoRowDataForVariableStore("Param123", "own", "val3", "bound1", "rec1"),
        };

        private DataBindingInfoTable CreateData()
        {
            var header = new List<string>{
                DataBindingResources.NameHeader,
                DataBindingResources.VariableUsedHeader,
                DataBindingResources.ValueHeader,
            };

            // The rows are wrapped in an `ObservableCollection<object>`, so the table holds them
            // untyped.
            return new DataBindingInfoTable(DataBindingResources.VariablesHeader, header, new ObservableCollection<object>(paramMap));
        }
    }
}
