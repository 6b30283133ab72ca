using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using NLog;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Plugin.WinForms.Core;
using WinFormsCoreLib = Ranorex.Plugin.WinForms.Core;
using Ranorex.Plugin.CustomControls.Mescius.GcMultiRow;

namespace Ranorex.Plugin.CustomControls.Mescius.GcMultiRow
{
    /// <summary>
    /// The GcMultiRow flavor element.
    /// </summary>
    internal class WinFormsCoreGcMultiRowItemFlavorElement : FlavorElement
    {
        /// <summary>
        /// The default timeout
        /// </summary>
        public const int DefaultTimeout = 2000;
        /// <summary>
        /// Full type name the remote calls resolve against in the tested application's control
        /// assembly, and the same value is repeated in the cell element.
        /// </summary>
        public const string GcMultiRowTypeName = "GrapeCity.Win.MultiRow.GcMultiRow";

        /// <summary>
        /// Only the count and header queries log; hit-testing and the cell element swallow failures
        /// silently.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The instance.
        /// </summary>
        public WinFormsCoreFlavorElement Wfe { get; private set; }

        internal WinFormsCoreGcMultiRowItemFlavorElement(WinFormsCoreFlavorElement wfe)
            : base(WinFormsCoreFlavor.FlavorName)
        {
            Wfe = wfe;
        }

        /// <summary>
        /// Gets the valid.
        /// </summary>
        /// <value>
        /// The valid.
        /// </value>
        public override bool Valid
        {
            get
            {
                return Wfe.Valid;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [element rectangle].
        /// </summary>
        /// <value>
        /// true if [has element rectangle]; otherwise, false.
        /// </value>
        public override Rectangle ElementRectangle
        {
            get { return Wfe.ElementRectangle; }
        }

        /// <summary>
        /// Gets a value indicating whether [is client rectangle].
        /// </summary>
        public override bool IsClientRectangle
        {
            get { return Wfe.IsClientRectangle; }
        }

        /// <summary>
        /// Gets a value indicating whether the element is visible
        /// </summary>
        public override bool Visible
        {
            get { return Wfe.Visible; }
        }
        /// <summary>
        /// Gets a value indicating whether the element has focus
        /// </summary>
        public override bool HasFocus
        {
            get { return Wfe.HasFocus; }
        }

        /// <summary>
        /// Gets a value indicating whether the element is enabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return Wfe.Enabled;
            }
        }

        /// <summary>
        /// Ensures that the element is visible.
        /// </summary>
        public override bool EnsureVisible()
        {
            return Wfe.EnsureVisible();
        }

        /// <summary>
        /// Focuses the element.
        /// </summary>
        public override void Focus()
        {
            Wfe.Focus();
        }

        /// <summary>
        /// Gets the attribute value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public override object GetAttributeValue(Element element, string name)
        {
            return Wfe.GetAttributeValue(element, name);
        }

        /// <summary>
        /// Gets the child lineage from point.
        /// </summary>
        /// <param name="screenLocation">The screen location.</param>
        /// <param name="refineMode">The refine mode.</param>
        /// <returns></returns>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.SearchHierarchy;

