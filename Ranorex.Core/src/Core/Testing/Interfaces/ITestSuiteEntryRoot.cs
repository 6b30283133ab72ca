namespace Ranorex.Core.Testing.Interfaces
{
  internal interface ITestSuiteEntryRoot
  {
    /// <summary>Indicates whether one or more linked modules are not saved (dirty).</summary>
    bool HasDirtyModules { get; set; }

    /// <summary>Get or set whether the test suite is readonly or not.</summary>
    bool IsReadOnly { get; set; }

    /// <summary>
    /// Check if the current test suite have changed since load.
    /// <note>Don't use the blindly because the implementation internally lazy-initializes.</note>
    /// </summary>
    bool IsDirty { get; }

    /// <summary>The full name (path) of the test suite file.</summary>
    /// <exception cref="System.IO.FileNotFoundException">
    /// The current directory is invalid.
    /// </exception>
    string FileName { get; set; }

    /// <summary>
    /// The container of all test suite entries (children of test suite).
    /// </summary>
    TestSuiteEntryContainer TestSuiteEntry { get; }

    /// <summary>Get or set the description for the test suite.</summary>
    string Name { get; set; }

    /// <summary>
    /// The name of the current owner.
    /// The test suite entry root is typically owned by the creator,
    /// otherwise it would be owned by the title name attribute e.g. Studio, Designer, Rxruntime, etc.
    /// </summary>
    string DefaultOwnerName { get; }
  }
}
