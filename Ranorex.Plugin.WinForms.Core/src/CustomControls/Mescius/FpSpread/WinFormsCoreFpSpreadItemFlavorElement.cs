/*
 * Wraps a FarPoint spread control window as a container element, handing window state, bounds and
 * most attributes to Wfe and adding a few spread-specific ones. Type names come from the proxy's
 * control type lineage, which is fetched once and cached in reversed order. FullTypeName serves as
 * the remote type when the element asks for the control type and its name. Public count and
 * visibility methods read dotted property paths under ActiveSheet through the proxy's
 * GetSpecialValue and turn any failure into 0 or false. Actions and attribute writes are ignored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ranorex.Core;
using Ranorex.Core.Text;
using Ranorex.Plugin.WinForms.Core;
using NLog;

namespace Ranorex.Plugin.CustomControls.Mescius.FpSpread
{
    /// <summary>
    /// FpSpread (FarPoint)
    /// </summary>
    public class WinFormsCoreFpSpreadItemFlavorElement : FlavorElement
    {
        public WinFormsCoreFlavorElement Wfe { get; }

        public const String FarPointSpreadTypeName = "FarPoint.Win.Spread.FpSpread";

        /// <summary>
        /// Caches filled lazily by the two properties below; null means not fetched yet.
        /// </summary>
        private String fullTypeName;
        private String[] fullTypeLineage;

        public String FullTypeName
        {
            get
            {
                // A null result is stored as null, so a missing name is looked up again on the
                // next read.
                if (fullTypeName != null)
                    return fullTypeName;
                var s = FullTypeLineage.LastOrDefault();
                if (s == null)
                    return fullTypeName = null;
                // Keeps the part before the first comma, so an entry like "A.B.Grid, AsmName"
                // gives "A.B.Grid".
                return fullTypeName = s.Split(',')[0];
            }
        }

        public String[] FullTypeLineage
        {
            get
            {
                if (fullTypeLineage != null)
                    return fullTypeLineage;

                // Waits up to WinFormsCoreFlavorElement.DefaultTimeout. A failure thrown by
                // GetTaskResultOrThrow propagates to the caller, FullTypeName included.
                var lineage = WinFormsCoreUtil.GetTaskResultOrThrow<IEnumerable<String>>(Wfe.Proxy.GetControlTypeNameLineage(Wfe.Handle), WinFormsCoreFlavorElement.DefaultTimeout);
                // The empty array is returned but not cached, so a null lineage is requested again
                // each time.
                if (lineage == null)
                    return new String[0];
                // Reversed so that the first name the proxy lists becomes the last entry, which
                // FullTypeName reads.
                return fullTypeLineage = lineage.Reverse().ToArray();
            }
        }

        public override Boolean Valid { get { return Wfe.Valid; } }
        public override Rectangle ElementRectangle { get { return Wfe.ElementRectangle; } }
        public override Boolean IsClientRectangle { get { return Wfe.IsClientRectangle; } }
        public override Boolean Visible { get { return Wfe.Visible; } }
        public override Boolean HasFocus { get { return Wfe.HasFocus; } }
        public override Boolean Enabled { get { return Wfe.Enabled; } }

        public override Boolean EnsureVisible() { return Wfe.EnsureVisible(); }

        public override void Focus()
        {
            Wfe.Focus();
        }

        public override Object GetAttributeValue(Element element, String name)
        {
            // Names are exact and case-sensitive. "controltype" and "controltypename" each cost
            // two remote calls. Every name not returned here, "controlname" included, is answered
            // by Wfe.
            switch(name)
            {
                case "controltype":
                    return GetControlType();
                case "controltypename":
                    return GetControlTypeName();
                case "fulltypelineage":
                    return FullTypeLineage;
                case "controlname":
                    // Trigger a remote resolve, then fall through to Wfe's own GetAttributeValue.
                    WinFormsCoreUtil.GetTaskResultOrDefault<string>(Wfe.Proxy.GetComponentName(Wfe.Handle), WinFormsCoreFlavorElement.DefaultTimeout);
                    break;
            }

            return Wfe.GetAttributeValue(element, name);
        }

        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            // Children are not resolved by hit testing at this level.
            refineMode = FindRefineMode.Desist;
            return null;
        }

        public override void GetElementCapabilities(Element parent, out Role role, out String[] capabilities, out String preferredCap)
        {
            // Exposes the WinForms capability plus nativewindow under the Container role.
            capabilities = new String[] { WinFormsCorePlugin.WinFormsCapabilityName, "nativewindow" };
            preferredCap = null;

            role = Role.Container;
        }

        public override Object InvokeAction(Element element, String name, Object[] args)
        {
            return null;
        }

        public override void SetAttributeValue(Element element, String name, Object value)
        {
        }

        public Int32 GetRowCount()
        {
            // Counts cover the active sheet only. A failed or non-integer read gives 0, which
            // looks the same as an empty sheet.
            return GetIntegerRemoteProperty("ActiveSheet.RowCount");
        }

        public Int32 GetColumnCount()
        {
            return GetIntegerRemoteProperty("ActiveSheet.ColumnCount");
        }

        public Int32 GetRowHeaderRowsCount()
        {
            return GetIntegerRemoteProperty("ActiveSheet.RowHeader.Rows.Count");
        }
        public Int32 GetRowHeaderColumnsCount()
        {
            return GetIntegerRemoteProperty("ActiveSheet.RowHeader.Columns.Count");
        }
        public Int32 GetColumnHeaderRowsCount()
        {
            return GetIntegerRemoteProperty("ActiveSheet.ColumnHeader.Rows.Count");
        }
        public Int32 GetColumnHeaderColumnsCount()
        {
            return GetIntegerRemoteProperty("ActiveSheet.ColumnHeader.Columns.Count");
        }
        public Int32 GetColumnFooterRowsCount()
        {
            return GetIntegerRemoteProperty("ActiveSheet.ColumnFooter.Rows.Count");
        }
        public Int32 GetColumnFooterColumnsCount()
        {
            return GetIntegerRemoteProperty("ActiveSheet.ColumnFooter.Columns.Count");
        }
        /// <summary>
        /// Each visibility flag is false both when the part is hidden and when the remote read
        /// fails.
        /// </summary>
        public Boolean HasRowHeaders()
        {
            return GetRemoteProperty<bool>("ActiveSheet.RowHeaderVisible");
        }
        public Boolean HasColumnHeaders()
        {
            return GetRemoteProperty<bool>("ActiveSheet.ColumnHeaderVisible");
        }
        public Boolean HasColumnFooters()
        {
            return GetRemoteProperty<bool>("ActiveSheet.ColumnFooterVisible");
        }

        protected override Object[] GetRuntimeTokenValues()
        {
            // Identified only by window handle and a fixed tag, with no row or column.
            return new Object[] { Wfe.Handle, "FpSpreadItem" };
        }

        private String GetControlType()
        {
            try
            {
                // The assembly result becomes the second argument of InvokeRemotely, which calls
                // GetControlType with no arguments on the type named by FullTypeName.
                var processId = WinFormsCoreUtil.GetTaskResultOrThrow<string>(Wfe.Proxy.GetControlAssembly(Wfe.Handle), WinFormsCoreFlavorElement.DefaultTimeout);
                var controlType = WinFormsCoreUtil.GetTaskResultOrThrow<object>(
                    Wfe.Proxy
                    .InvokeRemotely(Wfe.Handle, processId, FullTypeName, "GetControlType", null, 2000),
                    WinFormsCoreFlavorElement.DefaultTimeout);
                // A non-string result makes the cast throw, and the catch below turns that into an
                // empty string, the same as null.
                return controlType == null ? string.Empty : (String)controlType;
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "Failed to get control type remotely.");
                return string.Empty;
            }
        }

        private String GetControlTypeName()
        {
            try
            {
                var processId = WinFormsCoreUtil.GetTaskResultOrThrow<string>(Wfe.Proxy.GetControlAssembly(Wfe.Handle), WinFormsCoreFlavorElement.DefaultTimeout);
                var controlType = WinFormsCoreUtil.GetTaskResultOrThrow<object>(
                    Wfe.Proxy
                    .InvokeRemotely(Wfe.Handle, processId, FullTypeName, "GetControlTypeName", null, 2000),
                    WinFormsCoreFlavorElement.DefaultTimeout);
                return controlType == null ? string.Empty : (String)controlType;
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "Failed to get control type name remotely.");
                return string.Empty;
            }
        }

        private Int32 GetIntegerRemoteProperty(String propertyName)
        {
            try
            {
                // Evaluates the dotted property path on the control through GetSpecialValue with
                // empty arguments.
                var value = WinFormsCoreUtil.GetTaskResultOrDefault<object>(Wfe.Proxy.GetSpecialValue(Wfe.Handle, propertyName, WinFormsArgumentInfo.Empty, null), null);
                // Only int and long are accepted. In the default unchecked context a long above
                // Int32.MaxValue wraps, so 2147483648 becomes -2147483648. Any other type, or
                // null, gives 0.
                return value switch
                {
                    int i => i,
                    long l => (int)l,
                    _ => 0,
                };
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "Failed to get " + propertyName + " remotely.");
                return 0;
            }
        }
        private T GetRemoteProperty<T>(String propertyName)
        {
            try
            {
                var value = WinFormsCoreUtil.GetTaskResultOrDefault<object>(Wfe.Proxy.GetSpecialValue(Wfe.Handle, propertyName, WinFormsArgumentInfo.Empty, null), null);
                // Null gives default(T). A boxed value of another type fails the unboxing cast,
                // and the catch returns default(T), so a bool read then yields false.
                return value == null ? default(T) : (T)value;
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "Failed to get " + propertyName + " remotely.");
                return default(T);
            }
        }


        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
    }
}
