/*
 * Exposes the up and down buttons of a Qt spin box widget as separate button elements. Each one is
 * built from a glue rule execution state, the spin box's widget element and a SpinBoxButtonKind.
 * Enabled, focus and geometry are read from widget properties on each access, and validity from
 * the Win32 handle captured at construction. The buttons are read-only: they report a label, are
 * never pressed, and throw on actions and attribute writes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;
using _Role_ = Ranorex.Core.Role;
using Ranorex.Core.WinApi;
using Ranorex.QtInjector;

namespace Ranorex.Plugin
{
    public class QtSpinBoxElement:FlavorElement
    {
        private readonly GlueRuleExecutionState state;
        private readonly IntPtr                 sbHandle;
        private readonly QtWidgetFlavorElement  SpinBoxElement;
        private readonly SpinBoxButtonKind      kind;
        public QtSpinBoxElement(GlueRuleExecutionState state, QtWidgetFlavorElement SpinBoxElement, SpinBoxButtonKind kind) : base("win32")
        {
            this.state       = state;
            this.SpinBoxElement = SpinBoxElement;
            this.kind=kind;

            // The handle is taken from the rule's source element and dereferenced directly, so
            // that element must have a Win32 equivalent.
            Win32FlavorElement win32Element = state.SourceFlavorElement.AsEquivalentWin32FlavorElement();
            sbHandle         = win32Element.Handle;
        }

        public override bool Enabled {
            get {
                // A failed property read reports the button as enabled; HasFocus falls back to
                // false instead.
                try { return SpinBoxElement.GetWidgetProp<bool>("#enabled"); }
                catch (Exception) { return true; }
            }
        }
        public override bool HasFocus {
            get {
                try { return SpinBoxElement.GetWidgetProp<bool>("#hasfocus"); }
                catch (Exception) { return false; }
            }
        }
        public override Rectangle ElementRectangle
        {
            get
            {
                // The buttons are stacked at the right edge, Up on top and Down directly beneath
                // it. Example: rect 120x24 with arrow 16x12 gives Up (104,0,16,12) and Down
                // (104,12,16,12). Exceptions from these reads are not caught.
                Rectangle rect = SpinBoxElement.GetWidgetProp<Rectangle>("#rect");
                Rectangle buttonRect = SpinBoxElement.GetWidgetProp<Rectangle>("#qspinboxararrow");
                
                Rectangle result=rect;
                
                if(kind==SpinBoxButtonKind.Up)
                    result = new Rectangle(rect.Width-buttonRect.Width, 0, buttonRect.Width, buttonRect.Height);
                else if(kind==SpinBoxButtonKind.Down)
                    result = new Rectangle(rect.Width-buttonRect.Width, buttonRect.Height, buttonRect.Width, buttonRect.Height);
                
                return result;
                }
        }
        
        /// <summary>
        /// Valid only checks whether the captured window handle still names a window.
        /// </summary>
        public override bool Valid => Win32.IsWindow(sbHandle);
        public override bool Visible => true;
        public override bool IsClientRectangle => true;
        public override bool EnsureVisible()
        {
            return false;
        }
        public override void Focus()
        { }

        public override LinkedList<FlavorElement>? GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.None;
            return new LinkedList<FlavorElement>();
        }
        public override void GetElementCapabilities(Element parent, out _Role_ role, out string[] capabilities, out string preferredCap)
        {
            // Every kind maps to Button.
            if(kind==SpinBoxButtonKind.Up)
                role=_Role_.Button;
            else if(kind==SpinBoxButtonKind.Down)
                role=_Role_.Button;
            else role=_Role_.Button;
            capabilities = new string[0];
            preferredCap = null;
        }

        public override object GetAttributeValue(Element element, string name)
        {
            if (name == "text")
            {
                // The text is Up or Down by kind; any other kind, and any other attribute name
                // except pressed, yields null.
                if(kind==SpinBoxButtonKind.Up)
                    return "Up";
                if(kind==SpinBoxButtonKind.Down)
                    return "Down";
            }
            else if (name == "pressed")
            {
                return false;
            }
            return null;
        }

        public override object InvokeAction(Element element, string name, object[] args)
        {
            throw new NotSupportedException("TODO Add basic InvokeAction support");
        }
        public override void SetAttributeValue(Element element, string name, object value)
        {
            throw new NotSupportedException("TODO Add basic InvokeAction support");
        }

        protected override object[] GetRuntimeTokenValues()
        {
            // The spbutton tag separates these tokens from scroll bar parts, which use the same
            // handle-and-kind layout.
            return [this.sbHandle, this.kind, "spbutton"];
        }

    }
}
