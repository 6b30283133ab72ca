using System;

namespace Ranorex.Core.FastXml
{
	/// <summary>
	/// Use Ranorex.Libs.Xml.XmlNode inside the Ranorex.Libs.Util library instead.
	/// </summary>
	[Obsolete("This class has been moved. Please use Ranorex.Libs.Xml.XmlNode inside the Ranorex.Libs.Util library instead. This class is here for backwards-compatibility and will be removed in the future.", true)]
	public class XmlNode {}
}
