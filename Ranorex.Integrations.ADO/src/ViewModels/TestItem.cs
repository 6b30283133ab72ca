using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Ranorex.Integrations.ADO.ViewModels
{
    /// <summary>
    /// A node of the Azure DevOps tree of the test case mapper: a test plan, a test suite or a test case.
    /// Plans and suites load their children when they are first expanded (<see cref="OnExpanded"/>).
    /// </summary>
    public class TestItem : INotifyPropertyChanged
    {
        private bool isExpanded;
        private bool isVisible = true;

        public string Id { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// "Plan", "Suite" or "Test Case".
        /// </summary>
        public string Type { get; set; } = string.Empty;

        public string TestPlan { get; set; } = string.Empty;

        public string TestPlanId { get; set; } = string.Empty;

        public string TestSuite { get; set; } = string.Empty;

        public List<string> Tags { get; set; } = [];

        public ObservableCollection<TestItem> Children { get; } = [];

        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                if (isExpanded == value)
                    return;
                isExpanded = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsExpanded)));
                if (value)
                    OnExpanded?.Invoke();
            }
        }

        public bool IsVisible
        {
            get => isVisible;
            set
            {
                isVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsVisible)));
            }
        }

        public event Func<Task>? OnExpanded;

        public event PropertyChangedEventHandler? PropertyChanged;
    }
}
