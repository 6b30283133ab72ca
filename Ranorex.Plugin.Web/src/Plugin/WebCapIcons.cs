/*
 * Serves the icons for web capabilities as bitmaps read from PNG resources embedded in the
 * executing assembly. Each property passes its own static backing field by reference to
 * LoadBitmap. LoadBitmap fills that field on first access and returns the same cached Bitmap on
 * every later call, so an icon is read from the assembly at most once while its field stays
 * non-null. Callers share these instances, so disposing one would affect every other user of that
 * icon.
 */
namespace Ranorex.Plugin
{
    using System.Reflection;


    internal static class WebCapIcons
    {
        /// <summary>
        /// Cache for WebDocument. It stays null until that property is first read, and every field
        /// below follows the same pattern for its own property.
        /// </summary>
        private static System.Drawing.Bitmap webDocument;

        /// <summary>
        /// The file name has to match the embedded resource exactly, because LoadBitmap builds the
        /// manifest resource name from it.
        /// </summary>
        internal static System.Drawing.Bitmap WebDocument
        {
            get
            {
                return LoadBitmap(ref webDocument, "WebDocument.png");
            }
        }

        private static System.Drawing.Bitmap webElement;

        internal static System.Drawing.Bitmap WebElement
        {
            get
            {
                return LoadBitmap(ref webElement, "WebElement.png");
            }
        }

        private static System.Drawing.Bitmap webElement_Anchor;

        internal static System.Drawing.Bitmap WebElement_Anchor
        {
            get
            {
                return LoadBitmap(ref webElement_Anchor, "WebElement_Anchor.png");
            }
        }

        private static System.Drawing.Bitmap webElement_Containers;

        internal static System.Drawing.Bitmap WebElement_Containers
        {
            get
            {
                return LoadBitmap(ref webElement_Containers, "WebElement_Containers.png");
            }
        }

        private static System.Drawing.Bitmap webElement_Form;

        internal static System.Drawing.Bitmap WebElement_Form
        {
            get
            {
                return LoadBitmap(ref webElement_Form, "WebElement_Form.png");
            }
        }

        private static System.Drawing.Bitmap webElement_Frames;

        internal static System.Drawing.Bitmap WebElement_Frames
        {
            get
            {
                return LoadBitmap(ref webElement_Frames, "WebElement_Frames.png");
            }
        }

        private static System.Drawing.Bitmap webElement_Headers;

        internal static System.Drawing.Bitmap WebElement_Headers
        {
            get
            {
                return LoadBitmap(ref webElement_Headers, "WebElement_Headers.png");
            }
        }

        private static System.Drawing.Bitmap webElement_Images;

        internal static System.Drawing.Bitmap WebElement_Images
        {
            get
            {
                return LoadBitmap(ref webElement_Images, "WebElement_Images.png");
            }
        }

        private static System.Drawing.Bitmap webElement_Input;

        internal static System.Drawing.Bitmap WebElement_Input
        {
            get
            {
                return LoadBitmap(ref webElement_Input, "WebElement_Input.png");
            }
        }

        private static System.Drawing.Bitmap webElement_ListItems;

        internal static System.Drawing.Bitmap WebElement_ListItems
        {
            get
            {
                return LoadBitmap(ref webElement_ListItems, "WebElement_ListItems.png");
            }
        }

        private static System.Drawing.Bitmap webElement_Lists;

        internal static System.Drawing.Bitmap WebElement_Lists
        {
            get
            {
                return LoadBitmap(ref webElement_Lists, "WebElement_Lists.png");
            }
        }

        private static System.Drawing.Bitmap webElement_Meta;

        internal static System.Drawing.Bitmap WebElement_Meta
        {
            get
            {
                return LoadBitmap(ref webElement_Meta, "WebElement_Meta.png");
            }
        }

        private static System.Drawing.Bitmap webElement_RichContent;

        internal static System.Drawing.Bitmap WebElement_RichContent
        {
            get
            {
                return LoadBitmap(ref webElement_RichContent, "WebElement_RichContent.png");
            }
        }

        private static System.Drawing.Bitmap webElement_Table;

        internal static System.Drawing.Bitmap WebElement_Table
        {
            get
            {
                return LoadBitmap(ref webElement_Table, "WebElement_Table.png");
            }
        }

        private static System.Drawing.Bitmap webElement_TableCell;

        internal static System.Drawing.Bitmap WebElement_TableCell
        {
            get
            {
                return LoadBitmap(ref webElement_TableCell, "WebElement_TableCell.png");
            }
        }

        private static System.Drawing.Bitmap webElement_TableRow;

        internal static System.Drawing.Bitmap WebElement_TableRow
        {
            get
            {
                return LoadBitmap(ref webElement_TableRow, "WebElement_TableRow.png");
            }
        }

        private static System.Drawing.Bitmap webElement_TextContent;

        internal static System.Drawing.Bitmap WebElement_TextContent
        {
            get
            {
                return LoadBitmap(ref webElement_TextContent, "WebElement_TextContent.png");
            }
        }

        private static System.Drawing.Bitmap webElement_TextFormat;

        internal static System.Drawing.Bitmap WebElement_TextFormat
        {
            get
            {
                return LoadBitmap(ref webElement_TextFormat, "WebElement_TextFormat.png");
            }
        }

        /// <summary>
        /// Returns cache when it is already set. Otherwise it loads the manifest resource named
        /// "Ranorex.Plugin.Resources." plus fileName, for example
        /// "Ranorex.Plugin.Resources.WebElement_Table.png", stores the bitmap in the caller's field
        /// through the ref parameter and returns it.
        /// </summary>
        private static System.Drawing.Bitmap LoadBitmap(ref System.Drawing.Bitmap cache,
            string fileName)
        {
            if (null == cache)
            {
                // Manifest resource names are case-sensitive and include the namespace prefix. A
                // name that matches no resource makes GetManifestResourceStream return null.
                using (var resStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                    "Ranorex.Plugin.Resources." + fileName))
                {
                    // A Bitmap created from a stream needs that stream to stay open for the
                    // bitmap's lifetime. This temporary bitmap is therefore only used as a source
                    // and is disposed together with the stream.
                    using (var streamBitmap = new System.Drawing.Bitmap(resStream))
                    {
                        // The Bitmap(Image) constructor copies the pixels into a new bitmap that
                        // no longer depends on the stream. That copy is what lets both using
                        // blocks close before the cached icon is used.
                        cache = new System.Drawing.Bitmap(streamBitmap);
                    }
                }
            }

            // On later calls the method comes straight here and hands back the same object it
            // stored the first time.
            return cache;
        }
    } // WebCapIcons
}
