namespace Ranorex.Controls.Infrastructure
{
    /// <summary>
    /// Checks a value that the user entered.
    /// </summary>
    internal interface IValidator<in T>
    {
        bool Validate(T value, out string message);
    }
}
