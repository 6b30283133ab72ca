using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.WinApi;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex
{
    /// <summary>
    /// Simulates keyboard input. Key sequences are plain text with keys in braces, e.g.
    /// "Hello{Return}" or "{LControlKey down}a{LControlKey up}"; "{{" types a brace.
    /// </summary>
    public static class Keyboard
    {
        /// <summary>The scan code used when a key is sent without one.</summary>
        public const int DefaultScanCode = 0;

        /// <summary>Gets or sets the time a key is held down.</summary>
        public static Duration DefaultKeyPressTime { get; set; } = Duration.FromMilliseconds(20);

        /// <summary>Gets or sets the key that aborts a running test; <see cref="Keys.None"/> for none.</summary>
        public static Keys AbortKey { get; set; } = Keys.None;

        /// <summary>Gets or sets the key that pauses a running test; <see cref="Keys.None"/> for none.</summary>
        public static Keys PauseKey { get; set; } = Keys.None;

        private static KeyEventHandler keyDown;
        private static KeyEventHandler keyUp;

        /// <summary>Raised when a key is pressed (reported by the global input hook, installed with the first handler).</summary>
        public static event KeyEventHandler KeyDown
        {
            add { Core.WinApi.Hooks.EnsureHooked(); keyDown += value; }
            remove { keyDown -= value; }
        }

        /// <summary>Raised when a key is released (reported by the global input hook, installed with the first handler).</summary>
        public static event KeyEventHandler KeyUp
        {
            add { Core.WinApi.Hooks.EnsureHooked(); keyUp += value; }
            remove { keyUp -= value; }
        }

        internal static void OnKeyDown(KeyEventArgs e)
        {
            keyDown?.Invoke(null, e);
        }

        internal static void OnKeyUp(KeyEventArgs e)
        {
            keyUp?.Invoke(null, e);
        }

        /// <summary>The key sequence text of one press of <paramref name="keyData"/> (e.g. "a", "{Return}").</summary>
        public static string ToString(Keys keyData)
        {
            var args = new KeyEventArgs(keyData, 0, false, System.DateTime.Now, null);
            return new KeyEventToStringHelper().KeyEventToString(args, 1, true);
        }

        /// <summary>The key named by <paramref name="key"/> ("A", "Control, A" or "Control | A"); generated code passes a variable's value.</summary>
        public static Keys ToKey(string key)
        {
            return (Keys)Enum.Parse(typeof(Keys), key.Replace('|', ','), true);
        }

        /// <summary>The key itself; generated code passes a constant key.</summary>
        public static Keys ToKey(Keys key)
        {
            return key;
        }

        /// <summary>The modifier keys pressed right now.</summary>
        internal static ModifierState GetModifierState()
        {
            return new ModifierState { Modifiers = System.Windows.Forms.Control.ModifierKeys };
        }

        /// <summary>Focuses the element and types the key sequence.</summary>
        public static void Press(Element element, string sequence, Duration keyPressTime)
        {
            element?.Focus();
            Press(sequence, keyPressTime);
        }

        public static void Press(string sequence, Duration keyPressTime)
        {
            var wait = keyPressTime == null ? 0 : (int)keyPressTime.TimeSpan.TotalMilliseconds;
            foreach (var item in Parse(sequence))
            {
                for (var i = 0; i < item.Count; i++)
                {
                    if (item.Key == Keys.None)
                    {
                        NativeInput.SendKey(0, item.Char, NativeInput.KEYEVENTF_UNICODE);
                        NativeInput.SendKey(0, item.Char, NativeInput.KEYEVENTF_UNICODE | NativeInput.KEYEVENTF_KEYUP);
                        continue;
                    }
                    if (item.Action != Core.Recorder.KeyAction.Up)
                        SendKey(item.Key, false);
                    if (item.Action == Core.Recorder.KeyAction.Press && wait > 0)
                        Thread.Sleep(wait);
                    if (item.Action != Core.Recorder.KeyAction.Down)
                        SendKey(item.Key, true);
                }
            }
        }

        public static void Press(string sequence)
        {
            Press(sequence, DefaultKeyPressTime);
        }

        /// <summary>Presses the key down without releasing it.</summary>
        public static void Down(Keys key)
        {
            SendKey(key, false);
        }

        /// <summary>Releases the key.</summary>
        public static void Up(Keys key)
        {
            SendKey(key, true);
        }

        /// <summary>Escapes braces so that <paramref name="text"/> is typed as it stands.</summary>
        public static string EscapeSequence(string text)
        {
            return text?.Replace("{", "{{");
        }

        private static void SendKey(Keys key, bool up)
        {
            var vk = (ushort)(key & Keys.KeyCode);
            NativeInput.SendKey(vk, (ushort)NativeInput.MapVirtualKey(vk, 0), up ? NativeInput.KEYEVENTF_KEYUP : 0);
        }

        /// <summary>Splits a key sequence into its items; throws <see cref="ArgumentException"/> on invalid sequences.</summary>
        public static IList<SequenceItem> Parse(string sequence)
        {
            var result = new List<SequenceItem>();
            if (sequence == null)
                return result;

            for (var i = 0; i < sequence.Length; i++)
            {
                var c = sequence[i];
                if (c == '{' && i + 1 < sequence.Length && sequence[i + 1] == '{')
                {
                    result.Add(new SequenceItem(Keys.None, '{', Core.Recorder.KeyAction.Press, 1));
                    i++;
                    continue;
                }
                if (c != '{')
                {
                    result.Add(new SequenceItem(Keys.None, c, Core.Recorder.KeyAction.Press, 1));
                    continue;
                }

                var end = sequence.IndexOf('}', i + 1);
                if (end < 0)
                    throw new ArgumentException("Missing '}' in key sequence '" + sequence + "'.");
                var parts = sequence.Substring(i + 1, end - i - 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                    throw new ArgumentException("Empty key in key sequence '" + sequence + "'.");

                Keys key;
                if (!Enum.TryParse(parts[0], true, out key))
                    throw new ArgumentException("Unknown key '" + parts[0] + "' in key sequence '" + sequence + "'.");

                var action = Core.Recorder.KeyAction.Press;
                var count = 1;
                if (parts.Length > 1)
                {
                    if (string.Equals(parts[1], "down", StringComparison.OrdinalIgnoreCase))
                        action = Core.Recorder.KeyAction.Down;
                    else if (string.Equals(parts[1], "up", StringComparison.OrdinalIgnoreCase))
                        action = Core.Recorder.KeyAction.Up;
                    else if (!int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out count) || count < 0)
                        throw new ArgumentException("Invalid key modifier '" + parts[1] + "' in key sequence '" + sequence + "'.");
                }
                result.Add(new SequenceItem(key, '\0', action, count));
                i = end;
            }
            return result;
        }

        /// <summary>Returns whether two key events are about the same key.</summary>
        public static bool AreSameKeys(KeyEventArgs a, KeyEventArgs b)
        {
            return a.KeyCode == b.KeyCode;
        }

        /// <summary>
        /// Moves the release of a key right behind its press if at most <paramref name="maxDistance"/>
        /// events lie between them, so "a down, b down, a up, b up" becomes "a, b".
        /// </summary>
        public static void RearrangeUpEvents(IList<KeyValuePair<KeyEventArgs, bool>> events, int maxDistance)
        {
            for (var i = 0; i < events.Count; i++)
            {
                if (!events[i].Value || IsModifier(events[i].Key.KeyCode))
                    continue;
                for (var j = i + 2; j < events.Count && j - i <= maxDistance + 1; j++)
                {
                    if (!events[j].Value && AreSameKeys(events[i].Key, events[j].Key))
                    {
                        var up = events[j];
                        events.RemoveAt(j);
                        events.Insert(i + 1, up);
                        break;
                    }
                    if (AreSameKeys(events[i].Key, events[j].Key))
                        break;
                }
            }
        }

        private static bool IsModifier(Keys key)
        {
            switch (key)
            {
                case Keys.ShiftKey: case Keys.LShiftKey: case Keys.RShiftKey:
                case Keys.ControlKey: case Keys.LControlKey: case Keys.RControlKey:
                case Keys.Menu: case Keys.LMenu: case Keys.RMenu:
                case Keys.LWin: case Keys.RWin:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>One item of a key sequence: a character or a key with its action.</summary>
        public sealed class SequenceItem
        {
            internal SequenceItem(Keys key, char c, Core.Recorder.KeyAction action, int count)
            {
                Key = key;
                Char = c;
                Action = action;
                Count = count;
            }

            public Keys Key { get; }
            public char Char { get; }
            public Core.Recorder.KeyAction Action { get; }
            public int Count { get; }
        }

        /// <summary>The modifiers that were active when a key event was recorded.</summary>
        [Serializable]
        public sealed class ModifierState
        {
            private const string ModifiersAttributeName = "modifiers";

            public ModifierState()
            {
            }

            internal ModifierState(Keys keyData, XmlNode node)
            {
                Modifiers = node.Get(ModifiersAttributeName, keyData & Keys.Modifiers);
            }

            public Keys Modifiers { get; set; }

            internal void StoreAdditionalModifiersToXmlNode(XmlNode node)
            {
                if (Modifiers != Keys.None)
                    node.Set(ModifiersAttributeName, Modifiers);
            }

            internal LongHash AppendChangeStateHash(LongHash hash)
            {
                return hash.Add((long)Modifiers);
            }
        }

        /// <summary>Turns recorded key events into key sequence text.</summary>
        public sealed class KeyEventToStringHelper
        {
            /// <summary>Gets whether the key converted last is a dead key (an accent that combines with the next key).</summary>
            public bool IsLastKeyDead { get; private set; }

            public string KeyEventToString(KeyEventArgs key, int downCount, bool isDown)
            {
                IsLastKeyDead = IsDeadKey(key.KeyCode);

                var shift = (key.Modifiers & Keys.Shift) != 0 || (key.ModifierState != null && (key.ModifierState.Modifiers & Keys.Shift) != 0);
                var c = ToChar(key.KeyCode, shift);
                if (c != null && (key.Modifiers & (Keys.Control | Keys.Alt)) == 0)
                    return new string(c.Value, Math.Max(downCount, isDown ? 1 : 0));

                var sb = new StringBuilder("{").Append(key.KeyCode);
                if (!isDown)
                    sb.Append(" up");
                else if (downCount == 0)
                    sb.Append(" down");
                else if (downCount > 1)
                    sb.Append(' ').Append(downCount.ToString(CultureInfo.InvariantCulture));
                return sb.Append('}').ToString();
            }

            private static bool IsDeadKey(Keys key)
            {
                try
                {
                    // MAPVK_VK_TO_CHAR (2): the high bit marks a dead key
                    return (MapVirtualKey((uint)key, 2) & 0x80000000) != 0;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            [System.Runtime.InteropServices.DllImport("user32.dll")]
            private static extern uint MapVirtualKey(uint uCode, uint uMapType);

            private static char? ToChar(Keys key, bool shift)
            {
                if (key >= Keys.A && key <= Keys.Z)
                    return (char)((shift ? 'A' : 'a') + (key - Keys.A));
                if (!shift && key >= Keys.D0 && key <= Keys.D9)
                    return (char)('0' + (key - Keys.D0));
                if (key == Keys.Space)
                    return ' ';
                return null;
            }
        }
    }
}
