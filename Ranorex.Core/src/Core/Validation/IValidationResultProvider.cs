namespace Ranorex.Core.Validation
{
    /// <summary>
    /// Provides the validation result
    /// </summary>
    internal interface IValidationResultProvider
    {
        /// <summary>
        /// Validates and returns the result
        /// </summary>
        /// <returns>The validation result.</returns>
        IValidationResult Validate();
    }
}
