namespace Ranorex.Integrations.TestRail.Core.Synchronization
{
    /// <summary>
    /// Outcome of a prerequisite check: <see cref="Ok"/> (compared by reference) or an error with a message and details.
    /// </summary>
    internal sealed class ValidationResult
    {
        public static readonly ValidationResult Ok = new ValidationResult(null, null);

        private ValidationResult(string message, string detail)
        {
            Message = message;
            Detail = detail;
        }

        public string Message { get; }

        public string Detail { get; }

        public static ValidationResult Error(string message, string detail)
        {
            return new ValidationResult(message, detail);
        }

        public override string ToString()
        {
            return this == Ok ? "Ok" : Message + ": " + Detail;
        }
    }
}
