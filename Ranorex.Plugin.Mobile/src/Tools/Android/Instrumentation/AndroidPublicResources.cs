/*
 * Loads a static table of Android public resources once and translates between resource names and
 * numeric ids in both directions. InitAndroidResourcesXml must run before either lookup, since
 * both query the static document directly.
 */
using System;
using System.IO;
using System.Xml;

namespace Ranorex.Plugin.Mobile.Tools.Android.Instrumentation
{
    static class AndroidPublicResources
    {
        static XmlDocument androidResourcesXml;

        /// <summary>
        /// Loads the Android public resources xml once.
        /// </summary>
        internal static void InitAndroidResourcesXml()
        {
            // A document already loaded is kept, so later calls do nothing.
            if (androidResourcesXml != null)
            {
                return;
            }

            try
            {
                var clinesStream = AndroidPublicResourcesFiles.AndroidPublic;
                androidResourcesXml = new XmlDocument();
                androidResourcesXml.Load(clinesStream);
            }
            catch (FileNotFoundException e)
            {
                Console.WriteLine(e.Message);
            }
        }

        internal static uint GetResourceId(String value)
        {
            String path = "/resources/public[@name='" + value + "']";

            XmlNode node = androidResourcesXml.SelectSingleNode(path);
            if (node != null && node.Attributes != null)
            {
                uint retVal;
                // Drops the two-character prefix of the id attribute and parses the rest as hex,
                // so "0x0101000e" gives 0x0101000E. uint.MaxValue means not found or unparsable.
                if (uint.TryParse(node.Attributes["id"].Value.Remove(0, 2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out retVal))
                {
                    return retVal;
                }
            }
            return uint.MaxValue;
        }

        internal static String GetResourceString(uint id)
        {
            // The id becomes "0x" plus eight lowercase hex digits, so only ids stored in exactly
            // that form match; an empty string means not found.
            String path = "/resources/public[@id='0x" + id.ToString("x8") + "']";

            XmlNode node = androidResourcesXml.SelectSingleNode(path);
            if (node != null && node.Attributes != null)
            {
                return node.Attributes["name"].Value;
            }
            return "";
        }
    }
}
