using System;
using Ranorex.Common.Types;

namespace Ranorex.Core.Testing.Interfaces
{
  internal interface ITestSuiteEntryRootInternal : ITestSuiteEntryRoot
  {
    FlatEntryListByIdManager EntryManager { get; }

    /// <summary>Gets or sets the hash value of the test suite (modifications are detecting by using this).</summary>
    Int32 CapturedChangeStateHash { get; set; }

    /// <summary>
    /// Check, whether the name is allowed to use within the test suite.
    /// </summary>
    /// <typeparam name="TItemToBeName">The specialized container type of the item to be named.</typeparam>
    /// <param name="name">The name to be checked.</param>
    /// <param name="existing">
    /// The container of the item to be named:<br/>
    /// Use none for new created items to be named.<br/>
    /// Use one for existing items to be named (renaming).
    /// </param>
    /// <returns><code>true</code> if name is already in use, <code>false</code> otherwise.</returns>
    Boolean IsNameUsed<TItemToBeName> ( String name, Opt<TItemToBeName> existing ) where TItemToBeName : TestSuiteEntry;

    /// <summary>
    /// New unique name given a specified name (behavior in Studio).
    /// </summary>
    /// <typeparam name="TItemToBeName">The specialized container type of the item to be named.</typeparam>
    /// <param name="name">The name to be tested for in use already.</param>
    /// <param name="existing">
    /// The container of the item to be named:<br/>
    /// Use none for new created items to be named.<br/>
    /// Use one for existing items to be named (renaming).
    /// </param>
    /// <returns>
    /// If <code>name</code> is in use, the first <code>name (i)</code> is returned that is not in use, 
    /// where <code>i</code> is a positive integer number (>=1).<br/>
    /// Otherwise <code>name</code> is returned.
    /// </returns>
    String GetNewUniqueName<TItemToBeName> ( String name, Opt<TItemToBeName> existing ) where TItemToBeName : TestSuiteEntry;

    /// <summary>
    /// Capture current state (hash) of the test suite, i.e. capture changes.
    /// </summary>
    void CaptureChangeState ( );

    /// <summary>
    /// Compute current state of the whole test suite content.<br/>
    /// Do not use it blindly, performance penalty - consider looking at <see cref="ITestSuiteEntryRoot.IsDirty"/>.
    /// </summary>
    /// <returns>The state hash value.</returns>
    Int32 ComputeChangeStateHash ( );

    /// <summary>
    /// Returns the test suite in a comparable xml string with preferences:<br/>
    /// * Each node starts with a new line<br/>
    /// * Indent nodes with two spaces<br/>
    /// * UTF-8 encoding is applied<br/>
    /// * Nodes are sorted alphabetically<br/>
    /// * Attributes are sorted alphabetically<br/>
    /// * Starts with <code></xml></code> element<br/>
    /// </summary>
    String ToMinimalXmlString ( );
  }
}
