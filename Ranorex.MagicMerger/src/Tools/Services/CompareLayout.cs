/*
 * Layout options, written to and read from JSON by name rather than number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Ranorex.Tools.Services
{
	[JsonConverter(typeof(StringEnumConverter))]
	enum CompareLayout
	{
		Rows = 0,
		Columns,
		Perpendicular,
	}
}
