/*
 * Copies process name and id onto a limitation builder from the first element with a processname
 * attribute, found by walking the Parent chain from the given element.
 */
using System.Linq;
using Ranorex.Common.Data;

namespace Ranorex.Core;

internal static class TechnologyLimitationBuilderExtensions
{
  public static TechnologyLimitation.Builder MaybeProcessInfo( this TechnologyLimitation.Builder self, IElement element ) {
    IElement processElement = element
      .Unfold( e => e.Parent )
      .FirstOrDefault( x => x.GetAttributeValue( "processname" ) != null );

    if ( processElement != null ) {
      // The as casts yield null for a missing or differently typed attribute, so a name may be set
      // without a process id.
      return self.ProcessInfo(
        processElement.GetAttributeValue( "processname" ) as string,
        processElement.GetAttributeValue( "processid" ) as int? );
    }

    return self;
  }
}
