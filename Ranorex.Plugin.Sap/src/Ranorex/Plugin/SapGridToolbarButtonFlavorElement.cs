/*
 * Wraps one button of an SAP GuiGridView toolbar, addressed by its position index, as a Ranorex
 * button or separator element. Its bounds come from a rectangle relative to the grid, supplied at
 * construction and shifted by the grid's screen position on each read. Enabled state, checked
 * state, text, icon, tooltip and type are read live from the grid by index, and pressing looks up
 * the button's id and passes it to PressToolbarButton.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{   
    /// <summary>
    /// SAP FlavorElement instance representing a GridView toolbar button.
    /// </summary>
    public class SapGridToolbarButtonFlavorElement : FlavorElement
    {
        private readonly Interop.SAPFEWSELib.GuiGridView grid;
        private readonly int index;
        /// <summary>
        /// Grid-relative bounds computed by the creator; this class never recomputes them, so they
        /// stay as given at construction.
        /// </summary>
        private readonly Rectangle calcClientRect;

        internal SapGridToolbarButtonFlavorElement(Interop.SAPFEWSELib.GuiGridView grid, int index, Rectangle calcClientRect)
            : base("sap")
        { 
            this.grid = grid;
            this.index = index;
            this.calcClientRect = calcClientRect;
        }

        /// <inheritdoc/>
        public override Rectangle ElementRectangle
        {
            get
            {
                try
                {
                    Rectangle r = calcClientRect;
                    // Rectangle is a value type, so offsetting the local copy leaves the stored
                    // rectangle unchanged between reads.
                    r.Offset(grid.ScreenLeft, grid.ScreenTop);

                    return r;
                }
                catch (Exception)
                {
                    return Rectangle.Empty;
                }
            }
        }

        /// <inheritdoc/>
        public override bool Valid
        {
            // Validity depends only on the grid having a non-zero window handle.
            get
            { return grid.Handle != 0; }
        }

        /// <inheritdoc/>
        public override bool IsClientRectangle 
        { 
            get { return false; } 
        }

        /// <inheritdoc/>
        public override bool Visible
        {
            get
            {
                return true;
            }
        }

        /// <inheritdoc/>
        public override bool HasFocus
        {
            get
            {
                return false; 
            }
        }

        /// <inheritdoc/>
        public override bool Enabled
        {
            get {
                try
                {
                    // A non-zero result means enabled; exceptions report disabled.
                    return grid.GetToolbarButtonEnabled(index) != 0; 
                }
                catch (Exception) { }
                return false;
            }
        }

        /// <inheritdoc/>
        public override void GetElementCapabilities(Element parent, out Role role, out String[] capabilities, out String preferredCap)
        {
            // The type string decides the role: exactly "Separator" gives a separator, and any
            // other type gives a button.
            bool isSeparator = grid.GetToolbarButtonType(index) == "Separator";
            role = isSeparator ? Role.Separator : Role.Button;
            preferredCap = isSeparator ? "separator" : "button";
            capabilities = new String[] { "sapitem" };
        }
        
        /// <inheritdoc/>
        public override object GetAttributeValue(Element element, string name)
        {
            if (name == "text")
            {
                var result = grid.GetToolbarButtonText(index);
                // When the text is null or empty, the button id is reported as the text instead.
                if (String.IsNullOrEmpty(result))
                {
                    result = grid.GetToolbarButtonId(index);
                }
                return result;
            }
            if (name == "pressed")
            {
                return false;
            }
            if (name == "state")
            {
                // Any non-zero checked value reports "Checked".
                return grid.GetToolbarButtonChecked(index) == 0 ? "Unchecked" : "Checked";
            }
            if (name == "icon")
            {
                return EmptyToNull(grid.GetToolbarButtonIcon(index));
            }
            if (name == "tooltip")
            {
                return EmptyToNull(grid.GetToolbarButtonTooltip(index));
            }
            if (name == "type")
            {
                return grid.GetToolbarButtonType(index);
            }
            if (name == "itemid")
            {
                // The id is trimmed of surrounding whitespace, and a null id stays null.
                return SafeTrim(grid.GetToolbarButtonId(index));
            }
            return null;
        }

        /// <inheritdoc/>
        public override void SetAttributeValue(Element element, string name, object value)
        {

        }
        
        /// <inheritdoc/>
        public override bool EnsureVisible()
        {
            return true;
        }

        /// <inheritdoc/>
        public override void Focus()
        {
        }
        
        /// <inheritdoc/>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.None;
            return null;
        }
        
        /// <inheritdoc/>
        public override object InvokeAction(Element element, string name, object[] args)
        {
            if (name == "press")
            {
                // Pressing goes by the button id, fetched at the moment of the call, rather than
                // by index.
                grid.PressToolbarButton(grid.GetToolbarButtonId(index));
            }
            return null;
        }
        
        /// <inheritdoc />
        protected override object[] GetRuntimeTokenValues()
        {
            // Identifies the button by its index alone.
            return new object[] { "saptbbutton", index};
        }
        /// <summary>
        /// Maps null and empty strings to null and passes every other string through.
        /// </summary>
        private string EmptyToNull(string v)
        {
            if (String.IsNullOrEmpty(v))
            {
                return null;
            }
            return v;
        }
        /// <summary>
        /// Trims surrounding whitespace and passes null through.
        /// </summary>
        private string SafeTrim(string v)
        {
            if (v == null)
            {
                return null;
            }
            return v.Trim();
        }
    }
}
