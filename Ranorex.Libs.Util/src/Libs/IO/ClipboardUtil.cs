namespace Ranorex.Libs.IO
{
    using System;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Clipboard access that does not throw when another process holds the clipboard.
    /// A failed write returns false, a failed read returns null.
    /// </summary>
    public static class ClipboardUtil
    {
        public static bool TryClipboardSetText(string text)
        {
            return Try(() => Clipboard.SetText(text));
        }

        public static string TryClipboardGetText()
        {
            string text = null;
            Try(() => text = Clipboard.ContainsText() ? Clipboard.GetText() : null);
            return text;
        }

        public static bool TryClipboardSetData(string format, object data)
        {
            return Try(() => Clipboard.SetData(format, data));
        }

        public static object TryClipboardGetData(string format)
        {
            object data = null;
            Try(() => data = Clipboard.GetData(format));
            return data;
        }

        public static bool TryClipboardSetDataObject(object dataObject)
        {
            return Try(() => Clipboard.SetDataObject(dataObject, true));
        }

        public static IDataObject TryClipboardGetDataObject()
        {
            IDataObject dataObject = null;
            Try(() => dataObject = Clipboard.GetDataObject());
            return dataObject;
        }

        // the clipboard is a process-wide resource: an open clipboard of another process gives an
        // ExternalException, so a few attempts are made before giving up
        static bool Try(Action action)
        {
            for (int attempt = 0; attempt < 3; attempt++)
            {
                try
                {
                    action();
                    return true;
                }
                catch (ExternalException)
                {
                    Thread.Sleep(50);
                }
                catch (ThreadStateException)
                {
                    // no STA thread: no clipboard
                    return false;
                }
            }
            return false;
        }
    }
}
