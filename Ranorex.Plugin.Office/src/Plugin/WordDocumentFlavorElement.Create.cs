using System;
using static Ranorex.Core.Util;

namespace Ranorex.Plugin
{
    public partial class WordDocumentFlavorElement
    {
        private WordDocumentFlavorElement(IntPtr handle, Microsoft.Office.Interop.Word.Document wordDocument,
            Microsoft.Office.Interop.Word.Window wordDocumentWindow)
            : base(handle)
        {
            this.wordDocument = wordDocument;
            this.wordDocumentWindow = wordDocumentWindow;
        }

        /// <summary>
        /// Creates the element of the document shown in the given document window (class "_WwG"), or null when the
        /// window has no Word document.
        /// </summary>
        internal static WordDocumentFlavorElement TryCreateFromHwnd(IntPtr hwnd)
        {
            using (new EnUsCultureContext())
            {
                var window = WordWindowFromHWnd(hwnd);
                if (window == null)
                    return null;
                var document = window.Document;
                return document == null ? null : new WordDocumentFlavorElement(hwnd, document, window);
            }
        }
    }
}
