/*
 * Wraps the MSAA accessible object of an OLE object embedded in an Excel shape, and fills gaps in
 * the MSAA data from the Excel interop OLEObject. The OleObject property re-reads the object from
 * the shape's OLEFormat on every access, so each member works on the shape's current state.
 * Attribute reads try MSAA first and fall back to the shared lookup in
 * ExcelOleObjectFlavorElement. The Excel OLE object capability is added to the MSAA capability
 * list so the ExcelOleObject adapter can bind.
 */
using System;
using System.Linq;
using Accessibility;
using Ranorex.Core;
using static Ranorex.Core.Constants;
using Ranorex.Core.Repository;
using static Ranorex.Core.Util;

namespace Ranorex.Plugin
{
    /// <summary>
    ///  Represents the excel ole objects.
    /// </summary>
    public class ExcelMsaaOleObjectFlavorElement : MsaaFlavorElement
    {
        /// <summary>
        /// Owning shape; the OLE object and the focus state are both reached through it.
        /// </summary>
        readonly ExcelShapeFlavorElement shapeElement;
        #region Constructors
        /// <summary>
        /// Instantiates a new ExcelMsaaOleObjectFlavorElement.
        /// </summary>
        /// <param name="excelShapeElement">The shape holding the ole object.</param>
        /// <param name="accessibleObject">The accessible object.</param>
        /// <param name="bucketInfo">The bucket info.</param>
        public ExcelMsaaOleObjectFlavorElement(ExcelShapeFlavorElement excelShapeElement, IAccessible accessibleObject, BucketInfo bucketInfo)
            : base(accessibleObject, Core.WinApi.Msaa.ChildIdSelf, bucketInfo)
        {
            shapeElement = excelShapeElement;
        }
        #endregion

        public override bool Enabled
        {
            get
            {
                using(new EnUsCultureContext())
                {
                    // Enabled comes from the Excel OLE object, not from MSAA state.
                    return OleObject.Enabled;
                }
            }
        }

        public override bool HasFocus
        {
            get
            {
                using(new EnUsCultureContext())
                {
                    // Focus state is taken from the owning shape rather than from MSAA.
                    return shapeElement.HasFocus;
                }
            }
        }

        Microsoft.Office.Interop.Excel.OLEObject OleObject => (Microsoft.Office.Interop.Excel.OLEObject)shapeElement.Shape.OLEFormat.Object;

        #region MsaaFlavorElement methods

        public override Boolean EnsureVisible()
        {
            // OleObjects are by default always visible.
            return true;
        }

        public override void Focus()
        {
            using(new EnUsCultureContext())
            {
                // Activates the OLE object directly; unlike ExcelOleObjectFlavorElement, it does
                // not focus the shape first.
                OleObject.Activate();
            }
        }

        public override Object GetAttributeValue(Core.Element element, String name)
        {
            Object buf = null;
            try
            {
                // get attribute values from msaa
                buf = base.GetAttributeValue(element, name);
            }
            catch (Exception ex)
            {
                logger.Warn(()=>"MsaaFlavorElement failed to get attribute value \n" + ex);
                // not supported in msaa
            }

            // A null from MSAA, whether returned or left after a caught exception, falls through
            // to the OLE object lookup, which itself yields null for unknown names.
            if (buf == null)
            {
                buf = ExcelOleObjectFlavorElement.GetOleObjectAttributeValue(name, OleObject);
            }
            return buf;
        }

        public override void GetElementCapabilities(Core.Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            base.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);

            // Appends rather than replaces, so the element keeps every MSAA capability and also
            // matches the Excel OLE object capability.
            var caps = new System.Collections.Generic.List<string>(capabilities) { OfficePlugin.ExcelOleObjectCapabilityName };

            capabilities = caps.ToArray();
        }

        public override Object InvokeAction(Core.Element element, String name, Object[] args)
        {
            if(name == "getoleobject")
            {
                return OleObject;
            }

            // Any other action is handled by the MSAA implementation.
            return base.InvokeAction(element, name, args);
        }
        #endregion

        static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
    }
}
