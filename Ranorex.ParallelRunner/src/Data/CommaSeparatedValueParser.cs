/*
 * Splits a Name on commas and trims each piece into a new Name; e.g. "win10, linux" yields "win10"
 * and "linux".
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Tools.Data;

internal static class CommaSeparatedValueParser
{
    private const char Separator = ',';

    public static IEnumerable<Name> Parse(Name input)
    {
        input.CheckNotNull(nameof(input));
        return input.Value.Split(Separator).Select(s => s.Trim().ToName());
    }
}
