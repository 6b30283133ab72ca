/*
 * Exposes the title of an SAP GuiGridView as a Ranorex title bar element whose text is the grid's
 * Title. The element counts as visible only when that title is non-empty, and its bounds are then
 * placed above the first visible row using fixed offsets from the grid's screen position. It
 * always reports itself valid, never reports focus, and has no actions or writable attributes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{   
    /// <summary>
    /// SAP FlavorElement instance representing a Grid's title.
    /// </summary>
    public class SapGridTitleFlavorElement : FlavorElement
    {
        private readonly Interop.SAPFEWSELib.GuiGridView grid;
        
        internal SapGridTitleFlavorElement(Interop.SAPFEWSELib.GuiGridView grid) : base("sap")
        {
            this.grid = grid;
        }

        /// <inheritdoc/>
        public override Rectangle ElementRectangle
        {
            get
            {
                // Without a title there is nothing to locate, so an empty rectangle is returned,
                // matching Visible.
                if (String.IsNullOrEmpty(grid.Title))
                {
                    return Rectangle.Empty;
                }
                // Unlike the cell, row and column elements, this rectangle uses the grid's own
                // screen position and no container; Y is the first visible row's top minus a fixed
                // 54, and the height is fixed at 32. Example: a grid at screen top 100 whose first
                // visible row starts at 70 gives Y 116.
                return new Rectangle
                {
                    X = grid.ScreenLeft,
                    Width = grid.Width,
                    Y = grid.ScreenTop + grid.GetCellTop(grid.FirstVisibleRow, "") - 54,
                    Height = 32
                };
            }
        }

        /// <inheritdoc/>
        public override bool Valid
        {
            get { return true; }
        }

        /// <inheritdoc/>
        public override bool IsClientRectangle
        {
            get { return false; }
        }

        /// <inheritdoc/>
        public override bool Visible
        {
            get { return !String.IsNullOrEmpty(grid.Title); }
        }

        /// <inheritdoc/>
        public override bool HasFocus
        {
            get { return false; }
        }

        /// <inheritdoc/>
        public override bool Enabled
        {
            get { return true; }
        }

        /// <inheritdoc/>
        public override void GetElementCapabilities(Element parent, out Role role, out String[] capabilities, out String preferredCap)
        {
            role = Role.TitleBar;
            preferredCap = "titlebar";
            capabilities = new String[0];
        }

        /// <inheritdoc/>
        public override object GetAttributeValue(Element element, string name)
        {
            if (name == "text")
            {
                return grid.Title;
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
            return null;
        }

        /// <inheritdoc />
        protected override object[] GetRuntimeTokenValues()
        {
            // The grid's Id is part of the token, so title elements of different grids are told
            // apart.
            return new object[] { "sapgridtitle", grid.Id };
        }
    }
}