            try
            {
                // Every remote call first asks for the assembly that hosts the control, so each
                // method pays one extra round trip before the real call.
                var assemblyName = WinFormsCoreUtil.GetTaskResultOrThrow<string>(Wfe.Proxy.GetControlAssembly(Wfe.Handle));

                var hitResult = WinFormsCoreUtil.GetTaskResultOrThrow<object>(Wfe.Proxy.InvokeRemotely(
                    Wfe.Handle,
                    assemblyName,
                    GcMultiRowTypeName,
                    "HitTestCell",
                    new object[] { screenLocation.X, screenLocation.Y },
                    DefaultTimeout));

                // The hit result must carry at least scope, primary index and secondary index, and
                // a null scope means nothing was hit, so the grid itself stays the candidate.
                if (!(hitResult is object[] arr) || arr.Length < 3 || arr[0] == null)
                {
                    return null;
                }

                var scope = arr[0].ToString();
                // Convert.ToInt32 throws on non-numeric payloads, and that lands in the catch
                // below, which also returns null.
                var primaryIndex = Convert.ToInt32(arr[1]);
                var secondaryIndex = Convert.ToInt32(arr[2]);

                // Retrieve type information as a separate remote invocation
                var typeInfo = WinFormsCoreUtil.GetTaskResultOrThrow<object>(Wfe.Proxy.InvokeRemotely(
                    Wfe.Handle,
                    assemblyName,
                    GcMultiRowTypeName,
                    "GetCellTypeInfo",
                    new object[] { scope, primaryIndex, secondaryIndex },
                    DefaultTimeout));

                var cellTypeName = string.Empty;
                var cellTypeFullName = string.Empty;
                var editTypeFullName = string.Empty;
                var valueTypeFullName = string.Empty;

                if (typeInfo is object[] infoArr)
                {
                    if (infoArr.Length > 0 && infoArr[0] != null)
                    {
                        cellTypeName = infoArr[0].ToString();
                    }
                    if (infoArr.Length > 1 && infoArr[1] != null)
                    {
                        cellTypeFullName = infoArr[1].ToString();
                    }
                    if (infoArr.Length > 2 && infoArr[2] != null)
                    {
                        editTypeFullName = infoArr[2].ToString();
                    }
                    if (infoArr.Length > 3 && infoArr[3] != null)
                    {
                        valueTypeFullName = infoArr[3].ToString();
                    }
                }

                // Build indices based on scope
                // For data scope: rowIndex=primaryIndex, columnIndex=secondaryIndex
                // For header/footer scopes: sectionIndex=primaryIndex, cellIndex=secondaryIndex
                var rowIndex = -1;
                var columnIndex = -1;
                var sectionIndex = -1;
                var cellIndex = -1;

                // Only "data" in any letter case maps to row and column; every other scope,
                // including unknown ones, is treated as section and cell. For example
                // ("colheader", 1, 4) gives sectionIndex 1 and cellIndex 4, with row and column
                // left at -1.
                if (string.Equals(scope, WinFormsCoreGcMultiRowCellItemFlavorElement.ScopeData, StringComparison.OrdinalIgnoreCase))
                {
                    rowIndex = primaryIndex;
                    columnIndex = secondaryIndex;
                }
                else
                {
                    sectionIndex = primaryIndex;
                    cellIndex = secondaryIndex;
                }

                // The cell normalizes the scope again, so an unknown scope string becomes "data"
                // there while its indices were still filled as section and cell here.
                var cell = new WinFormsCoreGcMultiRowCellItemFlavorElement(
                    Wfe,
                    scope,
                    rowIndex, columnIndex, sectionIndex, cellIndex,
                    cellTypeName, cellTypeFullName, editTypeFullName, valueTypeFullName);

                // The lineage holds only the hit cell, with no intermediate section element
                // between grid and cell.
                var lineages = new LinkedList<FlavorElement>();
                lineages.AddFirst(cell);
                return lineages;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the dynamic descriptors.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        /// <param name="actions">The actions.</param>
        public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
        {
            Wfe.GetDynamicDescriptors(out attributes, out actions);
        }

        /// <summary>
        /// Gets the element capabilities.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="role">The role.</param>
        /// <param name="capabilities">The capabilities.</param>
        /// <param name="preferredCap">The preferred capabilities.</param>
        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            // The grid reports itself as a generic container with the WinForms and native-window
            // capabilities, not as a table.
            capabilities = new[]
            {
                WinFormsCorePlugin.WinFormsCapabilityName, "nativewindow",
            };
            preferredCap = null;
            role = Role.Container;
        }

        /// <summary>
        /// Performs actions on the element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The name.</param>
        /// <param name="args">The args.</param>
        /// <returns>The action result.</returns>
        public override object InvokeAction(Element element, string name, object[] args)
        {
            return Wfe.InvokeAction(element, name, args);
        }

        /// <summary>
        /// Sets the attribute value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The attribute value.</param>
        public override void SetAttributeValue(Element element, string name, object value)
        {
            Wfe.SetAttributeValue(element, name, value);
        }

        /// <summary>
        /// Gets the GC control column count.
        /// </summary>
        /// <returns>Column count.</returns>
        public int GetColumnCount()
        {
            try
            {
                var assemblyName = WinFormsCoreUtil.GetTaskResultOrThrow<string>(Wfe.Proxy.GetControlAssembly(Wfe.Handle));

                var res = WinFormsCoreUtil.GetTaskResultOrThrow<object>(Wfe.Proxy.InvokeRemotely(
                    Wfe.Handle,
                    assemblyName,
                    GcMultiRowTypeName,
                    "GetColumnCount",
                    null,
                    DefaultTimeout));

                // A null remote result counts as zero, the same as a failed call, so callers
                // cannot tell an empty grid from an error.
                return res != null ? Convert.ToInt32(res) : 0;
            }
            catch (Exception ex)
            {
                // Row and column count failures log at Warn, while the section and header checks
                // below log only at Debug.
                logger.Warn(ex, "GetColumnCount: Failed to get column count remotely for GcMultiRow.");
                return 0;
            }
        }

        /// <summary>
        /// Gets the GC control row count.
        /// </summary>
        /// <returns>Row count.</returns>
        public int GetRowCount()
        {
            try
            {
                var assemblyName = WinFormsCoreUtil.GetTaskResultOrThrow<string>(Wfe.Proxy.GetControlAssembly(Wfe.Handle));

                var res = WinFormsCoreUtil.GetTaskResultOrThrow<object>(Wfe.Proxy.InvokeRemotely(
                    Wfe.Handle,
                    assemblyName,
                    GcMultiRowTypeName,
                    "GetRowCount",
                    null,
                    DefaultTimeout));

                return res != null ? Convert.ToInt32(res) : 0;
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "GetRowCount: Failed to get row count remotely for GcMultiRow.");
                return 0;
            }
        }

