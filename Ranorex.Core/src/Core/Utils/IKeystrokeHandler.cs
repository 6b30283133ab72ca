/*
 * Builds a sequence string from key events paired with bools; an overload also limits the up/down
 * event rearrange distance.
 */
using System.Collections.Generic;

namespace Ranorex.Core.Utils
{
  internal interface IKeystrokeHandler
  {
    string GetSequenceFromKeyEvents ( IList<KeyValuePair<KeyEventArgs, bool>> keyEvents );

    string GetSequenceFromKeyEvents ( IList<KeyValuePair<KeyEventArgs, bool>> keyEvents, int upDownEventRearrangeMaxDistance );
  }
}
