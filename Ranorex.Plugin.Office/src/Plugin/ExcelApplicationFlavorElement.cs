/*
 * Wraps the top-level Excel window as a Win32-based flavor element and adds Excel behavior on top
 * of ExcelWin32FlavorElement. For form elements, attribute reads and the application-object action
 * are answered from the ExcelApp object; everything else falls through to the base class. A point
 * lookup takes the base Win32 lineage and cuts it at the first EXCEL7 window. That window is
 * replaced by an ExcelWorkbookFlavorElement, which then extends the lineage below itself.
 * Capability queries add the Excel application capability to whatever the base reports.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;
using Ranorex.Core.WinApi;
using static Ranorex.Core.Constants;
using Ranorex.Core.Testing;
using static Ranorex.Core.Util;

namespace Ranorex.Plugin
{
    /// <summary>
    ///  Represents the excelapplication. The excel applicaton is the window containing all workbooks.
    /// </summary>
    /// <seealso cref="ExcelWorkbookFlavorElement"/>
    public class ExcelApplicationFlavorElement : ExcelWin32FlavorElement
    {
        #region Constructors
        /// <summary>
        /// Instantiates a new ExcelApplicationFlavorElement.
        /// </summary>
        /// <param name="handle">The handle.</param>
        public ExcelApplicationFlavorElement(IntPtr handle)
            : base(handle)
        {
        }
        #endregion

        #region FlavorElement Members
        /// <inheritdoc/>
        public override bool CanReplace(FlavorElement elem)
        {
            // Two elements are interchangeable when the other one resolves to a Win32 element on
            // the same native window handle; otherwise the base rules decide.
            var win32FlavorElem = elem.AsEquivalentWin32FlavorElement();
            if(win32FlavorElem != null && win32FlavorElem.Handle == Handle)
            {
                return true;
            }

            return base.CanReplace(elem);
        }

        /// <inheritdoc/>
        public override object GetAttributeValue(Core.Element element, string name)
        {
            // Only form elements get the Excel application attributes; other roles, and form
            // attributes not named in the switch, fall through to the base lookup below.
            if(element.Role == Role.Form)
            {
                // The reads run inside an en-US culture scope, which the using block disposes
                // before any value is returned.
                using(new EnUsCultureContext())
                {
                    switch(name)
                    {
                        case "caption":
                            return ExcelApp.Caption;
                        case "name":
                            return ExcelApp.Name;
                        case "ready":
                            {
                                // Ready is read late-bound through reflection, and any exception
                                // from that read is reported as false instead of propagating.
                                try
                                {
                                    return OfficePlugin.GetObjectBoolProp(ExcelApp, "Ready");
                                }
                                catch
                                {
                                    return false;
                                }
                            }
                        case "version":
                            return ExcelApp.Version;
                    }
                }
            }

            return base.GetAttributeValue(element, name);
        }

        /// <inheritdoc/>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            // The base lineage is walked from its first node, and each node must be a
            // Win32FlavorElement or the cast below throws.
            var result = base.GetChildLineageFromPoint(screenLocation, out refineMode);
            var childLineage = new LinkedList<FlavorElement>();

            ExcelWorkbookFlavorElement wbElem = null;

            for(LinkedListNode<FlavorElement> node = result.First; node != null; node = node.Next)
            {
                var win32Elem = (Win32FlavorElement)node.Value;

                // the workbook window
                if(win32Elem.ClassName == "EXCEL7")
                {
                    // Example: a base lineage [A, EXCEL7 window, B] becomes [A, workbook element]
                    // here, and B is dropped in favor of whatever the workbook itself finds at the
                    // point.
                    wbElem = new ExcelWorkbookFlavorElement(win32Elem.Handle, win32Elem.Text);
                    childLineage.AddLast(wbElem);

                    // start collecting child elements of the worksheet
                    break;
                }
                childLineage.AddLast(node.Value);
            }

            if(wbElem != null)
            {
                // When a workbook was found, its own lookup supplies the deeper elements and also
                // overwrites refineMode, so the caller sees the workbook's mode rather than the
                // base one; a null or empty result adds nothing.
                var additionalChildren = wbElem.GetChildLineageFromPoint(screenLocation, out refineMode);
                if(additionalChildren != null && additionalChildren.Count > 0)
                {
                    foreach(var additionalChild in additionalChildren)
                    {
                        childLineage.AddLast(additionalChild);
                    }
                }
            }

            return childLineage;
        }

        /// <inheritdoc/>
        public override void GetElementCapabilities(Core.Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            // The base capabilities are copied into a list so one more entry can be appended,
            // while the role and preferred capability stay as the base set them.
            base.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);

            var caps = new List<String>();
            foreach(var cap in capabilities)
            {
                caps.Add(cap);
            }

            // This is the lowercase capability name, the same key that OfficePlugin maps to the
            // ExcelApplication adapter type.
            caps.Add(OfficePlugin.ExcelAppCapabilityName);

            capabilities = caps.ToArray();
        }

        /// <inheritdoc/>
        public override object InvokeAction(Core.Element element, string name, object[] args)
        {
            // The comparison is case-sensitive, so only the all-lowercase form of
            // GetExcelApplicationObject is answered here, and any other action name goes to the
            // base class.
            if(name == "getexcelapplicationobject")
            {
                return ExcelApp;
            }

            return base.InvokeAction(element, name, args);
        }
        #endregion
    }
}
