using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using static Ranorex.Dex.Common.Types.Optimizations;

namespace Ranorex.Dex.Common.Types;

/// <summary>
/// Specifies a set of applied optimization techniques.
/// Note that this is primarily intended for statistical analysis,
/// not for runtime control.
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
[Flags]
public enum Optimizations {
	None = 0,
	ReuseDirectoryForExecution = 1 << 0,
	DetectChangesOnUpload =      1 << 1,
}
