/*
 * Reads the COM running object table through ole32 to find registered objects by their moniker
 * display names. Both methods get the table, walk its monikers one at a time, and read each
 * display name through a fresh bind context that is released right away. The table and the
 * enumerator are released in finally blocks. GetObjects returns the objects whose display name
 * contains a substring and falls back to SapBridgeManager.SapObjects when none match.
 * GetObjectNames returns every display name, or null on failure.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Represents the running object table.
    /// </summary>
    public class RunningObjectTable
    {
        [DllImport( "ole32.dll" )]
        static extern int GetRunningObjectTable(uint reserved, out IRunningObjectTable pprot);

        [DllImport( "ole32.dll" )]
        static extern int CreateBindCtx(uint reserved, out IBindCtx pctx);

        RunningObjectTable(){
        }

        /// <summary>
        /// Gets SAP GUI scripting objects.
        /// </summary>
        /// <param name="objectName">The name of the object.</param>
        /// <returns>An object</returns>
        public static IEnumerable<object> GetObjects(string objectName){
            List<object> sapObjects = new List<object>();
            IRunningObjectTable rot = null;
            IEnumMoniker monikerEnumerator = null;

            try {
                // A nonzero HRESULT or a null table yields the empty list instead of an exception.
                if (GetRunningObjectTable(0, out rot) != 0 || rot == null)
                    return sapObjects;

                rot.EnumRunning(out monikerEnumerator);
                monikerEnumerator.Reset();


                IMoniker[] moniker = new IMoniker[1];
                IntPtr fetched = IntPtr.Zero;
                // Next returns 0 (S_OK) only when it fetched the one requested moniker, so the
                // loop ends after the last entry; fetched is a null pointer, so no count is
                // written back.
                while (monikerEnumerator.Next(1, moniker, fetched) == 0) {
                    IBindCtx bindCtx;
                    CreateBindCtx(0, out bindCtx);

                    string displayName;
                    moniker[0].GetDisplayName(bindCtx, null, out displayName);
                    Marshal.ReleaseComObject(bindCtx);

                    // The match is a case-sensitive substring test, so the display name only has
                    // to contain objectName somewhere.
                    if(displayName.IndexOf(objectName) != -1) {
                        object sapObject;
                        rot.GetObject(moniker[0], out sapObject);
                        sapObjects.Add(sapObject);
                    }
                }

                // An empty result is replaced by the list from SapBridgeManager, so callers can
                // still get objects when nothing in the table matched.
                if(sapObjects.Count == 0) {
                    sapObjects = SapBridgeManager.SapObjects;
                }
            } catch(Exception){
            } finally {
                // Any exception is swallowed by the empty catch, so callers get whatever was
                // collected before the failure; the releases here still run in that case.
                if (rot != null)
                    Marshal.ReleaseComObject(rot);
                if (monikerEnumerator != null)
                    Marshal.ReleaseComObject(monikerEnumerator);
            }
            return sapObjects;
        }

        /// <summary>
        /// Gets a list of object names.
        /// </summary>
        /// <returns>The object names.</returns>
        public static IList<string> GetObjectNames(){
            IList<string> objectNames = new List<string>();
            IRunningObjectTable rot = null;
            IEnumMoniker monikerEnumerator = null;

            try {
                // Unlike GetObjects, failure here returns null, so callers must check for null as
                // well as for an empty list.
                if (GetRunningObjectTable(0, out rot) != 0 || rot == null)
                    return null;

                rot.EnumRunning(out monikerEnumerator);
                monikerEnumerator.Reset();


                IMoniker[] moniker = new IMoniker[1];
                IntPtr fetched = IntPtr.Zero;
                while (monikerEnumerator.Next(1, moniker, fetched) == 0){
                    IBindCtx bindCtx;
                    CreateBindCtx(0, out bindCtx);

                    string displayName;
                    moniker[0].GetDisplayName(bindCtx, null, out displayName);
                    Marshal.ReleaseComObject(bindCtx);

                    // Every display name is added unfiltered, in enumeration order; duplicates are
                    // kept.
                    objectNames.Add(displayName);
                }

                return objectNames;

            } catch(Exception){
                return null;
            } finally {
                if (rot != null)
                    Marshal.ReleaseComObject(rot);
                if (monikerEnumerator != null)
                    Marshal.ReleaseComObject(monikerEnumerator);
            }
        }
    }
}
