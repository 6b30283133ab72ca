namespace Ranorex.Controls.Infrastructure
{
    /// <summary>
    /// Accepts a string that holds more than white space.
    /// </summary>
    internal sealed class NonEmptyStringValidator : IValidator<string>
    {
        public bool Validate(string value, out string message)
        {
            message = string.IsNullOrWhiteSpace(value) ? "The value must not be empty." : null;
            return message == null;
        }
    }
}
