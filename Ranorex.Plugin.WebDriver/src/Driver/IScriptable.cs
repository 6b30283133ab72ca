namespace Ranorex.Plugin.Driver
{
    /// <summary>
    /// Executes scripts within a document.
    /// </summary>
    internal interface IScriptable
    {
        object ExecuteJavascript(string script);
    }
}
