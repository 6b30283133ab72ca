using System.Collections.Generic;
using Ranorex.Core;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// Interface that unites a group of variable bindings (like the ones defined in
    /// scripts (<see cref="TestCase"/>), test-suites (<see cref="Testsuite"/>) or
    /// recordings (<see cref="Recording"/>).
    /// </summary>
    public interface IVariableBindingContainer
    {
        /// <summary>
        /// Gets the unique name of the variable binding container.
        /// </summary>
        string Name { get; }
        
        /// <summary>
        /// Gets a value indicating whether this binding container is read-only. 
        /// </summary>
        bool IsReadOnly { get; }
        
        /// <summary>
        /// Gets all the variable names the container contains.
        /// </summary>
        ICollection<CaseInsensitiveString> VariableNames { get; }

        /// <summary>
        /// Gets the variable names that are (currently) forbidden as a result of binding overrides.
        /// </summary>
        ICollection<CaseInsensitiveString> ForbiddenVariableNames { get; }
        
        /// <summary>
        /// Renames a variable.
        /// </summary>
        /// <param name="oldName">binding name</param>
        /// <param name="newName">new binding name</param>
        void RenameVariable(CaseInsensitiveString oldName, CaseInsensitiveString newName);

        /// <summary>
        /// Dictionary containing all variable bindings mapped to their associated variables in another field.
        /// </summary>
        /// <param name="associatedContainer">The container to search associations for.</param>
        IDictionary<CaseInsensitiveString,CaseInsensitiveString> GetAssociatedVariables(IVariableBindingContainer associatedContainer);

        IDictionary<CaseInsensitiveString, CaseInsensitiveString> GetAssociatedVariablesWithoutOverrides(IVariableBindingContainer associatedContainer);
    }
}
