using System.Collections.Generic;
using System.Windows.Input;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.Data.ViewModels
{
    /// <summary>
    /// What the data binding pad shows: the variables' table of the selected entries and its search.
    /// </summary>
    internal interface IDataBindingViewModel
    {
        DataBindingInfoTable Data { get; }

        CurrentSearchOptionEnum CurrentSearchOption { get; set; }

        ICommand SearchCommand { get; }

        DelegateCommand OpenDataBindingPropertiesCommand { get; }

        DelegateCommand AutobindVarsCommand { get; }

        List<string> DisplayNames { get; }
    }
}
