/*
 * Defines the single "webdriver" flavor, with a localized description. It is created once in a
 * static field and reached through Instance.
 */
using Ranorex.Core;

namespace Ranorex.Plugin
{
    internal sealed class WebDriverFlavor : Flavor
    {
        internal const string WebDriverFlavorName = "webdriver";

        private static readonly WebDriverFlavor instance = new WebDriverFlavor();

        public static WebDriverFlavor Instance { get { return instance; } }


        private WebDriverFlavor() : base( WebDriverFlavorName, Localization.FlavorDescription )
        {
        }

        /// <summary>
        /// Elements of this flavor use their "id" attribute as the unique identifier.
        /// </summary>
        public override string UidAttributeName
        {
            get
            {
                return "id";
            }
        }
    }
}
