using System.Linq;

namespace Ranorex.Core.Validation
{
    /// <summary>
    /// The combined validation result
    /// </summary>
    internal interface ICombinedValidationResult : IValidationResult
    {
        /// <summary>
        /// Appends the messages from the specified result to the combined ones
        /// </summary>
        /// <param name="validationResult">The result.</param>
        void Append(IValidationResult validationResult);
    }
}
