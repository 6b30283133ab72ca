namespace Ranorex.Mvvm.Binding
{
    /// <summary>
    /// Kind of a <see cref="Message"/>.
    /// </summary>
    public enum MessageTypes
    {
        Info = 0,
        Warning = 1,
        Error = 2
    }
}
