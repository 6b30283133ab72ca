using System.Xml;

namespace Ranorex.Libs.Xml
{
	internal static class Unicode
	{
		/// <summary>
		/// Whether the character may appear in an XML document.
		/// </summary>
		internal static bool IsValidCharacter(char ch)
		{
			return XmlConvert.IsXmlChar(ch);
		}
	}
}
