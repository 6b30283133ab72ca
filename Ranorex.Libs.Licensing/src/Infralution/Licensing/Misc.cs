/*
 * Puts Unicode text on the clipboard with up to three attempts, because SetText throws when the
 * clipboard cannot be opened; if every attempt throws, the failure is silently dropped.
 */
using System;
using System.Security.Cryptography;
using Ranorex.Common.Types;

namespace Infralution.Licensing
{
    internal static class Misc
    {
        public static void TryClipboardSetText(string text)
        {
            for (var i = 0; i < 3; i++)
            {
                try
                {
                    // Does not return anything, just throws if timeout
                    System.Windows.Forms.Clipboard.SetText(text, System.Windows.Forms.TextDataFormat.UnicodeText);
                }
                catch (Exception)
                {
                    continue;
                }

                break;
            }
        }
    }
}
