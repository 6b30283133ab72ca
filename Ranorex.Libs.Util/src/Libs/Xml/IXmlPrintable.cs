namespace Ranorex.Libs.Xml
{
	/// <summary>
	/// Content that writes itself through an <see cref="XmlPrinter"/>.
	/// </summary>
	public interface IXmlPrintable
	{
		void PrintXml(XmlPrinter printer);
	}
}