        /// <summary>
        /// Gets the number of column header sections.
        /// </summary>
        /// <returns>Section count, or 0 on error.</returns>
        public int GetColumnHeaderSectionCount()
        {
            try
            {
                var assemblyName = WinFormsCoreUtil.GetTaskResultOrThrow<string>(Wfe.Proxy.GetControlAssembly(Wfe.Handle));

                var res = WinFormsCoreUtil.GetTaskResultOrThrow<object>(Wfe.Proxy.InvokeRemotely(
                    Wfe.Handle,
                    assemblyName,
                    GcMultiRowTypeName,
                    "GetColumnHeaderSectionCount",
                    null,
                    DefaultTimeout));

                // Zero header sections also means no GetColumnHeaderCellCount calls are worth
                // making.
                return res != null ? Convert.ToInt32(res) : 0;
            }
            catch (Exception ex)
            {
                logger.Debug(ex, "GetColumnHeaderSectionCount failed");
                return 0;
            }
        }

        /// <summary>
        /// Gets the number of column footer sections.
        /// </summary>
        /// <returns>Section count, or 0 on error.</returns>
        public int GetColumnFooterSectionCount()
        {
            try
            {
                var assemblyName = WinFormsCoreUtil.GetTaskResultOrThrow<string>(Wfe.Proxy.GetControlAssembly(Wfe.Handle));

                var res = WinFormsCoreUtil.GetTaskResultOrThrow<object>(Wfe.Proxy.InvokeRemotely(
                    Wfe.Handle,
                    assemblyName,
                    GcMultiRowTypeName,
                    "GetColumnFooterSectionCount",
                    null,
                    DefaultTimeout));

                return res != null ? Convert.ToInt32(res) : 0;
            }
            catch (Exception ex)
            {
                logger.Debug(ex, "GetColumnFooterSectionCount failed");
                return 0;
            }
        }

        /// <summary>
        /// Gets the number of cells in a column header section.
        /// </summary>
        /// <param name="sectionIndex">The section index.</param>
        /// <returns>Cell count, or 0 on error.</returns>
        public int GetColumnHeaderCellCount(int sectionIndex)
        {
            try
            {
                var assemblyName = WinFormsCoreUtil.GetTaskResultOrThrow<string>(Wfe.Proxy.GetControlAssembly(Wfe.Handle));

                var res = WinFormsCoreUtil.GetTaskResultOrThrow<object>(Wfe.Proxy.InvokeRemotely(
                    Wfe.Handle,
                    assemblyName,
                    GcMultiRowTypeName,
                    "GetColumnHeaderCellCount",
                    new object[] { sectionIndex },
                    DefaultTimeout));

                // sectionIndex is passed through unchecked; an out-of-range index surfaces only as
                // a remote failure and a result of 0.
                return res != null ? Convert.ToInt32(res) : 0;
            }
            catch (Exception ex)
            {
                logger.Debug(ex, $"GetColumnHeaderCellCount({sectionIndex}) failed");
                return 0;
            }
        }

        /// <summary>
        /// Gets the number of cells in a column footer section.
        /// </summary>
        /// <param name="sectionIndex">The section index.</param>
        /// <returns>Cell count, or 0 on error.</returns>
        public int GetColumnFooterCellCount(int sectionIndex)
        {
            try
            {
                var assemblyName = WinFormsCoreUtil.GetTaskResultOrThrow<string>(Wfe.Proxy.GetControlAssembly(Wfe.Handle));

                var res = WinFormsCoreUtil.GetTaskResultOrThrow<object>(Wfe.Proxy.InvokeRemotely(
                    Wfe.Handle,
                    assemblyName,
                    GcMultiRowTypeName,
                    "GetColumnFooterCellCount",
                    new object[] { sectionIndex },
                    DefaultTimeout));

                return res != null ? Convert.ToInt32(res) : 0;
            }
            catch (Exception ex)
            {
                logger.Debug(ex, $"GetColumnFooterCellCount({sectionIndex}) failed");
                return 0;
            }
        }

        /// <summary>
        /// Checks whether the grid has row header cells.
        /// </summary>
        /// <returns>True if row headers are visible.</returns>
        public bool HasRowHeaders()
        {
            try
            {
                var assemblyName = WinFormsCoreUtil.GetTaskResultOrThrow<string>(Wfe.Proxy.GetControlAssembly(Wfe.Handle));

                var res = WinFormsCoreUtil.GetTaskResultOrThrow<object>(Wfe.Proxy.InvokeRemotely(
                    Wfe.Handle,
                    assemblyName,
                    GcMultiRowTypeName,
                    "HasRowHeaders",
                    null,
                    DefaultTimeout));

                // A null result or any failure reads as "no row headers".
                return res != null && Convert.ToBoolean(res);
            }
            catch (Exception ex)
            {
                logger.Debug(ex, "HasRowHeaders check failed");
                return false;
            }
        }

        /// <summary>
        /// Gets the runtime token values.
        /// </summary>
        /// <returns>The token value.</returns>
        protected override object[] GetRuntimeTokenValues()
        {
            // The grid's token is only the window handle plus a fixed tag, so two grid wrappers
            // over the same handle compare as the same element.
            return new object[] { Wfe.Handle, "GcMultiRowItem" };
        }
    }
}
