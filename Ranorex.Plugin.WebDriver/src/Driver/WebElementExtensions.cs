using System.Drawing;
using OpenQA.Selenium;
using OpenQA.Selenium.Interactions;

namespace Ranorex.Plugin.Driver
{
    internal static class WebElementExtensions
    {
        /// <summary>
        /// Clicks the element at the location (fixed or proportional to the element's size) through the driver's actions.
        /// </summary>
        public static void Click(this IWebElement element, Location location)
        {
            var size = element.Size;
            var point = location.IsFixed
                ? location.FixedLocation
                : new Point((int)(location.ProportionalLocation.X * size.Width), (int)(location.ProportionalLocation.Y * size.Height));
            // offsets of MoveToElement count from the element's center
            var driver = ((IWrapsDriver)element).WrappedDriver;
            new Actions(driver).MoveToElement(element, point.X - size.Width / 2, point.Y - size.Height / 2).Click().Perform();
        }
    }
}
