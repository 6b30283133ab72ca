using System;
using Ranorex.Common.Types;

namespace Ranorex.Core.Variables
{
    /// <summary>
    /// Interface to provide custom variables through a context.
    /// Variables are added to the context via #AddWithValue or #AddWithGetter. When the scope
    /// of the variable ends, the context should be disposed. This removes
    /// all variables added to this context.
    /// </summary>
    internal interface IVariableContext : IDisposable
    {
        /// <summary>
        /// The name of the context
        /// </summary>
        Name Name { get; }

        /// <summary>
        /// Adds a new variable with a fixed value
        /// </summary>
        /// <paramname="name">Name of the variable.</param>
        /// <paramname="value">Value of the variable.</param>
        /// <param name="descriptionFormat">string.Format format for the variable description.
        /// Default is "{0}". The value is provided as format argument</param>
        /// <returns>The variable with a fixed value.</returns>
        Variable AddWithValue(CIName name, object value, string descriptionFormat = "{0}");

        /// <summary>
        /// Adds a new variable whose value is provided by a getter
        /// </summary>
        /// <paramname="name">Name of the variable.</param>
        /// <paramname="getValue">Getter for the variable's value. It is called every time the value
        /// of the variable is requested, e.g. by evaluating an iterator expression. This means the
        /// value can possibly change dramatically.</param>
        /// <param name="descriptionFormat">string.Format format for the variable description.
        /// Default is "{0}". The value is provided as format argument</param>       
        /// <returns>The variable with the given getter to get the current value of the variable.</returns>
        Variable AddWithGetter(CIName name, Func<object> getValue, string descriptionFormat = "{0}");
    }
}
