/*
 * Merges the messages of other validation results into one result through the base Append.
 */
namespace Ranorex.Core.Validation
{
    /// <summary>
    /// A validation result that collects the messages of further results.
    /// </summary>
    public class CombinedValidationResult : ValidationResult, ICombinedValidationResult
    {
        public CombinedValidationResult()
        {
        }

        public CombinedValidationResult(IValidationResult initial)
        {
            Append(initial);
        }

        public void Append(IValidationResult validationResult)
        {
            if (validationResult == null)
                return;
            // A null result is ignored, and the base Append skips messages that are already
            // present, so appending the same result twice adds nothing.
            foreach (var message in validationResult.All)
                Append(message);
        }
    }
}
