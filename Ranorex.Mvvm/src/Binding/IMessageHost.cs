namespace Ranorex.Mvvm.Binding
{
    /// <summary>
    /// Shows a <see cref="Message"/> and closes it on dismissal.
    /// </summary>
    internal interface IMessageHost
    {
        void Dismiss();
    }
}
