using System;
using Ranorex.Core.Testing.Interfaces;

namespace Ranorex.Controls
{
    /// <summary>
    /// Event arguments carrying the owner of a testing tree view.
    /// </summary>
    internal class TestingOwnerEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TestingOwnerEventArgs"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        public TestingOwnerEventArgs(ITestSuiteEntryRoot owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// Gets the owner.
        /// </summary>
        public ITestSuiteEntryRoot Owner { get; private set; }
    }
}
