using Ranorex.Libs.Xml;

namespace Ranorex.Libs.Domain
{
    internal static class XmlNodeExtensions
    {
        /// <summary>Stamps the node with the version of the product that writes it.</summary>
        public static void AddRxVersionAttribute(this XmlNode node)
        {
            node[XmlAttributeNames.RxVersionAttributeName] = RanorexEnvironment.FormatVersionName(string.Empty, 4);
        }
    }
}
