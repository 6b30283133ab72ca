/*
 * Hosts a tile list view above an "add" button, and `UpdateSize` fits the control's height to how
 * many items there are. `Init` takes a style, a list of items and a per-row slot count, then wires
 * the list view's selection callbacks to the `Selected` property and the public delegates. Each
 * resize, and each `UpdateItems` call, reruns `UpdateSize`. That grows the control when items
 * exceed the slots and notifies the owner through `ScrollBarChangedControlSize`.
 * `ChooseAndAddTypedWrapper<T>` wraps the same API so callers work with `T` instead of `IItem`.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Ranorex.Controls.Components.Controls
{
    internal abstract class ChooseAndAdd : UserControl
    {
        /// <summary>
        /// Extra height that `UpdateSize` adds to `initialHeight` in both branches, whether or not
        /// room for the scroll bar is reserved.
        /// </summary>
        private const int ScrollBarOffset = 16;

        /// <summary>
        /// Tiles per row: `Init` divides `Width` by it to get the tile width, and `UpdateSize`
        /// reserves scroll-bar height once the item count exceeds it.
        /// </summary>
        private int slots;
        /// <summary>
        /// Height captured by `Init` before any resizing; both target heights in `UpdateSize`
        /// derive from it, so `Init` must run after the designer size is applied.
        /// </summary>
        private int initialHeight;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnAdd;
        private RanorexListView lvItems;
        /// <summary>
        /// Only its `Height` is read here, as the amount of vertical space kept for a horizontal
        /// scroll bar.
        /// </summary>
        private readonly System.Windows.Forms.ScrollBar bar = new HScrollBar();

        public ChooseAndAdd()
        {
            InitializeComponent();
            // No-op defaults let the list view callbacks and handlers below invoke these delegates
            // without null checks; setting one to null later makes that call throw.
            SelectedAction = item => { };
            AddAction = () => { };
            NoSelectionAction = () => { };
            DeleteAction = item => { };
            ScrollBarChangedControlSize = () => { };
            Resize += ChooseAndAdd_Resize;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected Action<IItem> DeleteAction { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Action AddAction { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Action<IItem> SelectedAction { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Action NoSelectionAction { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Action ScrollBarChangedControlSize { get; set; }

        public bool AddEnabled
        {
            get { return btnAdd.Enabled; }
            set { btnAdd.Enabled = value; }
        }

        public bool AddVisible
        {
            get { return btnAdd.Visible; }
            set { btnAdd.Visible = value; }
        }

        public string HintText
        {
            get { return lvItems.HintText; }
            set { lvItems.HintText = value; }
        }

        public Size ItemDisplaySize
        {
            get { return lvItems.TileSize; }
            set { lvItems.TileSize = value; }
        }

        /// <summary>
        /// Mirrors the list view selection: set by the callback wired in `Init` and reset to null
        /// when nothing is selected.
        /// </summary>
        protected IItem Selected { get; private set; }
        
        public void AjustTileSizeForItems(int xAxis, int yAxis)
        {
            lvItems.AjustTileSizeForItems(xAxis, yAxis);
        }
        
        /// <summary>
        /// Picks one of two heights from the item count, then stacks the list and button inside it.
        /// Example with `initialHeight` 100 and a bar height of 17: more items than slots gives
        /// 133; otherwise a height of exactly 133 drops to 116, and any other height is left alone.
        /// </summary>
        public void UpdateSize()
        {
            var _oldHeight = Height;

            // Detached while resizing because setting `Height` raises `Resize`, which would
            // re-enter this method.
            Resize -= ChooseAndAdd_Resize;
            SuspendLayout();
            lvItems.Width = Width;

            if (lvItems.Items.Count > slots)
            {
                Height = initialHeight + bar.Height + ScrollBarOffset;
            }
            else if (Height == initialHeight + bar.Height + ScrollBarOffset)
            {
                Height = initialHeight + ScrollBarOffset;
            }

            // Adjust the height of the controls
            lvItems.Height = Height - btnAdd.Height - bar.Height - 5;
            btnAdd.Left = Width - btnAdd.Width;
            // The button sits 5 pixels below the list, matching the 5 subtracted from the list
            // height above.
            btnAdd.Top = lvItems.Height + 5;

            ResumeLayout();
            Resize += ChooseAndAdd_Resize;

            // Fires only on an actual height change, such as 116 to 133 when the item count first
            // passes the slot count.
            if (Height != _oldHeight)
            {
                ScrollBarChangedControlSize();
            }
        }

        internal void SelectFirst()
        {
            lvItems.SelectFirst();
        }

        internal void AlignHeightToAddButton(System.Windows.Forms.Control c)
        {
            // Example: button top 80 and height 24 give a center of 92; a control 20 high gets
            // `Top + 82`, in the same parent coordinates as this control.
            int buttonCenter = btnAdd.Top + btnAdd.Height / 2;
            c.Top = Top + buttonCenter - c.Height / 2;
        }


        /// <summary>
        /// Every style key read here and in `style.Apply` must be registered, or `Resolve` throws.
        /// `slots` must be non-zero, since the tile width divides by it.
        /// </summary>
        protected void Init(string addText, List<IItem> items, ILayoutStyle style, int slots, string hint = "")
        {
            this.slots = slots;
            initialHeight = Height;

            BackColor = style.Resolve<Color>("BackgroundColor");

            btnAdd.Image = style.Resolve<Image>("Add");

            btnAdd.Text = "     " + addText;

            style.Apply(lvItems);

            // Example: width 400 and 4 slots give tiles 100 wide, keeping the current tile height;
            // 0 slots throws `DivideByZeroException`.
            lvItems.TileSize = new Size(Width / slots, lvItems.TileSize.Height);
            lvItems.ShowItemToolTips = false;
            lvItems.HintText = hint;

            UpdateItems(items);
            
            lvItems.SelectedAction = item =>
            {
                // `Selected` is updated before the public callback runs, so handlers can read it.
                Selected = item;
                SelectedAction(item);
            };

            lvItems.NoSelectionAction = () =>
            {
                Selected = null;
                NoSelectionAction();
            };

            lvItems.PreviewKeyDown += lvItems_PreviewKeyDown;
        }

        protected void UpdateItems(List<IItem> items)
        {
            lvItems.Items = items;
            UpdateSize();
        }

        private void ChooseAndAdd_Resize(object sender, EventArgs e)
        {
            UpdateSize();
        }

        private void lvItems_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Delete is caught in `PreviewKeyDown` and acts only when an item is selected;
            // `DeleteAction` decides what to remove.
            if (e.KeyCode == Keys.Delete)
            {
                if (Selected != null)
                {
                    DeleteAction(Selected);
                }
            }
        }

        void btnAdd_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // `MouseClick` comes only from the mouse, so only a left click runs `AddAction`.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                AddAction();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseAndAdd));
            this.btnAdd = new System.Windows.Forms.Button();
            this.lvItems = new RanorexListView();
            this.SuspendLayout();
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnAdd_MouseClick);
            // 
            // lvItems
            // 
            resources.ApplyResources(this.lvItems, "lvItems");
            this.lvItems.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvItems.HideSelection = false;
            this.lvItems.HintText = "";
            this.lvItems.HintTextColor = System.Drawing.SystemColors.ControlDark;
            this.lvItems.HintTextFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lvItems.HoverBackgroundColor = System.Drawing.Color.FromArgb(235, 235, 235);
            this.lvItems.HoverBorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.lvItems.ItemPadding = 3;
            this.lvItems.MultiSelect = false;
            this.lvItems.Name = "lvItems";
            this.lvItems.OwnerDraw = true;
            this.lvItems.SelectionBackgroundColor = System.Drawing.SystemColors.ControlLight;
            this.lvItems.SelectionBorderColor = System.Drawing.SystemColors.WindowFrame;
            this.lvItems.Slots = 0;
            this.lvItems.TextColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lvItems.TileSize = new System.Drawing.Size(100, 65);
            this.lvItems.UseCompatibleStateImageBehavior = false;
            this.lvItems.View = System.Windows.Forms.View.Tile;
            // 
            // ChooseAndAdd
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.lvItems);
            this.Name = "ChooseAndAdd";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    internal class RanorexListView : RanorexListView<IItem>
    {
    }

    internal class ChooseAndAddTypedWrapper<T> : ChooseAndAdd where T : class, IItem
    {
        public Action<T> DeleteAction
        {
            set
            {
                // `as T` turns items that are not `T` into null, so the handler then receives
                // null.
                base.DeleteAction = item => value(item as T);
            }
        }

        /// <summary>
        /// Null when nothing is selected or the selection is not a `T`.
        /// </summary>
        public T Selected { get { return base.Selected as T; } }

        public Action<T> SelectedAction
        {
            set
            {
                base.SelectedAction = item => value(item as T);
            }
        }

        public void Init(string addText, List<T> items, ILayoutStyle style, int slots, string hint = "")
        {
            Init(addText, ToIItem(items), style, slots, hint);
        }

        public void UpdateItems(List<T> items)
        {
            UpdateItems(ToIItem(items));
        }

        private static List<IItem> ToIItem(List<T> l)
        {
            // Builds a new upcast list, so later changes to the caller's list do not reach the
            // list view; a null list throws.
            return l.Select(i => (IItem)i).ToList();
        }
    }
}
