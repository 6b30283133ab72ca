/*
 * Exposes the two arrow buttons and the thumb of a Qt scroll bar widget as separate child
 * elements. Each one is built from a glue rule execution state, the scroll bar's widget element
 * and a ScrollBarButtonKind. Geometry is computed on every read from the widget's #rect and
 * #qscrollbararrow properties and its orientation attribute. Validity rests only on the Win32
 * handle captured at construction. The parts are read-only: they report a role and a text label,
 * always claim to be enabled, visible and not pressed, and throw on actions and attribute writes.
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
    //High level wrapper for the arrow buttons and thumb of the QtWidgetFlavorElement ScrollBar
    public class QtScrollBarElement:FlavorElement
    {
        private readonly GlueRuleExecutionState state;
        private readonly IntPtr                 sbHandle;
        private readonly QtWidgetFlavorElement  scrollBarElement;
        private readonly ScrollBarButtonKind    kind;
        public QtScrollBarElement(GlueRuleExecutionState state, QtWidgetFlavorElement scrollBarElement, ScrollBarButtonKind kind) : base("win32")
        {
            this.state       = state;
            this.scrollBarElement = scrollBarElement;
            this.kind=kind;
            // The handle is taken from the rule's source element, not from scrollBarElement; the
            // result is dereferenced directly, so the source element must have a Win32 equivalent.
            Win32FlavorElement win32Element = state.SourceFlavorElement.AsEquivalentWin32FlavorElement();
            sbHandle         = win32Element.Handle;
        }

        public override bool Enabled => true;
        public override bool HasFocus => false;
        public override Rectangle ElementRectangle
        {
            get
            {
                // Any exception while reading properties, including a non-string orientation
                // making Equals fail, yields Rectangle.Empty.
                try
                {
                    var element = state.SourceElement as Element;
                    String orientation=scrollBarElement.GetAttributeValue(element,"orientation") as String;
                    // Only the size of rect is used, so every part's rectangle starts from 0,0
                    // rather than from rect's location, consistent with IsClientRectangle being
                    // true.
                    Rectangle rect = scrollBarElement.GetWidgetProp<Rectangle>("#rect");
                    Rectangle buttonRect = scrollBarElement.GetWidgetProp<Rectangle>("#qscrollbararrow");
                    
                    int buttonSize=0;
                    // thumbPosition stays 0, so the thumb span is the whole track between the two
                    // arrows.
                    int thumbPosition=0;
                    //According to https://github.com/qt/qtbase/blob/ebb7ba014f676046893b374e97a12fc465866d47/src/widgets/styles/qcommonstyle.cpp#L4932
                    //Both Arrow Buttons are squares
                    Rectangle result=rect;
                    
                    // Horizontal example: rect 200x16 with arrow width 16 gives LeftArrow
                    // (0,0,16,16), Thumb (16,0,168,16) and RightArrow (184,0,16,16). The arrow
                    // squares use the bar's height; the thumb's start uses the arrow rectangle's
                    // width.
                    if (orientation.Equals("Horizontal") ) 
                    {buttonSize= buttonRect.Width;
                            if(kind==ScrollBarButtonKind.LeftArrow)
                                result = new Rectangle(0, 0, rect.Height, rect.Height);
                            else if(kind==ScrollBarButtonKind.Thumb)
                                result = new Rectangle(thumbPosition+buttonSize, 0, rect.Width-thumbPosition-buttonSize-rect.Height, rect.Height);
                            else if(kind==ScrollBarButtonKind.RightArrow)
                                result = new Rectangle(rect.Width-rect.Height, 0, rect.Height, rect.Height);
                    }
                    else{//Vertical
                        // Vertical bars use the bar width as the arrow side and lay the parts out
                        // along Y. LeftArrow is the top arrow and RightArrow the bottom one. Any
                        // other kind keeps the full rect.
                        buttonSize= buttonRect.Width;
                        if(kind==ScrollBarButtonKind.LeftArrow)
                            result = new Rectangle(0, 0, rect.Width, rect.Width);
                        else if(kind==ScrollBarButtonKind.Thumb)
                            result = new Rectangle(0, thumbPosition+buttonSize, rect.Width, rect.Height-thumbPosition-buttonSize-rect.Width);
                        else if(kind==ScrollBarButtonKind.RightArrow)
                            result = new Rectangle(0, rect.Height-rect.Width, rect.Width, rect.Width);
                    }
                    return result;
                }
                catch (Exception) { return Rectangle.Empty; }
            }
        }
        
        /// <summary>
        /// Valid only checks whether the captured window handle still names a window, not whether
        /// the scroll bar widget exists.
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
            // The thumb is an Indicator; both arrows and any other kind are Buttons.
            if(kind==ScrollBarButtonKind.Thumb)
                role=_Role_.Indicator;
            else 
                role=_Role_.Button;
            capabilities = new string[0];
            preferredCap = null;
        }

        public override object GetAttributeValue(Element element, string name)
        {
            if (name == "text")
            {
                var elementx = state.SourceElement as Element;
                String orientation=scrollBarElement.GetAttributeValue(elementx,"orientation") as String;
                
                // Labels follow orientation: Vertical gives Up, Thumb and Down, and any other
                // orientation gives Left, Thumb and Right. An unknown kind falls through to null.
                if (orientation.Equals("Vertical"))
                {
                    if(kind==ScrollBarButtonKind.LeftArrow)
                        return "Up";
                    if(kind==ScrollBarButtonKind.Thumb)
                        return "Thumb";
                    if(kind==ScrollBarButtonKind.RightArrow)
                        return "Down";
                }
                else
                {
                    if(kind==ScrollBarButtonKind.LeftArrow)
                        return "Left";
                    if(kind==ScrollBarButtonKind.Thumb)
                        return "Thumb";
                    if(kind==ScrollBarButtonKind.RightArrow)
                        return "Right";
                }
            }
            else if (name == "pressed")
            {
                // pressed is always false because no press state is tracked.
                return false;
            }

            return null;

        }
        public override object InvokeAction(Element element, string name, object[] args)
        {
            throw new NotSupportedException("The operation is not supported.");
        }
        public override void SetAttributeValue(Element element, string name, object value)
        {
            throw new NotSupportedException("The operation is not supported.");
        }
        protected override object[] GetRuntimeTokenValues()
        {
            // The token combines the window handle, the part kind and an sbbutton tag, so each
            // part of one scroll bar gets its own identity.
            return [this.sbHandle, this.kind, "sbbutton"];
        }

    }
}
