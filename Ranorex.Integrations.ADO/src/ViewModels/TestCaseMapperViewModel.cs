/*
 * Backs a two-pane screen that links ADO test cases to local test cases and keeps those links in a
 * JSON file. The constructor resolves services through Locator and works out the map file path and
 * credentials. It then loads the saved mappings and scans the file system for local .rxtst files,
 * which fill AllLeftCases and, through FilterLeftCases, FilteredLeftCases. The ADO side is a
 * lazily loaded tree in TestHierarchy: a command fetches the plans, and suites and cases are
 * fetched when a node raises OnExpanded. Commands add, remove and clear MappingEntry items in the
 * shared TestCaseMap and set ChangeDetector, and SaveMappings writes the list back as indented
 * JSON.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using ICSharpCode.Core;
using ICommand = System.Windows.Input.ICommand;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.ADO;
using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Contracts.Credential;
using Ranorex.Integrations.ADO.Services.Ranorex.Integrations.ADO.Mapping;
using Ranorex.Integrations.ADO.Resources;
using Ranorex.Integrations.Services;
using static Ranorex.Libs.Services;
using Ranorex.Libs.Util;
using Ranorex.Integrations.ADO.ViewModels;
using Ranorex.Integrations.ADO.DataStore;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ranorex.Integrations.ADO.ViewModels;

		/// <summary>
		/// Holds the state of both panes and raises PropertyChanged for the selections, the right
		/// search text, the solution filter and the loading flag so bound controls refresh; the
		/// collections are ObservableCollection and report their own changes.
		/// </summary>
		public class TestCaseMapperViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Set to true whenever the map or unmap commands run, even when they change nothing, and
        /// by bulk unmap after clearing; it is reset to false only after SaveMappings writes
        /// successfully.
        /// </summary>
        public bool ChangeDetector = false;

        /// <summary>
        /// Root nodes are ADO test plans; suites and test cases are added as children on expansion
        /// rather than up front.
        /// </summary>
        public ObservableCollection<TestItem> TestHierarchy { get; } = [];
        /// <summary>
        /// Single owner of the mapping list; Mappings exposes its Items collection, so edits
        /// through either name change the same list.
        /// </summary>
        private readonly TestCaseMap map = new TestCaseMap();

        public ObservableCollection<TestCaseDto> AllRightCases { get; } = [];
        public ObservableCollection<TestCaseDto> FilteredRightCases { get; } = [];

        /// <summary>
        /// AllLeftCases holds the full scan result; FilteredLeftCases is rebuilt from it by
        /// FilterLeftCases after the solution filter and search text are applied.
        /// </summary>
        public ObservableCollection<LocalCaseDto> AllLeftCases { get; } = [];
        public ObservableCollection<LocalCaseDto> FilteredLeftCases { get; } = [];

        /// <summary>
        /// Filled by InitializeSolutions with an optional "All Solutions" entry, solution names,
        /// and folder entries prefixed with the folder emoji and a space; FilterLeftCases tells the
        /// two kinds apart by that prefix.
        /// </summary>
        public ObservableCollection<string> AvailableSolutions { get; } = [];

        private IAdoApi? _AdoApi;
        /// <summary>
        /// Resolved through Locator on first use. A failed lookup is swallowed and leaves the field
        /// null, so every later access tries again and callers must check for null, as the ADO
        /// loaders do.
        /// </summary>
        private IAdoApi AdoApi
        {
            get
            {
                if (_AdoApi == null)
                {
                    try
                    {
                        _AdoApi = (IAdoApi)Locator.GetInstance(typeof(IAdoApi));
                    }
                    catch (Exception)
                    {
                        _AdoApi = null;
                    }
                }
                return _AdoApi;
            }
        }
        /// <summary>
        /// Order matters: paths and credentials are set before any command can run. The initial
        /// load at the end reads the map file first, which may show dialogs during construction,
        /// and then scans local tests.
        /// </summary>
        public TestCaseMapperViewModel()
        {
            var store = Locator.GetInstance(typeof(IDataStore<AdoSettingsDto>)) as IDataStore<AdoSettingsDto>;
            // Strips the data file name from the settings store path to get its folder and puts
            // the map file beside it; e.g. a store file in C:\cfg gives C:\cfg\ado_test_map.json.
            // With no store the folder part is empty and FilePath is just the bare map file name.
            FilePath = Path.Combine(((AdoDataStore)(object)store)?.GetStoreFilePath().Replace("\\" + AdoDataStore.DataFileName, string.Empty) ?? "", MapFile);
            var credService = Locator.GetInstance(typeof(ICredentialsService)) as ICredentialsService;
            var propertyService = Locator.GetInstance(typeof(IPropertyService)) as IPropertyService;
            if (propertyService != null)
            {
                // The organization name is read from a property; when it is empty no credentials
                // are looked up and PAT and Project stay empty.
                Organization = propertyService.Get(AdoDataStore.AdoPropertyName, string.Empty);
            }
            if (!string.IsNullOrEmpty(Organization) && credService != null)
            {
                Opt<Credentials> credentials = credService.GetStoredCredentials(Organization);
                if (credentials.HasValue)
                {
                    // The stored password is turned into plain text and prefixed with "Bearer ";
                    // this PAT string is passed unchanged to every AdoApi call.
                    PAT = "Bearer " + SecureStringHelper.ToUnsecureString(credentials.Value.Password);

                    // The stored credential's user name is what the API calls receive as the
                    // project.
                    Project = credentials.Value.Username;
                }
            }
            // The local scan root is the map file's folder. When FilePath has no backslash before
            // the file name, the Replace leaves it unchanged, the folder check in
            // LoadLocalTestCases fails and the fallback directories are searched instead.
            LocalTestsFolder = FilePath.Replace("\\" + MapFile, string.Empty);

            MapCommand = new RelayCommand(() =>
            {
                // Flagged before the selection check, so the flag is raised even when nothing gets
                // mapped.
                ChangeDetector = true;

                if (SelectedRight != null && SelectedLeft != null)
                {
                    // The lookups by ADO id and by local id only choose between the remapped and
                    // mapped messages; adding the entry itself is left to map.Add.
                    var existingEntry = map.Items.FirstOrDefault(e => e.AzureId == SelectedRight.Id);
                    var existingByLocal = map.Items.FirstOrDefault(e => e.LocalId == SelectedLeft.Id);
                    bool wasMap = existingEntry != null || existingByLocal != null;
                    // The last argument joins source folder, solution name and local title with no
                    // separator, then a colon and the ADO DisplayTitle; e.g. folder "Login",
                    // solution "Web" and title "SignIn" give "LoginWebSignIn:" followed by the
                    // display title.
                    var newEntry = new MappingEntry(
                        SelectedRight.Id,
                        SelectedRight.Title,
                        SelectedLeft.Id,
                        SelectedLeft.Title,
                        SelectedLeft.SourceFolder + SelectedLeft.SolutionName + SelectedLeft.Title + ":" + SelectedRight.DisplayTitle
                    );
                    map.Add(newEntry);

                    if (wasMap)
                    {
                        // Literal backslash-n sequences in the names resource become real line
                        // breaks, and the placeholders receive the ADO id, the ADO title and the
                        // local title, in that order.
                        MessageBox.Show(
                            string.Format(Resources.ADOIntegrationResources.SuccessfullyRemapped + Environment.NewLine + Resources.ADOIntegrationResources.ADOxRanorexNames.Replace("\\n", "\n"),
                            SelectedRight.Id, SelectedRight.Title, SelectedLeft.Title),
                            Resources.ADOIntegrationResources.MappingUpdated,
                            MessageBoxButton.OK,
                            MessageBoxImage.Information);
                    }
                    else
                    {
                        MessageBox.Show(
                        string.Format(Resources.ADOIntegrationResources.SuccessfullyMapped + Environment.NewLine + Resources.ADOIntegrationResources.ADOxRanorexNames.Replace("\\n", "\n"),
                            SelectedRight.Id, SelectedRight.Title, SelectedLeft.Title),
                        Resources.ADOIntegrationResources.MappingAdded,
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);
                    }
                }
            }, 
            () => SelectedRight != null && SelectedLeft != null);

            // Saving goes through a file dialog; the bool result of SaveMappings is not used here.
            SaveCommand = new RelayCommand(() => { SaveMappings(); });

            // IsLoading stays set for the whole fetch and is cleared in finally, so a failed fetch
            // does not leave the command blocked by its IsLoading == false guard.
            LoadAdoTests = new RelayCommand(async () =>
            {
                IsLoading = true;
                try
                {
                    await LoadPlansFromAdoAsync();
                }
                finally
                {
                    IsLoading = false;
                }
                
            }, () => IsLoading == false);

            // Removes only the entries in SelectedMappings, after a yes/no confirmation.
            UnmapCommand = new RelayCommand(
                () => 
                {
                    // The flag is set even when the user answers No.
                    ChangeDetector = true;
                    if (SelectedMappings.Count > 0)
                    {
                        if (MessageBox.Show(
                            string.Format(Resources.ADOIntegrationResources.UnmapSelectedConfirmation, SelectedMappings.Count),
                            Resources.ADOIntegrationResources.ConfirmBulkUnmap,
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            // The snapshot keeps the loop from enumerating SelectedMappings while
                            // entries are removed and the selection is cleared; its Count is also
                            // the number reported afterwards.
                            var entriesToRemove = SelectedMappings.ToList();
                            foreach (var entry in entriesToRemove)
                            {
                                map.Items.Remove(entry);
                            }
                            SelectedMappings.Clear();
                            MessageBox.Show(
                                string.Format(Resources.ADOIntegrationResources.UnmapAllSuccess, entriesToRemove.Count),
                                Resources.ADOIntegrationResources.BulkUnmapComplete,
                                MessageBoxButton.OK,
                                MessageBoxImage.Information);
                        }
                    }
                }, 
                () => SelectedMappings.Count > 0);

            // Clears every mapping after confirmation; unlike the unmap command, ChangeDetector is
            // set here only once something was actually removed.
            BulkUnmapCommand = new RelayCommand(() =>
            {
                if (Mappings.Count > 0)
                {
                    if (MessageBox.Show(
                        string.Format(Resources.ADOIntegrationResources.UnmapAllConfirmation, Mappings.Count),
                        Resources.ADOIntegrationResources.ConfirmBulkUnmap,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        // The count is captured before Clear, since Mappings is empty afterwards.
                        int removed = Mappings.Count;
                        Mappings.Clear();
                        ChangeDetector = true;
                        MessageBox.Show(
                            string.Format(Resources.ADOIntegrationResources.UnmapAllSuccess, removed),
                            Resources.ADOIntegrationResources.BulkUnmapComplete,
                            MessageBoxButton.OK,
                            MessageBoxImage.Information);
                    }
                }
            },
            () => Mappings.Count > 0);
            // Rescans the file system, rebuilding the left cases and the solution list.
            RefreshLocalTests = new RelayCommand(LoadLocalTestCases);
            // initial load
            LoadMappings(FilePath);
            LoadLocalTestCases();
           
        }
        /// <summary>
        /// Each change re-runs FilterLeftCases.
        /// </summary>
        public string LeftSearchText
        {
            get => leftSearchText;
            set
            {
                leftSearchText = value;
                FilterLeftCases();
            }
        }

        /// <summary>
        /// Each change walks the ADO tree through FilterHierarchy, updating visibility and
        /// expansion of every node loaded so far.
        /// </summary>
        public string RightSearchText
        {
            get => rightSearchText;
            set
            {
                rightSearchText = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(RightSearchText)));
                FilterHierarchy();
            }
        }

        /// <summary>
        /// Changing the selection re-filters the left cases; InitializeSolutions also sets it,
        /// which triggers the same filter.
        /// </summary>
        public string SelectedSolution
        {
            get => selectedSolution;
            set
            {
                selectedSolution = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedSolution)));
                FilterLeftCases();
            }
        }

        public TestCaseDto SelectedRight
        {
            get => selectedRight;
            set
            {
                selectedRight = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedRight)));
            }
        }

        public LocalCaseDto SelectedLeft
        {
            get => selectedLeft;
            set
            {
                selectedLeft = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedLeft))); 
            }
        }

        public bool IsLoading
        {
            get => isLoading;
            set
            {
                isLoading = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsLoading)));
            }
        }

        /// <summary>
        /// Entries the unmap command removes; the command clears it after each removal.
        /// </summary>
        public ObservableCollection<MappingEntry> SelectedMappings { get; set; } =
        [
        ];

        private bool isLoading = false;
        private LocalCaseDto? selectedLeft = null;
        private TestCaseDto? selectedRight = null;
        /// <summary>
        /// Name of the map file, also the default name in the save dialog and the suffix stripped
        /// from FilePath to get LocalTestsFolder.
        /// </summary>
        private const string MapFile = "ado_test_map.json";
        public ObservableCollection<MappingEntry> Mappings => map.Items;
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Shared indented options used when writing the mapping file.
        /// </summary>
        private readonly static JsonSerializerOptions _jsonOptions = new JsonSerializerOptions { WriteIndented = true };

        public ICommand MapCommand { get; }
        public ICommand SaveCommand { get; }
        public ICommand LoadAdoTests { get; }
        public ICommand UnmapCommand { get; }
        public ICommand BulkUnmapCommand { get; }
        public ICommand RefreshLocalTests { get; }

        /// <summary>
        /// Default map file location; SaveMappings writes here as well as to the chosen file, while
        /// LoadMappings does not change it when the user picks another file.
        /// </summary>
        string FilePath = string.Empty;
        string selectedSolution = "All Solutions";
        string leftSearchText = string.Empty;
        string rightSearchText = string.Empty;

        string LocalTestsFolder = string.Empty;
        string Organization = string.Empty;
        string PAT = string.Empty;
        string Project = string.Empty;
        const int PageSize = 200;
        /// <summary>
        /// Matches the starting value of selectedSolution, so the first filter pass shows every
        /// solution.
        /// </summary>
        const string allSolution = "All Solutions";

        /// <summary>
        /// Returns true when a file was read, even if it held JSON null and nothing changed, and
        /// false when the user declines, cancels or reading fails. Existing mappings are replaced
        /// only after a successful parse, so any failure leaves them as they were.
        /// </summary>
        public bool LoadMappings(string filePath)
        {
            // Only a missing file leads to the prompt and the file picker; the picked path is used
            // for this read only.
            if (!File.Exists(filePath))
            {
                var firstResult = MessageBox.Show(
                        ADOIntegrationResources.LoadMappingQuestion,
                        ADOIntegrationResources.LoadWarning,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question
                        );
                if (firstResult == MessageBoxResult.Yes)
                {
                    OpenFileDialog fileDialog = new OpenFileDialog
                    {
                        Filter = "JSON Files (*.json)|*.json|All Files (*.*)|*.*",
                        Title = ADOIntegrationResources.SelectMappingFile
                    };
                    if (fileDialog.ShowDialog() == true)
                    {
                        filePath = fileDialog.FileName;
                    }
                    else
                    {
                        return false; // User cancelled dialog
                    }
                }
                else
                {
                    return false; // User chose not to load mappings
                }
            }

            try
            {
                var jsonText = File.ReadAllText(filePath);
                var loaded = JsonSerializer.Deserialize<List<MappingEntry>>(jsonText);
                if (loaded != null)
                {
                    // Entries are copied into the existing collection instead of replacing it,
                    // because Mappings is read-only and the same collection stays bound.
                    Mappings.Clear();
                    foreach (var item in loaded)
                        Mappings.Add(item);
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    string.Format(ADOIntegrationResources.ErrorWithMessage, ex.Message),
                    ADOIntegrationResources.ErrorLoadingMappings,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning
                    );
                return false;
            }
        }

        /// <summary>
        /// Rebuilds FilteredLeftCases from AllLeftCases by applying the solution or folder choice
        /// and then the search text; both steps are deferred LINQ, evaluated once in the final
        /// loop.
        /// </summary>
        private void FilterLeftCases()
        {
            FilteredLeftCases.Clear();
            var filtered = AllLeftCases.AsEnumerable();

            // A null selection is treated as "All Solutions".
            var currentSelected = SelectedSolution ?? allSolution;

            if (currentSelected != allSolution)
            {
                if (currentSelected.StartsWith("📁 "))
                {
                    // The folder emoji is a surrogate pair of two UTF-16 chars, so Substring(2)
                    // leaves a leading space that Trim removes; "📁 Login" becomes "Login". That
                    // name is compared to SourceFolder case-sensitively, while solution names are
                    // compared ignoring case.
                    var folderName = currentSelected.Substring(2).Trim();
                    filtered = filtered.Where(tc => tc.SourceFolder.Equals(folderName));
                }
                else
                {
                    filtered = filtered.Where(tc => tc.SolutionName.Equals(currentSelected, StringComparison.OrdinalIgnoreCase));
                }
            }

            if (!string.IsNullOrWhiteSpace(LeftSearchText))
            {
                // Search is a lowercase substring match over title, source folder and solution
                // name; e.g. "log" matches every case in folder "Login".
                var search = LeftSearchText.ToLowerInvariant();
                filtered = filtered.Where(tc =>
                    tc.Title.ToLowerInvariant().Contains(search) ||
                    tc.SourceFolder.ToLowerInvariant().Contains(search) ||
                    tc.SolutionName.ToLowerInvariant().Contains(search));
            }

            foreach (var tc in filtered)
                FilteredLeftCases.Add(tc);
        }

        #region hierarchy
        /// <summary>
        /// Applies RightSearchText from every root down and raises a TestHierarchy change so the
        /// tree re-reads node state; only nodes already loaded by expansion are searched.
        /// </summary>
        private void FilterHierarchy()
        {
            foreach (var item in TestHierarchy)
            {
                FilterHierarchyItem(item, RightSearchText);
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TestHierarchy)));
        }
        /// <summary>
        /// Returns whether the node stays visible. An empty query shows and collapses the whole
        /// subtree. Otherwise every child is visited even after a match, so all flags are updated;
        /// a node is shown when it or any descendant matches, and expanded only when a descendant
        /// matches, which opens the parent chain of each hit.
        /// </summary>
        private bool FilterHierarchyItem(TestItem item, string? query)
        {
            if (string.IsNullOrWhiteSpace(query))
            {
                item.IsVisible = true;
                item.IsExpanded = false;
                foreach (var child in item.Children)
                {
                    FilterHierarchyItem(child, query);
                }
                return true;
            }
            // A node matches on its name, its type text or any of its tags, each within a fuzzy
            // tolerance of 2.
            bool matchesSelf = FuzzyMatch(item.Name, query, 2) ||
                               FuzzyMatch(item.Type, query, 2) ||
                               (item.Tags != null && item.Tags.Any(t => FuzzyMatch(t, query, 2)));

            bool matchesChildren = false;
            foreach (var child in item.Children)
            {
                if (FilterHierarchyItem(child, query))
                    matchesChildren = true;
            }

            item.IsVisible = matchesSelf || matchesChildren;
            item.IsExpanded = matchesChildren; // expand if child matches
            return item.IsVisible;
        }
        /// <summary>
        /// Case-insensitive. A plain substring hit counts first; otherwise the Levenshtein distance
        /// between the whole query and the whole source must be at most tolerance. dp[i,j] is the
        /// edit cost of turning the first i query chars into the first j source chars, and row and
        /// column zero hold pure insert and delete costs.
        /// </summary>
        private bool FuzzyMatch(string source, string query, int tolerance = 2)
        {
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(query))
                return false;

            source = source.ToLower();
            query = query.ToLower();

            if (source.Contains(query))
                return true; 
            int[,] dp = new int[query.Length + 1, source.Length + 1];
            for (int i = 0; i <= query.Length; i++) dp[i, 0] = i;
            for (int j = 0; j <= source.Length; j++) dp[0, j] = j;

            for (int i = 1; i <= query.Length; i++)
            {
                for (int j = 1; j <= source.Length; j++)
                {
                    int cost = (query[i - 1] == source[j - 1]) ? 0 : 1;
                    dp[i, j] = Math.Min(
                        Math.Min(dp[i - 1, j] + 1, dp[i, j - 1] + 1),
                        dp[i - 1, j - 1] + cost);
                }
            }

            // Because whole strings are compared, a query with a typo only matches names of nearly
            // the same length: "lgin" against "login" costs one insertion and matches, but against
            // "login page" it needs six edits and fails.
            return dp[query.Length, source.Length] <= tolerance;
        }
        #endregion
        /// <summary>
        /// Rebuilds the filter list: "All Solutions" unless a single configured folder was scanned,
        /// then the distinct non-empty solution names sorted, then the folder entries.
        /// </summary>
        private void InitializeSolutions(bool isOneSolution = false)
        {
            AvailableSolutions.Clear();
            if (!isOneSolution)
            {
                AvailableSolutions.Add(allSolution);
            }
            var distinctNames = AllLeftCases.Select(tc => tc.SolutionName).Distinct().Where(s => !string.IsNullOrEmpty(s)).OrderBy(s => s);
            var distinctFolders = AllLeftCases.Select(tc => tc.SourceFolder).Distinct().Where(f => !string.IsNullOrEmpty(f)).OrderBy(f => f);

            foreach (var name in distinctNames)
            {
                if (!AvailableSolutions.Contains(name))
                    AvailableSolutions.Add(name);
            }

            foreach (var folder in distinctFolders)
            {
                string folderDisplay = "📁 " + folder;
                // A folder gets no entry when any existing entry contains its text; e.g. folder
                // "Web" is skipped when solution "WebShop" is already listed.
                if (!AvailableSolutions.Any(s => s.Contains(folder)))
                    AvailableSolutions.Add(folderDisplay);
            }

            // Selects the first entry, which is "All Solutions" or, in single-folder mode, the
            // first solution name; the setter re-runs FilterLeftCases. With an empty list the old
            // selection is kept.
            SelectedSolution = AvailableSolutions.FirstOrDefault() ?? SelectedSolution;
        }
        /// <summary>
        /// Rebuilds AllLeftCases, then the filtered list and the solution list. The configured
        /// folder is scanned if it exists. Otherwise a warning is shown for a non-empty path, and
        /// the current directory, the application base directory and the folder two levels above it
        /// are tried in order, stopping at the first that yields cases.
        /// </summary>
        private void LoadLocalTestCases()
        {
            AllLeftCases.Clear();

            try
            {
                bool oneSolutionLoaded = false;
                // Load local test cases from the specified folder
                if (!LocalTestsFolder.IsNullOrEmpty() && Directory.Exists(LocalTestsFolder))
                {
                    LoadTestCasesFromDirectory(LocalTestsFolder);
                    // Only this branch hides the "All Solutions" entry.
                    oneSolutionLoaded = true;
                }
                else
                {
                    if (LocalTestsFolder != string.Empty)
                        MessageService.ShowWarning(string.Format(ADOIntegrationResources.FolderNotFound, LocalTestsFolder), ADOIntegrationResources.Warning);
                    List<string> directories = [Directory.GetCurrentDirectory(),
                                          AppDomain.CurrentDomain.BaseDirectory,
                                          Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..")
                    ];
                    foreach (var localFolder in directories)
                    {
                        if (Directory.Exists(localFolder))
                        {
                            if (LoadTestCasesFromDirectory(localFolder) > 0)
                                break;
                        }
                    }
                }
                FilterLeftCases();
                InitializeSolutions(oneSolutionLoaded);
            }
            catch (Exception ex)
            {
                // On an error the lists are still rebuilt from whatever was loaded before it, with
                // "All Solutions" offered.
                FilterLeftCases();
                InitializeSolutions(false);
                MessageBox.Show(
                    string.Format(ADOIntegrationResources.ErrorLoadingTests, ex.Message),
                    ADOIntegrationResources.LoadWarning,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning
                    );
            }
        }
        /// <summary>
        /// Adds the local cases found under rootFolder to AllLeftCases and returns how many were
        /// added. An error in one file is reported and the next file is tried; an error while
        /// listing the folder is reported and ends the scan with the count so far.
        /// </summary>
        private int LoadTestCasesFromDirectory(string rootFolder)
        {
            int count = 0;
            try
            {
                var allFiles = Directory.GetFiles(rootFolder, "*.rxtst", SearchOption.AllDirectories);
                var allFoldersWithSlnFile = Directory.GetFiles(rootFolder, "*.rxsln", SearchOption.AllDirectories);

                foreach (var file in allFiles)
                {
                    try
                    {
                        string solutionName = string.Empty;
                        // Picks the solution whose folder is the longest prefix of the test file
                        // path, the nearest enclosing one; e.g. with R\A\A.rxsln and
                        // R\A\B\B.rxsln, the file R\A\B\t\x.rxtst gets "B". With no enclosing
                        // solution, the name of the test file's parent folder is used.
                        var bestMatch = allFoldersWithSlnFile
                                        .Where(s => file.StartsWith(Path.GetDirectoryName(s) ?? string.Empty))
                                        .OrderByDescending(s => (Path.GetDirectoryName(s) ?? string.Empty).Length)
                                        .FirstOrDefault();
                        if (bestMatch != null)
                        {
                            solutionName = Path.GetFileNameWithoutExtension(bestMatch);
                        }
                        else
                        {
                            var folder = Path.GetDirectoryName(file);
                            if (!string.IsNullOrEmpty(folder))
                            {
                                solutionName = Path.GetFileName(folder);
                            }
                        }
                        var relative = GetRelativePath(rootFolder, file);
                        // The folder is taken relative to the scan root and uses forward slashes;
                        // a file directly in the root gets an empty folder.
                        var sourceFolder = Path.GetDirectoryName(relative)?.Replace('\\', '/') ?? string.Empty;
                        if (sourceFolder.StartsWith("./") || sourceFolder.StartsWith(".\\"))
                        {
                            sourceFolder = sourceFolder.Substring(2);
                        }
                        try
                        {
                            var doc = System.Xml.Linq.XDocument.Load(file);
                            // Suite names, compared ignoring case, are used below to drop testcase
                            // elements whose name equals a suite name.
                            var allTestSuiteNames = doc.Descendants("testsuite")
                                                       .Select(ts => ts.Attribute("name")?.Value ?? string.Empty)
                                                       .Where(name => !string.IsNullOrEmpty(name))
                                                       .ToHashSet(StringComparer.OrdinalIgnoreCase);
                            
                            // Only innermost testcase elements count; a case without an id
                            // attribute gets a fresh GUID, which differs on every scan.
                            var testCasesList = doc.Descendants("testcase")
                                                 .Where(tc => !tc.Descendants("testcase").Any())
                                                 .ToList()
                                                 .Where(tc => 
                                                 {
                                                     var name = tc.Attribute("name")?.Value ?? string.Empty;
                                                     return !string.IsNullOrEmpty(name) && !allTestSuiteNames.Contains(name);
                                                 })
                                                 .Select(tc => new LocalCaseDto(
                                                     tc.Attribute("id")?.Value ?? Guid.NewGuid().ToString(),
                                                     tc.Attribute("name")?.Value ?? string.Empty,
                                                     sourceFolder,
                                                     solutionName,
                                                     relative
                                                 ))
                                                 .ToList();

                            if (testCasesList.Any())
                            {
                                foreach (var testCase in testCasesList)
                                {
                                    // Duplicates are decided by title alone across all files and
                                    // folders scanned, so a later case with a title already listed
                                    // is skipped and not counted.
                                    if (AllLeftCases.All(s => s.Title != testCase.Title))
                                    {
                                        AllLeftCases.Add(testCase);
                                        count++;
                                    }
                                }
                            }
                            else
                            {
                                // A test file with no qualifying cases is listed once under its
                                // own file name, deduplicated by folder, solution and name.
                                var fileName = Path.GetFileNameWithoutExtension(file);
                                var id = Guid.NewGuid().ToString();
                                if (!AllLeftCases.Any(s => s.SourceFolder == sourceFolder && s.SolutionName == solutionName && s.Title == fileName))
                                {
                                    AllLeftCases.Add(new LocalCaseDto(id, fileName, sourceFolder, solutionName, relative));
                                    count++;
                                }
                            }
                        }
                        catch
                        {
                            // A file that cannot be parsed as XML is still listed by its file
                            // name, without the duplicate check.
                            var fileName = Path.GetFileNameWithoutExtension(file);
                            var id = Guid.NewGuid().ToString();
                            AllLeftCases.Add(new LocalCaseDto(id, fileName, sourceFolder, solutionName, relative));
                            count++;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageService.ShowWarning(string.Format(ADOIntegrationResources.ErrorWithMessage, ex.Message), string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {

                MessageService.ShowWarning(string.Format(ADOIntegrationResources.ErrorWithMessage, ex.Message), string.Empty);
            }
            return count;
        }
        /// <summary>
        /// Computes toPath relative to fromPath with Uri.MakeRelativeUri. Empty input returns
        /// toPath unchanged and a different scheme returns it whole; any exception, such as a path
        /// Uri rejects, falls back to the bare file name.
        /// </summary>
        string GetRelativePath(string fromPath, string toPath)
        {
            try
            {
                if (string.IsNullOrEmpty(fromPath) || string.IsNullOrEmpty(toPath))
                    return toPath;

                // The trailing separator makes the base count as a folder; without it the last
                // folder would be treated as a file and appear in the result. Example: C:\r and
                // C:\r\A\x.rxtst give A\x.rxtst rather than r\A\x.rxtst.
                var baseUri = new Uri(fromPath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? fromPath : fromPath + Path.DirectorySeparatorChar);
                var targetUri = new Uri(toPath);

                if (baseUri.Scheme != targetUri.Scheme)
                    return toPath;

                var relativeUri = baseUri.MakeRelativeUri(targetUri);
                // Unescaping turns sequences such as %20 back into spaces before the separators
                // are switched back.
                var relativePath = Uri.UnescapeDataString(relativeUri.ToString());

                if (targetUri.Scheme.Equals("file", StringComparison.InvariantCultureIgnoreCase))
                {
                    relativePath = relativePath.Replace('/', Path.DirectorySeparatorChar);
                }

                return relativePath;
            }
            catch
            {
                return Path.GetFileName(toPath);
            }
        }
        /// <summary>
        /// Asks for a target file, then writes the mappings as indented JSON to both the default
        /// FilePath and the chosen file. Returns false on cancel or when the write to the chosen
        /// file fails, in which case ChangeDetector stays set.
        /// </summary>
        private bool SaveMappings()
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog
            {
                DefaultExt = "json",
                FileName = MapFile
            };

            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return false;
            }

            string filePath = saveFileDialog.FileName;
            try
            {
                string jsonText = JsonSerializer.Serialize(Mappings, _jsonOptions);
                // If either write throws, the chosen file is written again on its own, so a
                // failure at the default location does not stop the save; an error on that retry
                // reaches the outer catch.
                try
                {
                    File.WriteAllText(FilePath, jsonText);
                    File.WriteAllText(filePath, jsonText); 
                }
                catch
                {
                    File.WriteAllText(filePath, jsonText); //second attempt
                }
                ChangeDetector = false;
                MessageBox.Show(ADOIntegrationResources.MappingsSaved,
                        ADOIntegrationResources.Success,
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(ADOIntegrationResources.ErrorSavingMappings, ex.Message),
                        ADOIntegrationResources.Error,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                return false;
            }
        }

        #region ado
        /// <summary>
        /// Replaces the tree with the organization's test plans. With no API it returns before
        /// clearing and keeps the old tree; on an API error the tree is already cleared and stays
        /// empty. Messages containing "unauthorized", in any case, get the dedicated credentials
        /// message.
        /// </summary>
        public async Task LoadPlansFromAdoAsync()
        {
            if (AdoApi == null)
                return;
            TestHierarchy.Clear();
            List<TestItem> plans = [];
            try
            {
                // The result is cast with as; if it is not a List<TestItem>, the cast gives null
                // and no plans are added.
                plans = await AdoApi.GetAllTestPlans(Organization, Project, PAT) as List<TestItem>;
            }
            catch (Exception ex)
            {
                if (ex.Message.ToLower().Contains("unauthorized"))
                {
                    MessageBox.Show(string.Format(Resources.ADOIntegrationResources.UnauthorizedAPI, []), Resources.ADOIntegrationResources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    MessageBox.Show(string.Format(Resources.ADOIntegrationResources.Error, ex.Message), Resources.ADOIntegrationResources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                return;
            }

            if (plans != null)
            {
                foreach (var plan in plans)
                {
                    plan.Type = "Plan";
                    // Each plan loads its suites lazily when its OnExpanded event fires.
                    plan.OnExpanded += async () =>
                    {
                        await OnNodeExpandedAsync(plan);
                    };
                    TestHierarchy.Add(plan);
                }
            }
        }
        /// <summary>
        /// These remember the open plan and the open suite, so that opening another one collapses
        /// the previous and at most one of each stays expanded.
        /// </summary>
        private TestItem? lastExpandedPlan;
        private TestItem? lastExpandedSuite;

        public async Task<List<TestItem>> LoadSuitesFromAdo(string planId, string planName)
        {
            // IsLoading is cleared on every path. A failed call is reported and yields the
            // suites gathered so far.
            IsLoading = true;
            List<TestItem> suites = new List<TestItem>();
            try
            {
                if (AdoApi == null)
                    return suites;
                // Each suite is given its plan name and id below; LoadCasesFromAdo needs
                // TestPlanId to request that suite's cases.
                var loadedSuites = await AdoApi.GetAllTestSuites(Organization, Project, PAT, planId) as List<TestItem>;
                if (loadedSuites != null)
                {
                    foreach (var suite in loadedSuites)
                    {
                        suite.Type = "Suite";
                        suite.TestPlan = planName;
                        suite.TestPlanId = planId;
                        suite.OnExpanded += async () =>
                        {
                            await OnNodeExpandedAsync(suite);
                        };
                        suites.Add(suite);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(Resources.ADOIntegrationResources.Error, ex.Message), Resources.ADOIntegrationResources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                IsLoading = false;
            }
            return suites;
        }

        public async Task<List<TestItem>> LoadCasesFromAdo(TestItem suiteNode)
        {
            // Returns the suite's test cases as new nodes, and an empty list for any node that is
            // not a suite. The suite's existing children are cleared before the request, so a
            // failure leaves it empty; errors are shown and IsLoading is reset in finally.
            IsLoading = true;
            List<TestItem> cases = new List<TestItem>();
            try
            {
                if (suiteNode.Type != "Suite") return cases;
                suiteNode.Children.Clear();
                if (AdoApi == null)
                    return cases;
                var loadTestCases = await AdoApi.GetAllTestCases(Organization, Project, PAT, suiteNode.TestPlanId, suiteNode.Id) as List<TestItem>;
                if (loadTestCases != null)
                {
                    foreach (var tc in loadTestCases)
                    {
                        // The new nodes have type "Test Case", carry the plan name, suite name and
                        // tags, and get no OnExpanded handler, so expanding them loads nothing.
                        var testItem = new TestItem
                        {
                            Id = tc.Id,
                            Name = tc.Name,
                            Type = "Test Case",
                            TestPlan = suiteNode.TestPlan,
                            TestSuite = suiteNode.Name,
                            Tags = tc.Tags
                        };
                        cases.Add(testItem);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(Resources.ADOIntegrationResources.Error, ex.Message), Resources.ADOIntegrationResources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                IsLoading = false;
            }
            return cases;
        }

        /// <summary>
        /// Called from the OnExpanded event of each plan and suite; nodes of any other type are
        /// ignored.
        /// </summary>
        public async Task OnNodeExpandedAsync(TestItem node)
        {
            if (node.Type == "Plan")
            {
                if (lastExpandedPlan != null && lastExpandedPlan != node)
                {
                    lastExpandedPlan.IsExpanded = false;
                }
                lastExpandedPlan = node;

                // Children are fetched only while the node has none, so each node loads once; an
                // empty or failed result leaves it empty and the next expansion asks again.
                if (node.Children.Count == 0)
                {
                    var suites = await LoadSuitesFromAdo(node.Id, node.Name);
                    foreach (var child in suites)
                        node.Children.Add(child);
                }
            }
            else if (node.Type == "Suite")
            {
                if (lastExpandedSuite != null && lastExpandedSuite != node)
                {
                    lastExpandedSuite.IsExpanded = false;
                }
                lastExpandedSuite = node;

                if (node.Children.Count == 0)
                {
                    var cases = await LoadCasesFromAdo(node);
                    foreach (var child in cases)
                        node.Children.Add(child);
                }
            }
        }
        #endregion
    }
