/*
 * Converts one SAP GUI component into the typed interfaces the plugin asks for and keeps each
 * successful conversion. Get<T> tests T against a fixed list of fifteen interface types; on a
 * match it casts the component with as, stores the result in that type's field and returns it.
 * Fields are filled lazily, all from the one component given to the constructor. Cast failures and
 * COM errors turn into null, as does any type outside the list.
 */
using System;
using System.Runtime.InteropServices;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Provides a cache for typed wrappers for a sap component. 
    /// </summary>
    internal class SapInstanceCache
    {
        /// <summary>
        /// The single component every wrapper is cast from; it is never replaced.
        /// </summary>
        private readonly Interop.SAPFEWSELib.GuiVComponent _comp;

        /// <summary>
        /// One field per supported interface; null means either not yet requested or the component
        /// does not implement that interface.
        /// </summary>
        private Interop.SAPFEWSELib.GuiButton _guiButton;
        private Interop.SAPFEWSELib.GuiCheckBox _guiCheckbox;
        private Interop.SAPFEWSELib.GuiRadioButton _guiRadioButton;
        private Interop.SAPFEWSELib.GuiComboBox _guiComboBox;
        private Interop.SAPFEWSELib.GuiTab _guiTab;
        private Interop.SAPFEWSELib.GuiTabStrip _guiTabStrip;
        private Interop.SAPFEWSELib.GuiTextedit _guiTextedit;
        private Interop.SAPFEWSELib.GuiTextField _guiTextField;
        private Interop.SAPFEWSELib.GuiCTextField _guiCTextField;
        private Interop.SAPFEWSELib.GuiMenu _guiMenu;
        private Interop.SAPFEWSELib.GuiScrollbar _guiScrollbar;
        private Interop.SAPFEWSELib.GuiScrollContainer _guiScrollContainer;
        private Interop.SAPFEWSELib.GuiUserArea _guiUserArea;
        private Interop.SAPFEWSELib.GuiCalendar _guiCalendar;
        private Interop.SAPFEWSELib.GuiOkCodeField _guiOkCodeField;

        /// <summary>
        /// Only stores the component; no cast is made until Get is called.
        /// </summary>
        internal SapInstanceCache(Interop.SAPFEWSELib.GuiVComponent comp)
        {
            _comp = comp;
        }

        /// <summary>
        /// Gets a typed wrapper for the sap component.
        /// </summary>
        /// <typeparam name="T">The type of the wrapper.</typeparam>
        /// <returns>The value, or <c>null</c> if the type is not supported.</returns>
        public T Get<T>() where T : class
        {
            try
            {
                if (typeof(T) == typeof(Interop.SAPFEWSELib.GuiButton))
                {
                    // A failed cast leaves the field null, so for a component lacking the
                    // interface the cast is attempted again on every call; only successful casts
                    // are reused.
                    if (_guiButton == null)
                        _guiButton = _comp as Interop.SAPFEWSELib.GuiButton;

                    // The field already has type T in this branch, so this conversion only
                    // satisfies the generic return type and cannot turn a non-null field into
                    // null.
                    return _guiButton as T;
                }

                if (typeof(T) == typeof(Interop.SAPFEWSELib.GuiCheckBox))
                {
                    if (_guiCheckbox == null)
                        _guiCheckbox = _comp as Interop.SAPFEWSELib.GuiCheckBox;

                    return _guiCheckbox as T;
                }

                if (typeof (T) == typeof (Interop.SAPFEWSELib.GuiRadioButton))
                {
                    if (_guiRadioButton == null)
                        _guiRadioButton = _comp as Interop.SAPFEWSELib.GuiRadioButton;

                    return _guiRadioButton as T;
                }

                if (typeof(T) == typeof(Interop.SAPFEWSELib.GuiComboBox))
                {
                    if (_guiComboBox == null)
                        _guiComboBox = _comp as Interop.SAPFEWSELib.GuiComboBox;

                    return _guiComboBox as T;
                }

                if (typeof(T) == typeof(Interop.SAPFEWSELib.GuiTab))
                {
                    if (_guiTab == null)
                        _guiTab = _comp as Interop.SAPFEWSELib.GuiTab;

                    return _guiTab as T;
                }

                if (typeof(T) == typeof(Interop.SAPFEWSELib.GuiTabStrip))
                {
                    if (_guiTabStrip == null)
                        _guiTabStrip = _comp as Interop.SAPFEWSELib.GuiTabStrip;

                    return _guiTabStrip as T;
                }

                if (typeof(T) == typeof(Interop.SAPFEWSELib.GuiTextedit))
                {
                    if (_guiTextedit == null)
                        _guiTextedit = _comp as Interop.SAPFEWSELib.GuiTextedit;

                    return _guiTextedit as T;
                }

                if (typeof(T) == typeof(Interop.SAPFEWSELib.GuiTextField))
                {
                    if (_guiTextField == null)
                        _guiTextField = _comp as Interop.SAPFEWSELib.GuiTextField;

                    return _guiTextField as T;
                }

                if (typeof(T) == typeof(Interop.SAPFEWSELib.GuiCTextField))
                {
                    if (_guiCTextField == null)
                        _guiCTextField = _comp as Interop.SAPFEWSELib.GuiCTextField;

                    return _guiCTextField as T;
                }

                if (typeof(T) == typeof(Interop.SAPFEWSELib.GuiMenu))
                {
                    if (_guiMenu == null)
                        _guiMenu = _comp as Interop.SAPFEWSELib.GuiMenu;

                    return _guiMenu as T;
                }

                if (typeof(T) == typeof(Interop.SAPFEWSELib.GuiScrollContainer))
                {
                    if (_guiScrollContainer == null)
                        _guiScrollContainer = _comp as Interop.SAPFEWSELib.GuiScrollContainer;

                    return _guiScrollContainer as T;
                }

                if (typeof(T) == typeof(Interop.SAPFEWSELib.GuiScrollbar))
                {
                    if (_guiScrollbar == null)
                        _guiScrollbar = _comp as Interop.SAPFEWSELib.GuiScrollbar;

                    return _guiScrollbar as T;
                }

                if (typeof(T) == typeof(Interop.SAPFEWSELib.GuiUserArea))
                {
                    if (_guiUserArea == null)
                        _guiUserArea = _comp as Interop.SAPFEWSELib.GuiUserArea;

                    return _guiUserArea as T;
                }

                if (typeof(T) == typeof(Interop.SAPFEWSELib.GuiCalendar))
                {
                    if (_guiCalendar == null)
                        _guiCalendar = _comp as Interop.SAPFEWSELib.GuiCalendar;

                    return _guiCalendar as T;
                }

                if (typeof (T) == typeof (Interop.SAPFEWSELib.GuiOkCodeField))
                {
                    if (_guiOkCodeField == null)
                        _guiOkCodeField = _comp as Interop.SAPFEWSELib.GuiOkCodeField;

                    return _guiOkCodeField as T;
                }

                // A T outside the list gets null, since T is constrained to reference types.
                return default(T);
            }
            catch (InvalidCastException)
            {
                // An InvalidCastException or COMException raised during a cast is reported as
                // null, the same result as an unsupported type, and does not reach the caller.
                return default(T);
            }
            catch (COMException)
            {
                return default(T);
            }
        }
    }
}
