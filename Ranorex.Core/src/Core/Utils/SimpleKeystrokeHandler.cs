using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace Ranorex.Core.Utils
{
    /// <summary>
    /// Translates key events without optimization: a down directly followed by the up of the same key
    /// is one key press, any other down or up is written as "{Key down}" / "{Key up}".
    /// </summary>
    internal sealed class SimpleKeystrokeHandler : IKeystrokeHandler
    {
        public string GetSequenceFromKeyEvents(IList<KeyValuePair<KeyEventArgs, bool>> keyEvents)
        {
            var helper = new Keyboard.KeyEventToStringHelper();
            var sb = new StringBuilder();
            for (int i = 0; i < keyEvents.Count; i++)
            {
                var current = keyEvents[i];
                if (current.Value && i + 1 < keyEvents.Count && !keyEvents[i + 1].Value
                    && keyEvents[i + 1].Key.KeyCode == current.Key.KeyCode)
                {
                    sb.Append(helper.KeyEventToString(current.Key, 1, true));
                    i++;
                }
                else
                {
                    sb.Append(helper.KeyEventToString(current.Key, 0, current.Value));
                }
            }
            return sb.ToString();
        }

        public string GetSequenceFromKeyEvents(IList<KeyValuePair<KeyEventArgs, bool>> keyEvents, int upDownEventRearrangeMaxDistance)
        {
            return GetSequenceFromKeyEvents(keyEvents);
        }
    }
}
