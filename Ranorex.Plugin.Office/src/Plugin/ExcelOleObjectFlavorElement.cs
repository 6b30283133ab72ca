/*
 * Exposes an OLE object embedded in an Excel shape as a leaf element whose data comes from the
 * Excel interop OLEObject, which is reached through the owning shape on each access. Its bounds
 * are the shape's size placed at the origin, it has no children, it supports only the
 * 'getoleobject' action and it rejects attribute writes. The static GetOleObjectAttributeValue
 * lookup also serves as the fallback for the MSAA variant. Runtime tokens are the workbook name,
 * the sheet name and the object name, captured once in the constructor.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;
using Ranorex.Core.WinApi;
using static Ranorex.Core.Constants;
using static Ranorex.Core.Util;

namespace Ranorex.Plugin
{
    /// <summary>
    ///  Represents the excel ole objects.
    /// </summary>
    public class ExcelOleObjectFlavorElement : FlavorElement
    {
        readonly ExcelShapeFlavorElement excelShapeElement;
        /// <summary>
        /// Captured at construction and returned unchanged by GetRuntimeTokenValues, so later
        /// renames are not reflected.
        /// </summary>
        readonly object[] runtimeTokenValues;

        #region Constructors
        /// <summary>
        /// Instantiates a new ExcelOleObjectFlavorElement.
        /// </summary>
        /// <param name="excelShapeElement">The shape holding the ole object.</param>
        public ExcelOleObjectFlavorElement(ExcelShapeFlavorElement excelShapeElement)
            : base(OfficeFlavor.FlavorName)
        {
            this.excelShapeElement = excelShapeElement;
            // Reads OleObject while constructing, so construction depends on the shape's OLE
            // object already being reachable.
            runtimeTokenValues = new object[]
            {
                excelShapeElement.WorkBook.Name,
                excelShapeElement.WorkSheet.Name,
                OleObject.Name
            };
        }
        #endregion

        public override Rectangle ElementRectangle
        {
            get
            {
                var result = excelShapeElement.ElementRectangle;
                // Keeps only the size and drops the shape's position; for example, a shape at
                // (120, 40) sized 200x80 yields (0, 0, 200, 80).
                result = new Rectangle(0, 0, result.Width, result.Height);
                return result;
            }
        }

        public override bool Enabled
        {
            get
            {
                using(new EnUsCultureContext())
                {
                    return OleObject.Enabled;
                }
            }
        }

        public override bool HasFocus
        {
            get { return excelShapeElement.HasFocus; }
        }

        public override bool IsClientRectangle
        {
            get { return true; }
        }

        public override bool Valid
        {
            get
            {
                using(new EnUsCultureContext())
                {
                    // True whenever the shape's OLE format yields a non-null object; an exception
                    // raised along that chain is not caught here.
                    return OleObject != null;
                }
            }
        }

        public override bool Visible
        {
            get { return OleObject.Visible; }
        }

        Microsoft.Office.Interop.Excel.OLEObject OleObject
        {
            get { return (Microsoft.Office.Interop.Excel.OLEObject)excelShapeElement.Shape.OLEFormat.Object; }
        }

        #region FlavorElement methods
        /// <inheritdoc/>
        public override Boolean EnsureVisible()
        {
            // OleObjects are by default always visible.
            return true;
        }

        /// <inheritdoc/>
        public override void Focus()
        {
            using(new EnUsCultureContext())
            {
                // Focuses the owning shape before activating the OLE object inside it.
                excelShapeElement.Focus();
                OleObject.Activate();
            }
        }

        /// <inheritdoc/>
        public override Object GetAttributeValue(Core.Element element, String name)
        {
            return GetOleObjectAttributeValue(name, OleObject);
        }

        /// <inheritdoc/>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            // Leaf element: no child lineage is returned for any point, and refinement is switched
            // off.
            refineMode = FindRefineMode.None;
            return new LinkedList<FlavorElement>();
        }

        /// <inheritdoc/>
        public override void GetElementCapabilities(Core.Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            // Reports only the Excel OLE object capability, whereas the MSAA variant adds it to
            // MSAA's list.
            role = Role.Unknown;
            capabilities = new []
            {
                OfficePlugin.ExcelOleObjectCapabilityName
            };

            preferredCap = OfficePlugin.ExcelOleObjectCapabilityName;
        }

        /// <inheritdoc/>
        public override Object InvokeAction(Core.Element element, String name, Object[] args)
        {
            if(name == "getoleobject")
            {
                return OleObject;
            }
            else
            {
                // Every action other than 'getoleobject' throws.
                throw new NotSupportedException("The operation is not supported.");
            }
        }

        /// <inheritdoc/>
        public override void SetAttributeValue(Core.Element element, String name, Object value)
        {
            // All attributes are read-only for this element.
            throw new NotSupportedException("The operation is not supported.");
        }
        #endregion

        /// <summary>
        /// Maps attribute names to OLEObject properties, and 'accessiblename' and 'objectname' both
        /// return Name. Unknown names return null, which the MSAA variant treats as not handled; an
        /// actual null property value looks the same to callers.
        /// </summary>
        internal static object GetOleObjectAttributeValue(string name, Microsoft.Office.Interop.Excel.OLEObject oLEObject)
        {
            using(new EnUsCultureContext())
            {
                switch(name)
                {
                    case "accessiblename":
                        {
                            return oLEObject.Name;
                        }
                    case "objectname":
                        {
                            return oLEObject.Name;
                        }
                    case "oletype":
                        {
                            return oLEObject.OLEType;
                        }
                    case "progid":
                        {
                            return oLEObject.progID;
                        }
                    case "sourcename":
                        {
                            return oLEObject.SourceName;
                        }
                    default:
                        break;
                }
            }

            return null;
        }

        /// <inheritdoc/>
        protected override object[] GetRuntimeTokenValues()
        {
            return runtimeTokenValues;
        }
    }
}
