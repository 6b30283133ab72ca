using System.Collections.Generic;
using Ranorex.Core.Data;
using Ranorex.Core.Reporting;

namespace Ranorex.Core.Testing
{
  public interface ITestContainer : IIterable
  {
    string Name { get; }

    /// <summary>
    /// The data context that will be used when the container is run.
    /// </summary>
    DataContext DataContext { get; }

    /// <summary>
    /// The status of the test container
    /// </summary>
    ActivityStatus Status { get; }

    /// <summary>
    /// The id of the container
    /// </summary>
    CaseInsensitiveString Id { get; }

    /// <summary>
    /// Get name,value pairs from input parameters of testmodule
    /// </summary>
    IDictionary<string, string> Parameters { get; } 

    /// <summary>
    /// Whether this testcontainer has a warning
    /// </summary>
    bool HasWarnings { get; }

    /// <summary>
    /// The data range that this testcontainer should run with.
    /// </summary>
    DataRange DataRange { get; }

    int GetRangedDataRowCount ( );

    /// <summary>
    /// Get/Set the checked state of the current test container.
    /// </summary>
    bool Checked { get; set; }

    /// <summary>
    /// Get if the current container is a test case or in general
    /// a ICheckableEntryHost.
    /// </summary>
    bool IsTestCase { get; }

    /// <summary>
    /// Gets a value indicating whether this instance is a smart folder.
    /// </summary>
    /// <value><c>true</c> if this instance is a smart folder; otherwise, <c>false</c>.</value>
    bool IsSmartFolder { get; }

    /// <summary>
    /// The parent container - null if no parent
    /// </summary>
    ITestContainer ParentContainer { get; }
  }

  internal interface ITestContainerInternal : ITestContainer
  {
    /// <summary>
    /// Get full name
    /// </summary>
    string DisplayName { get; }

    /// <summary>
    /// Returns all ancestors (including the current one) in order from outside to inside.
    /// Note: Optimized from XpathStart : Descendant to Child [internal code].
    /// </summary>
    IEnumerable<ITestContainerInternal> Ancestors { get; }
    
    bool IsRootTestCase();
  }
}
