/*
 * Backs the user code method picker. It keeps the full map of classes to their methods and exposes
 * a filtered, sorted copy in MethodsBoundToUI for the view to bind. CommandSearch builds a
 * case-insensitive predicate from CurrentSearchOption, filters each class's method list and
 * re-sorts the result, while an empty term restores the full map. Changing either sort option
 * re-sorts whatever is currently bound, so an active filter survives a sort change.
 * CommandAddRxHelpers opens a dialog and, once a helpers project exists, rebuilds the full map
 * from recordTableFileName.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ranorex.Common.Validation;
using Ranorex.Controls.Dialogs;
using static Ranorex.Controls.Wpf.SearchTextBox;
using Ranorex.Core.Recorder;
using Ranorex.Core.Utils.IO;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.UserCodeMethodInfoUI
{
    internal class MethodViewModel : ViewModel, IMethodViewModel
    {
        private readonly string recordTableFileName;

        /// <summary>
        /// Unfiltered source for every search. It is replaced only after a helpers project is
        /// added.
        /// </summary>
        private Dictionary<UserCodeClassInfo, List<UserCodeMethodInfo>> fullMethodDictionary;
        private IEnumerable<KeyValuePair<UserCodeClassInfo, List<UserCodeMethodInfo>>> methodsBoundToUi;
        private string filterArgumentHeaderText;
        private string description;
        private string sortByText;

        /// <summary>
        /// Plain property: changing it does not refresh MethodsBoundToUI until a search is executed
        /// again.
        /// </summary>
        public CurrentSearchOptionEnum CurrentSearchOption { get; set; }

        public ElementSortOptionEnum CurrentElementSortOption
        {
            get { return currentElementSortOption; }
            set
            {
                if (currentElementSortOption == value)
                {
                    return;
                }

                currentElementSortOption = value;

                // Sorts the current, possibly filtered, view rather than fullMethodDictionary, so
                // the active search is kept.
                MethodsBoundToUI = SortMethods(MethodsBoundToUI);
            }
        }

        public ICommand CommandSearch { get; }

        public ICommand CommandAddRxHelpers { get; }

        public Visibility HasHelpers
        {
            get
            {
                // Visible while no helpers project exists, so the add command can be offered.
                // AddRxHelpersProjectAndUpdateContent raises the change once a project is added.
                return IDEService.HasRanorexHelpersProject ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        
        public AlphabeticalSortOptionEnum CurrentAlphabeticalSortOption
        {
            get { return currentAlphabeticalSortOption; }
            set
            {
                if (currentAlphabeticalSortOption == value)
                {
                    return;
                }
                currentAlphabeticalSortOption = value;
                MethodsBoundToUI = SortMethods(MethodsBoundToUI);
            }   
        }

        public IEnumerable<KeyValuePair<UserCodeClassInfo, List<UserCodeMethodInfo>>> MethodsBoundToUI
        {
            get
            {
                return methodsBoundToUi;
            }
            // Only searches, sort changes and the helpers rebuild replace the bound view.
            private set
            {
                SetProperty(ref methodsBoundToUi, value);   
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                SetProperty(ref description, value);
            }
        }

        public string SortByText
        {
            get
            {
                return sortByText;
            }
            set
            {
                SetProperty(ref sortByText, value);
            }
        }

        public string FilterArgumentHeaderText
        {
            get
            {
                return filterArgumentHeaderText;
            }
            set
            {
                SetProperty(ref filterArgumentHeaderText, value);
            }
        }

        private ElementSortOptionEnum currentElementSortOption { get; set; }

        private AlphabeticalSortOptionEnum currentAlphabeticalSortOption { get; set; }

        private IIdeService IDEService { get; }

        public MethodViewModel(string description, 
                Dictionary<UserCodeClassInfo, List<UserCodeMethodInfo>> mergedMethodsDictionary, 
                IIdeService ideService,
                string recordTableFileName)
        {
            ideService.CheckNotNull(nameof(ideService));

            recordTableFileName.CheckNotEmpty(nameof(recordTableFileName));
            recordTableFileName.CheckNotNull(nameof(recordTableFileName));
            this.recordTableFileName = recordTableFileName;

            CommandSearch = new DelegateCommand<SearchParams>(SearchForTerm);
            CommandAddRxHelpers = new  DelegateCommand(AddRxHelpersProjectAndUpdateContent);

            IDEService = ideService;
            this.description = description;
            // Defaults: methods sorted by name, ascending, with search across all fields.
            CurrentElementSortOption = ElementSortOptionEnum.SortByMethodName;
            CurrentAlphabeticalSortOption = AlphabeticalSortOptionEnum.SortAscending;
            CurrentSearchOption = CurrentSearchOptionEnum.SearchInAll;
            fullMethodDictionary = mergedMethodsDictionary;
            // Writes the field directly. The first view is the full map sorted with the defaults
            // just set.
            methodsBoundToUi = SortMethods(mergedMethodsDictionary);
        }


        private static Predicate<UserCodeMethodInfo> IsTermInAny(SearchParams p)
        {
            // Case-insensitive substring match on any of the three fields. For example, the term
            // "click" matches a method named "DoubleClickItem" even when its namespace and
            // documentation lack it.
            return methodInfo => methodInfo.Name.IndexOf(p.SearchTerm, StringComparison.OrdinalIgnoreCase) >= 0
                          || methodInfo.Namespace.IndexOf(p.SearchTerm, StringComparison.OrdinalIgnoreCase) >= 0
                          || methodInfo.Documentation.IndexOf(p.SearchTerm, StringComparison.OrdinalIgnoreCase) >= 0;
        }
        private static Predicate<UserCodeMethodInfo> IsTermInDescription(SearchParams p)
        {
            return methodInfo => methodInfo.Documentation.IndexOf(p.SearchTerm, StringComparison.OrdinalIgnoreCase) >= 0;
        }
        private static Predicate<UserCodeMethodInfo> IsTermInNamespace(SearchParams p)
        {
            return methodInfo => methodInfo.Namespace.IndexOf(p.SearchTerm, StringComparison.OrdinalIgnoreCase) >= 0;
        }
        private static Predicate<UserCodeMethodInfo> IsTermInMethodNam(SearchParams p)
        {
            return methodInfo => methodInfo.Name.IndexOf(p.SearchTerm, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Builds a new dictionary whose method lists are sorted by Name or Namespace, ascending or
        /// descending. It then orders the classes by Classname, always ascending, giving the local
        /// and derived methods group the key "" so it comes first. Example: classes Zeta, that
        /// group and Alpha come out as the group, Alpha, Zeta, whatever the alphabetical option.
        /// </summary>
        private IEnumerable<KeyValuePair<UserCodeClassInfo, List<UserCodeMethodInfo>>> SortMethods(IEnumerable<KeyValuePair<UserCodeClassInfo, List<UserCodeMethodInfo>>> methods)
        {
            // Keeps the sort caption in step with the options used below.
            SetSortByText();

            // The method lists are sorted right away. The class order is a deferred OrderBy,
            // applied each time the result is enumerated.
            return methods.ToDictionary(
                d => d.Key,
                d =>
                    CurrentAlphabeticalSortOption == AlphabeticalSortOptionEnum.SortAscending
                        ? d.Value.OrderBy(v => CurrentElementSortOption == ElementSortOptionEnum.SortByMethodName ? v.Name : v.Namespace).ToList()
                        : d.Value.OrderByDescending(v => CurrentElementSortOption == ElementSortOptionEnum.SortByMethodName ? v.Name : v.Namespace).ToList())
                        .OrderBy(d => d.Key.Classname == MethodViewResources.LocalAndDerivedMethods ? 
                            "" : 
                            d.Key.Classname);
        }

        /// <summary>
        /// Picks one of four captions from the two sort options. Namespace captions are used for
        /// any element option other than method name.
        /// </summary>
        private void SetSortByText()
        {
            if (CurrentElementSortOption == ElementSortOptionEnum.SortByMethodName)
            {
                SortByText = CurrentAlphabeticalSortOption == AlphabeticalSortOptionEnum.SortAscending
                    ? MethodViewResources.SortByMethodNameAscending
                    : MethodViewResources.SortByMethodNameDescending;
                return;
            }

            SortByText = CurrentAlphabeticalSortOption == AlphabeticalSortOptionEnum.SortAscending
                    ? MethodViewResources.SortByNamespaceAscending
                    : MethodViewResources.SortByNamespaceDescending;
        }

        private void SearchForTerm(SearchParams p)
        {
            // Only an exactly empty term resets to the full map. The panel sends one when the
            // search box has nothing to clear.
            if (p.SearchTerm == String.Empty)
            {
                MethodsBoundToUI = SortMethods(fullMethodDictionary);
                return;
            }

            // Filtering always starts from fullMethodDictionary, so a new term never narrows an
            // earlier result.
            var query = CreatQueryExpression(p);
            var resultingMethodDictionary = ApplySearchTerm(query);

            MethodsBoundToUI = SortMethods(resultingMethodDictionary);
        }

        private void AddRxHelpersProjectAndUpdateContent()
        {
            // The dialog is modal, so the check below runs only after it closes, whatever the user
            // chose.
            new AddRxHelpersDialog(new AddRxHelpersViewModel()) { Owner = Application.Current.MainWindow}.ShowDialog();

            //If user has selected to create the helpers project, create the search container again.
            if (IDEService.HasRanorexHelpersProject)
            {
                // Rebuilding discards any active filter and shows the full, re-sorted map.
                fullMethodDictionary = MethodViewDialog.CreateMergedDictionaryForLocalAndLibMethods(recordTableFileName, false);
                MethodsBoundToUI = SortMethods(fullMethodDictionary);

                // Lets the view hide the add-helpers prompt.
                OnPropertyChanged(nameof(HasHelpers));
            }
        }

        private Predicate<UserCodeMethodInfo> CreatQueryExpression(SearchParams p)
        {
            Predicate<UserCodeMethodInfo> query = null;
            // Any option other than name, namespace or description searches all three fields.
            if (CurrentSearchOption == CurrentSearchOptionEnum.SearchInName)
            {
                query = IsTermInMethodNam(p);
            }
            else if (CurrentSearchOption == CurrentSearchOptionEnum.SearchInNamespace)
            {
                query = IsTermInNamespace(p);
            }
            else if (CurrentSearchOption == CurrentSearchOptionEnum.SearchInDescription)
            {
                query = IsTermInDescription(p);
            }
            else
            {
                // Search in any
                query = IsTermInAny(p);
            }
            return query;
        }

        private Dictionary<UserCodeClassInfo, List<UserCodeMethodInfo>> ApplySearchTerm(Predicate<UserCodeMethodInfo> query)
        {
            //Apply search term first on all methods
            var resultingMethodDictionary = fullMethodDictionary.ToDictionary(
                d => d.Key, d => d.Value.FindAll(query).ToList());

            //Add all the classes to the list, keep classes with no methods that qualify for the search.
            foreach (var uclass in fullMethodDictionary)
            {
                if (!resultingMethodDictionary.ContainsKey(uclass.Key))
                {
                    resultingMethodDictionary.Add(uclass.Key, new List<UserCodeMethodInfo>());
                }
            }

            return resultingMethodDictionary;
        }
    }
}
