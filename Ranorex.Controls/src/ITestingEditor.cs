using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Testing.Interfaces;

namespace Ranorex.Controls
{
    /// <summary>
    /// An editor of a test suite's entries, as the IDE finds it in a view.
    /// </summary>
    internal interface ITestingEditor
    {
        TestingTreeView TreeView { get; }

        ITestSuiteEntryRoot Owner { get; }

        bool IsDirty { get; }

        void RefreshModel();

        void UpdateTestingEditor(IDictionary<string, object> properties);

        void SelectNode(CaseInsensitiveString id);
    }
}
