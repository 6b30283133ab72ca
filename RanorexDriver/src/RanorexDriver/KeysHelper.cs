/*
 * Translates WebDriver key characters into Windows Forms key codes and Ranorex key-sequence text.
 * A static table maps each special private-use character to a Keys value. GetKey looks up a single
 * key. GetRanorexKeySequence escapes the whole input, then replaces each table character with the
 * text Ranorex.Keyboard.ToString gives for its key and leaves every other character unchanged.
 */
using System.Collections.Generic;
using System.Text;
using Keys = System.Windows.Forms.Keys;

namespace RanorexDriver
{
    /// <summary>
    /// This class resolves Webdriver char codes to Ranorex key codes.
    ///
    /// For a list of keys see https://code.google.com/p/selenium/source/browse/java/client/src/org/openqa/selenium/Keys.java
    /// </summary>
    public static class KeysHelper
    {
        // Reversed mapping of https://github.com/SeleniumHQ/selenium/blob/master/java/client/src/org/openqa/selenium/Keys.java
        static readonly Dictionary<char, Keys> keyMap = new Dictionary<char, Keys>
            {
                { '\ue002', Keys.Help },
                { '\ue003', Keys.Back },
                { '\ue004', Keys.Tab },
                { '\ue005', Keys.Clear },
                { '\ue006', Keys.Return },
                { '\ue007', Keys.Return },
                { '\ue008', Keys.Shift },
                { '\ue009', Keys.Control },
                { '\ue00A', Keys.Alt },
                { '\ue00B', Keys.Pause },
                { '\ue00C', Keys.Escape },
                { '\ue00D', Keys.Space },
                { '\ue00E', Keys.Prior },
                { '\ue00F', Keys.Next },
                { '\ue010', Keys.End },
                { '\ue011', Keys.Home },
                { '\ue012', Keys.Left },
                { '\ue013', Keys.Up },
                { '\ue014', Keys.Right },
                { '\ue015', Keys.Down },
                { '\ue016', Keys.Insert },
                { '\ue017', Keys.Delete },
                { '\ue018', Keys.OemSemicolon },
                { '\ue019', Keys.Oemplus },
                { '\ue01A', Keys.NumPad0 },
                { '\ue01B', Keys.NumPad1 },
                { '\ue01C', Keys.NumPad2 },
                { '\ue01D', Keys.NumPad3 },
                { '\ue01E', Keys.NumPad4 },
                { '\ue01F', Keys.NumPad5 },
                { '\ue020', Keys.NumPad6 },
                { '\ue021', Keys.NumPad7 },
                { '\ue022', Keys.NumPad8 },
                { '\ue023', Keys.NumPad9 },
                { '\ue024', Keys.Multiply },
                { '\ue025', Keys.Add },
                { '\ue026', Keys.Separator },
                { '\ue027', Keys.Subtract },
                { '\ue028', Keys.Decimal },
                { '\ue029', Keys.Divide },
                { '\ue031', Keys.F1 },
                { '\ue032', Keys.F2 },
                { '\ue033', Keys.F3 },
                { '\ue034', Keys.F4 },
                { '\ue035', Keys.F5 },
                { '\ue036', Keys.F6 },
                { '\ue037', Keys.F7 },
                { '\ue038', Keys.F8 },
                { '\ue039', Keys.F9 },
                { '\ue03A', Keys.F10 },
                { '\ue03B', Keys.F11 },
                { '\ue03C', Keys.F12 },
                { '\ue03D', Keys.LWin },
            };

        public static Keys GetKey(string value)
        {
            // Only the first character is looked up, so a string that starts with a table
            // character gives that key even if more characters follow. Null, empty, or an unknown
            // first character gives Keys.None.
            if (!string.IsNullOrEmpty(value) && keyMap.TryGetValue(value[0], out var key))
            {
                return key;
            }
            return Keys.None;
        }

        public static string GetRanorexKeySequence(string webdriverKeys)
        {
            // Escaping comes before the mapping, so the key text appended below is not itself
            // escaped.
            webdriverKeys = Ranorex.Keyboard.EscapeSequence(webdriverKeys);

            var sb = new StringBuilder();
            // Table characters become the key text, so both entries that map to Return produce the
            // same output. Characters without an entry, including codes in the gap between the
            // keypad and function-key entries, are copied as they are.
            foreach (var c in webdriverKeys)
            {
                if (keyMap.TryGetValue(c, out var mappedKey))
                {
                    sb.Append(Ranorex.Keyboard.ToString(mappedKey));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
