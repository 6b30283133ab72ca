namespace Ranorex.Controls.Infrastructure
{
    /// <summary>
    /// An event of an <see cref="IView"/>, raised with the view as sender.
    /// </summary>
    internal delegate void ViewEvent(IView sender);

    /// <summary>
    /// An event of an <see cref="IView"/> with one argument.
    /// </summary>
    internal delegate void ViewEvent<in T>(IView sender, T arg);

    /// <summary>
    /// An event of an <see cref="IView"/> with two arguments.
    /// </summary>
    internal delegate void ViewEvent<in T1, in T2>(IView sender, T1 arg1, T2 arg2);
}
