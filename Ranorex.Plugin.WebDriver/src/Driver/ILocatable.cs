using OpenQA.Selenium;

namespace Ranorex.Plugin.Driver
{
    /// <summary>
    /// Locates a specific element of a document by its rxid.
    /// </summary>
    internal interface ILocatable
    {
        IWebElement FindElementByRxId(string rxId);
    }
}
