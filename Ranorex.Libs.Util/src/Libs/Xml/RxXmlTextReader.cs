using System.IO;
using System.Xml;

namespace Ranorex.Libs.Xml
{
	/// <summary>
	/// Forward-only reader for previewing values of XML files.
	/// </summary>
	internal sealed class RxXmlTextReader : XmlTextReader
	{
		internal RxXmlTextReader(TextReader reader)
			: base(reader)
		{
		}

		internal static RxXmlTextReader FromFile(string fileName)
		{
			return new RxXmlTextReader(new StreamReader(fileName, true));
		}
	}
}
