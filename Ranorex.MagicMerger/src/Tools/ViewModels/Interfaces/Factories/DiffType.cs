/*
 * Diff display kinds, written to JSON by name; Text is the zero default.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Ranorex.Tools.ViewModels.Interfaces.Factories
{
	[JsonConverter(typeof(StringEnumConverter))]
		enum DiffType
	{
		Text = 0,
		Structural,
		Tree,
	}
}
