using System.Collections.Generic;
using Ranorex.Common.Types;

namespace Ranorex.Core.Variables
{
    /// <summary>
    /// Service to create custom variables at runtime and access to them via the variable system
    /// of Ranorex.
    /// </summary>
    internal interface IVariableService
    {
        /// <summary>
        /// Gets all available variables, including custom ones
        /// </summary>
        /// <returns>All variables.</returns>
        IVariableSnapshot GetSnapshot();

        /// <summary>
        /// Gets all built-in and explicitly declared (in studio settings) variables.
        /// </summary>
        IEnumerable<Variable> GetVariables();

        /// <summary>
        /// Creates a custom variable context.
        /// </summary>
        /// <param name="name">Name of the context.</param>
        /// <returns>The variable context.</returns>
        IVariableContext CreateContext(Name name);
    }
}
