namespace Ranorex.Libs.Xml
{
	/// <summary>
	/// Kind of an <see cref="XmlNode"/>.
	/// </summary>
	public enum XmlNodeType
	{
		Element,
		Text,
		CData,
		RawText
	}
}
