using System.Collections.Generic;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// An interface to provide access to parameter and data stuff stored
    /// in the <see cref="Row"/> object.
    /// </summary>
    public interface IDataProvider
    {
        /// <summary>
        /// Gets the variable names this provider holds.
        /// </summary>
        ICollection<CaseInsensitiveString> VariableNames { get; }

        /// <summary>
        /// Gets the value of a particular variable.
        /// </summary>
        string GetValue(CaseInsensitiveString variableName);

        /// <summary>
        /// Sets the value of a particular variable.
        /// </summary>
        void SetValue(CaseInsensitiveString variableName, string value);
    }
}
