using System;
using System.Drawing;
using Ranorex.Core;
using Ranorex.DelphiInjector;

namespace Ranorex.Plugin
{
    public partial class DelphiFlavorElement
    {
        /// <summary>
        /// The role that the injector reports for the control.
        /// </summary>
        internal RoleType Role
        {
            get { return DelphiElement.Role; }
        }

        /// <summary>
        /// The row of a sub-item (cell, list or tree item) within its parent.
        /// </summary>
        internal long Row
        {
            get { return DelphiElement.Row; }
        }

        protected override object[] GetRuntimeTokenValues()
        {
            return new object[] { InvokeHwnd, RemoteObjPtr, DelphiElement.Role, DelphiElement.Row, DelphiElement.Column };
        }

        /// <summary>
        /// Values of the native window are used only when a window of its own backs the element.
        /// </summary>
        private bool UseWin32()
        {
            return win32FlavorElement != null;
        }

        /// <summary>
        /// The native window's rectangle where a window backs the element, else the bounds the
        /// injector reports.
        /// </summary>
        private Rectangle InternalGetElementRectangle()
        {
            if (UseWin32())
            {
                return win32FlavorElement.ElementRectangle;
            }
            var options = FetchOptionsFactory.Get(this, DelphiElement);
            var rect = Proxy.GetElementRectangle(InvokeHwnd, RemoteObjPtr, options);
            if (rect.HasError)
            {
                logger.Debug("Could not get element rectangle: " + rect.ErrorMessage);
                return Rectangle.Empty;
            }
            return new Rectangle(rect.Value.Left, rect.Value.Top, rect.Value.Width, rect.Value.Height);
        }

        /// <summary>
        /// The attributes that the injector's description of the control answers without a remote call.
        /// </summary>
        protected virtual object GetDelphiValue(Element element, string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "name": return DelphiElement.Name;
                case "type": return DelphiElement.Type;
                case "fulltype": return DelphiElement.FullType;
                case "fulltypelineage": return DelphiElement.FullTypeLineage;
            }
            return null;
        }

        /// <summary>
        /// Row and column of table cells and items; Item1 tells whether the name was answered here.
        /// </summary>
        private Tuple<bool, object> InternalGetTableValue(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "row": return Tuple.Create(true, (object)DelphiElement.Row);
                case "column": return Tuple.Create(true, (object)DelphiElement.Column);
            }
            return Tuple.Create(false, (object)null);
        }
    }
}
