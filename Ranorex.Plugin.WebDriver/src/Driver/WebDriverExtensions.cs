using OpenQA.Selenium;

namespace Ranorex.Plugin.Driver
{
    internal static class WebDriverExtensions
    {
        /// <summary>
        /// Maximizes the driver's current window.
        /// </summary>
        public static void Maximize(this IWebDriver driver)
        {
            driver.Manage().Window.Maximize();
        }
    }
}
