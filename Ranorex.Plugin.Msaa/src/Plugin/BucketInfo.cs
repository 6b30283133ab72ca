using System;
using System.Collections.Generic;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Abstripts the bucket information of a tag.
    /// </summary>
    public class BucketInfo
    {
        /// <summary>
        /// The raw elements are kept only until the first query, and windows stays null until then.
        /// </summary>
        private IList<Element> bucket;
        private List<NativeWindow> windows;

        /// <summary>
        /// A new Bucket Information object
        /// </summary>
        /// <param name="bucket"></param>
        public BucketInfo(IList<Element> bucket)
        {
            this.bucket = bucket;
        }

        /// <summary>
        /// Function to check if a certain native window exists in the bucket.
        /// </summary>
        /// <param name="hwnd"></param>
        /// <returns></returns>
        public bool NativeWindowSiblingExists(System.IntPtr hwnd)
        {
            // Builds the window list lazily on the first call and leaves it untouched on later
            // calls.
            ProcessBucket();
            foreach (NativeWindow w in windows)
            {
                if (w.Handle == hwnd) { return true; }
            }
            // If the bucket was null from the start, windows is never created and the loop above
            // throws.
            return false;
        }

        private void ProcessBucket()
        {
            if (bucket != null)
            {
                windows = new List<NativeWindow>();
                foreach (Element elem in bucket)
                {
                    // Elements that cannot be viewed as a NativeWindow are skipped rather than
                    // treated as errors.
                    NativeWindow window = elem.As<NativeWindow>();
                    if (window != null)
                        windows.Add(window);
                }
                // Clearing the bucket marks it as processed, so later calls reuse the window list
                // built here.
                bucket = null;
            }
        }
    }
}
