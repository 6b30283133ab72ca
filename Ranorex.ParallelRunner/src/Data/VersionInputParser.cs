/*
 * Turns a comma-separated version input into names. Each trimmed part without a dash is kept as
 * written, and parts containing a dash go to ParseRangeVersion for expansion. All plain parts come
 * before any range results in the output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Tools.Data
{
    internal static class VersionInputParser
    {
        private const char Separator  = ',';
        private const char RangeToken = '-';

        public static IEnumerable<Name> Parse( Name input )
        {
            input.CheckNotNull( nameof(input) );

            var splittedVersions =
                input.Value.Split( Separator )
                     .Select( s => s.Trim() );

            var assignableVersionNames =
                splittedVersions.Where( v => !v.Contains( RangeToken ) );

            // Except has set semantics: a dashed part that appears twice, as in "3-5, 3-5", is
            // expanded only once.
            var rangeVersions =
                ParseRangeVersion( splittedVersions.Except( assignableVersionNames ) );

            return assignableVersionNames.Concat( rangeVersions )
                                         .Select( v => v.ToName() );
        }

        private static IEnumerable<string> ParseRangeVersion( IEnumerable<string> canditates )
        {
            var res = new List<string>();
            foreach( var candidate in canditates )
            {
                var candidateVersionNames = candidate.Split( RangeToken ).ToList();
                // Both bounds must parse as integers to count as a range. If either does not, the
                // part is split at its dashes instead.
                if( candidateVersionNames.All( b => int.TryParse( b, out var _ ) ) )
                {
                    var versionNames =
                        candidateVersionNames.Select( b => int.Parse( b ) )
                                             .OrderBy( b => b ).ToList();

                    // After the ascending sort, a reversed input like "10-8" still yields 8, 9,
                    // 10. Only the first two sorted pieces are used, so "1-5-3" expands 1 to 3.
                    var first = versionNames[0];
                    var last  = versionNames[1];

                    var range =
                        Enumerable.Range( first,
                                          last - first + 1 );

                    res.AddRange( range.Select( s => s.ToString() ) );
                }
                else
                {
                    // A non-numeric dashed part such as "beta-2" adds "beta" and "2" as separate
                    // names.
                    res.AddRange( candidateVersionNames );
                }
            }

            return res;
        }
    }
}
