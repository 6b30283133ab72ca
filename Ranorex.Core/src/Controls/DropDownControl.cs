/*
 * Implements a combo-box-like control whose drop-down holds a CheckedListBox, so several items can
 * be checked and the closed control shows text built from them by a pluggable formatter. Releasing
 * the mouse on the closed control creates a borderless DropDownContainer form below or above it
 * that hosts the list. The container watches application-wide mouse-up messages and closes itself
 * shortly after a release outside it, reporting state changes and its closure back so the control
 * can dispose it and return to Closed. Checking an item posts a deferred update that raises
 * SelectionChanged and reformats the text. Painting uses the themed nested renderer, the standard
 * ComboBoxRenderer, or plain ControlPaint drawing, whichever is available first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Versioning;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using NLog;

namespace Ranorex.Controls
{
    using Form = System.Windows.Forms.Form;
    using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
    /// <summary/>
    internal sealed class DropDownControl : UserControl, IDataGridViewEditingControl
    {
        /// <summary/>
        public static readonly string IgnoreThemeTag = "IgnoreTheme";

        /// <summary>
        /// Used only for trace output of mouse events, tagged with the current drop state.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Created once in the constructor and registered as the drop-down item, so the same list
        /// instance is moved into every new container and keeps its items and checks between
        /// openings.
        /// </summary>
        private readonly CheckedListBox dropDownList;
        /// <summary>
        /// Set in OpenDropDown and cleared in dropContainer_Closed; while it is non-null, painting
        /// shows the pressed look and hover or focus changes skip repainting.
        /// </summary>
        private DropDownContainer dropContainer;
        /// <summary>
        /// Once set, InitializeDropDown refuses a second call, and OpenDropDown throws while it is
        /// still null.
        /// </summary>
        private Control _dropDownItem;
        /// <summary>
        /// Records whether the cursor was over this control when the drop-down closed; CanDrop
        /// reads it and resets it.
        /// </summary>
        private bool closedWhileInControl;
        /// <summary>
        /// Size kept for design view; the DesignView setter swaps between this and the anchor size.
        /// </summary>
        private Size storedSize;
        private ComboBoxStyle dropDownStyle = ComboBoxStyle.DropDown;
        /// <summary>
        /// Size of the closed combo area, 121x21 by default; OnResize keeps its width equal to
        /// Width, and its height as well outside design view.
        /// </summary>
        private Size _AnchorSize = new Size(121, 21);
        /// <summary>
        /// Starts true but is set to false by InitializeDropDown, which the constructor calls, so a
        /// constructed control is out of design view.
        /// </summary>
        private bool _DesignView = true;
        private eDropState _dropState;

        private DisplayTextFormatterDelegate _formattingHandler;
        string _Text;
        /// <summary>
        /// Inset area of the anchor; with the default 121x21 anchor it is (2, 2, 100, 17).
        /// </summary>
        Rectangle _AnchorClientBounds;
        /// <summary>
        /// True between mouse down and mouse up, which makes both state helpers report the pressed
        /// look.
        /// </summary>
        private bool mousePressed;
        /// <summary>
        /// Set when an item check happens before the window handle exists, because BeginInvoke
        /// cannot post without a handle; OnHandleCreated replays it.
        /// </summary>
        private bool itemCheckPending;
        private IContainer components;


        /// <summary/>
        [SupportedOSPlatform("windows")]
        public DropDownControl()
        {
            // InitializeComponent sets Name, so Text first equals that name until UpdateText at
            // the end of the constructor replaces it.
            InitializeComponent();
            // Captures the size before InitializeDropDown shrinks the control to the anchor size.
            storedSize = Size;
            BackColor = Color.White;
            Text = Name;

            // IntegralHeight is off so the list fills the container's computed height exactly, and
            // CheckOnClick toggles an item with a single click.
            dropDownList = new CheckedListBox
            {
                IntegralHeight = false,
                CheckOnClick = true
            };

            // Also switches the control out of design view and resizes it to the anchor size, so
            // any later external call to InitializeDropDown throws.
            InitializeDropDown(dropDownList);
            dropDownList.ItemCheck += dropDownList_ItemCheck;
            dropDownList.PreviewKeyDown += dropDownList_PreviewKeyDown;
            // With no FormattingHandler yet, this sets the error placeholder text until a handler
            // is assigned.
            UpdateText();
        }

        /// <summary/>
        public event EventHandler SelectionChanged;

        /// <summary/>
        public event EventHandler Closed;

        /// <summary/>
        public event EventHandler PropertyChanged;

        /// <summary/>
        public delegate string DisplayTextFormatterDelegate(System.Collections.ICollection itemCollection);

        /// <summary/>
        public eDropState DropState
        {
            get { return _dropState; }
        }

        /// <summary/>
        public override string Text
        {
            get { return _Text; }
            set
            {
                _Text = value;
                // Repaint is needed because OnPaint draws the backing field directly.
                Invalidate();
            }
        }

        /// <summary/>
        public ComboBoxStyle DropDownStyle
        {
            get { return dropDownStyle; }
            set
            {
                // Only DropDown and DropDownList are accepted; DropDownList is drawn with the
                // read-only combo look when the themed renderer is available.
                if (value == ComboBoxStyle.Simple)
                {
                    throw new NotSupportedException(ComboBoxStyle.Simple + " style is not supported.");
                }

                dropDownStyle = value;
            }
        }

        /// <summary/>
        public DisplayTextFormatterDelegate FormattingHandler
        {
            get { return _formattingHandler; }
            set
            {
                _formattingHandler = value;
                // Reformats right away, so the new handler takes effect without waiting for a
                // check change.
                UpdateText();
            }
        }

        /// <summary/>
        public ICollection CheckedItems
        {
            get
            {
                // Walks the list by index so the checked state is read from the list, not from the
                // separate checked-items collection.
                List<object> result = new List<object>();

                for (int i = 0; i < dropDownList.Items.Count; i++)
                {
                    if (dropDownList.GetItemChecked(i))
                    {
                        result.Add(dropDownList.Items[i]);
                    }
                }

                // Sorts with the default comparer, so the items must be mutually comparable; for
                // example checked "b" then "a" yields ["a", "b"], while items that cannot be
                // compared make Sort throw.
                result.Sort();
                return result;
            }
        }

        /// <summary/>
        public Size AnchorSize
        {
            get { return _AnchorSize; }
            set
            {
                _AnchorSize = value;
                Invalidate();
            }
        }

        /// <summary/>
        public eDockSide DockSide { get; set; }

        /// <summary/>
        public Rectangle AnchorClientBounds
        {
            get { return _AnchorClientBounds; }
        }

        /// <summary/>
        public CheckedListBox.ObjectCollection Items
        {
            // Exposes the list's own collection; adding or removing items here does not refresh
            // Text until a check changes or a formatter is assigned.
            get { return dropDownList.Items; }
        }

        /// <summary/>
        public DataGridView EditingControlDataGridView { get; set; }

        /// <summary/>
        public object EditingControlFormattedValue { get; set; }

        /// <summary/>
        public int EditingControlRowIndex { get; set; }

        /// <summary/>
        public bool EditingControlValueChanged { get; set; }

        /// <summary/>
        public Cursor EditingPanelCursor
        {
            get { return Cursors.Default; }
        }

        /// <summary>
        /// The setter returns early on an unchanged value so storedSize is not overwritten; leaving
        /// design view saves the current size and shrinks to the anchor, entering it restores the
        /// saved size.
        /// </summary>
        [DefaultValue(false)]
        private bool DesignView
        {
            get { return _DesignView; }
            set
            {
                if (_DesignView == value)
                {
                    return;
                }

                _DesignView = value;

                if (_DesignView)
                {
                    Size = storedSize;
                }
                else
                {
                    storedSize = Size;
                    Size = _AnchorSize;
                }
            }
        }

        /// <summary>
        /// False while a container exists; after a close with the cursor over the control it
        /// returns false once and clears the flag, so the next read returns true.
        /// </summary>
        private bool CanDrop
        {
            get
            {
                if (dropContainer != null)
                {
                    return false;
                }

                if (dropContainer == null && closedWhileInControl)
                {
                    closedWhileInControl = false;
                    return false;
                }

                return !closedWhileInControl;
            }
        }

        /// <summary/>
        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        /// <summary/>
        public void SetItemChecked(object item, bool check)
        {
            // Matches by reference equality on object, so a distinct but equal instance, such as
            // another string with the same characters, is not found; an item that is not in the
            // list is ignored silently.
            int itemPosition = 0;

            foreach (object obj in dropDownList.Items)
            {
                if (item == obj)
                {
                    dropDownList.SetItemChecked(itemPosition, check);
                    return;
                }

                itemPosition++;
            }
        }

        /// <summary/>
        [SupportedOSPlatform("windows")]
        public void InitializeDropDown(Control dropDownItem)
        {
            if (_dropDownItem != null)
            {
                throw new Exception("The drop down item has already been initialized.");
            }

            // Writes the field directly instead of the DesignView setter, so storedSize keeps the
            // size captured in the constructor.
            _DesignView = false;

            _dropState = eDropState.Closed;
            Size = _AnchorSize;
            // Leaves 2 px at left and top, 21 px at the right for the button and 4 px in height; a
            // 121x21 anchor gives (2, 2, 100, 17).
            _AnchorClientBounds = new Rectangle(2, 2, _AnchorSize.Width - 21, _AnchorSize.Height - 4);
            // The item is hosted by the container form rather than this control, so it is taken
            // out of this control's children.
            if (Controls.Contains(dropDownItem))
            {
                Controls.Remove(dropDownItem);
            }

            _dropDownItem = dropDownItem;
        }

        /// <summary/>
        public void OnSelectionChanged()
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary/>
        [SupportedOSPlatform("windows")]
        public void OpenDropDown()
        {
            if (_dropDownItem == null)
            {
                throw new InvalidOperationException("The drop down item has not been initialized!  Use the InitializeDropDown() method to do so.");
            }

            // The width is at least the control's width, grows to fit the widest item and is
            // capped at three times Width.
            int ddw = AutoSizeDropDown(Width);
            // Height is one item height per row for at most 15 rows plus 4 px; with 17 px items
            // and 20 items that is 17 * 15 + 4 = 259, and with no items it is just 4.
            dropContainer = new DropDownContainer(_dropDownItem, ddw, dropDownList.ItemHeight * Math.Min(dropDownList.Items.Count, 15) + 4, this);
            // Size is set before the location is computed so the above-or-below decision uses the
            // real container height.
            dropContainer.Location = GetDropDownLocation(dropContainer);
            dropContainer.DropStateChange += dropContainer_DropStateChange;
            dropContainer.FormClosed += dropContainer_Closed;
            // Dropping only lasts for the Show call; after it returns the state is Dropped.
            _dropState = eDropState.Dropping;
            dropContainer.Show();
            _dropState = eDropState.Dropped;
            Invalidate();
        }

        /// <summary/>
        public void CloseDropDown()
        {
            if (dropContainer != null)
            {
                // Close raises FormClosed, whose handler disposes the container, clears the
                // reference and sets the state to Closed.
                _dropState = eDropState.Closing;
                dropContainer.Freeze = false;
                dropContainer.Close();
            }
        }

        /// <summary/>
        public void FreezeDropDown(bool remainVisible)
        {
            // Freeze keeps outside mouse releases from starting the close timer; with
            // remainVisible false the form is also hidden but stays alive, so UnFreezeDropDown can
            // show it again.
            if (dropContainer != null)
            {
                dropContainer.Freeze = true;

                if (!remainVisible)
                {
                    dropContainer.Visible = false;
                }
            }
        }

        /// <summary/>
        public void UnFreezeDropDown()
        {
            if (dropContainer != null)
            {
                dropContainer.Freeze = false;

                if (!dropContainer.Visible)
                {
                    dropContainer.Visible = true;
                }
            }
        }

        /// <summary/>
        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
        }

        /// <summary/>
        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            // Returning false leaves every key to the grid.
            return false;
        }

        /// <summary/>
        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return "Text";
        }

        /// <summary/>
        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        internal void UpdateText()
        {
            // The formatter receives the sorted result of CheckedItems; without a formatter a
            // fixed placeholder is shown instead.
            if (FormattingHandler != null)
            {
                Text = FormattingHandler(CheckedItems);
            }
            else
            {
                Text = "#Format Handler Error#";
            }
        }

        #region Protected Event Interactions
        /// <summary/>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Design view remembers every new size so leaving design view later can restore it.
            if (_DesignView)
            {
                storedSize = Size;
            }

            // The anchor width always follows the control width, while the height and the inset
            // bounds are updated only outside design view.
            _AnchorSize.Width = Width;

            if (!_DesignView)
            {
                _AnchorSize.Height = Height;
                _AnchorClientBounds = new Rectangle(2, 2, _AnchorSize.Width - 21, _AnchorSize.Height - 4);
            }
        }

        /// <summary/>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The message is built in a lambda so the string is only created when tracing is
            // enabled.
            logger.Trace(() => "# ONMOUSEDOWN:" + DropState);
            mousePressed = true;
        }

        /// <summary/>
        [SupportedOSPlatform("windows")]
        protected override void OnMouseUp(MouseEventArgs e)
        {
            logger.Trace(() => "# ONMOUSEUP:" + DropState);
            base.OnMouseUp(e);
            mousePressed = false;

            // Only the Closed state opens the list; if the container's filter already switched the
            // state to Closing for this same release, the click does not reopen it.
            if (DropState == eDropState.Closed)
            {
                logger.Trace(() => "# ONMOUSEDOWN OPEN");
                OpenDropDown();
            }

            Invalidate();
        }

        /// <summary/>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            // Repaints only while closed so the hot look follows the cursor; an open drop-down is
            // already drawn pressed.
            if (ComboBoxRenderer.IsSupported && dropContainer == null)
            {
                Invalidate();
            }
        }

        /// <summary/>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            if (ComboBoxRenderer.IsSupported && dropContainer == null)
            {
                Invalidate();
            }
        }

        /// <summary/>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            if (ComboBoxRenderer.IsSupported && dropContainer == null)
            {
                Invalidate();
            }
        }

        /// <summary/>
        [SupportedOSPlatform("windows")]
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r = new Rectangle(0, 0, _AnchorSize.Width, _AnchorSize.Height);
            // The button is 18 px wide at the right edge and the text area leaves 19 px for it;
            // with a 121 px anchor the button spans x 103 to 121 and the text is 102 px wide.
            Rectangle buttonrect = new Rectangle(r.Right - 18, 0, 18, r.Height);
            Rectangle textrect = new Rectangle(r.X, r.Y, r.Width - 19, r.Height);
            // Computed once for the standard renderer and the text color; the themed renderer
            // calls GetState again.
            ComboBoxState state = GetState();

            // The themed renderer is preferred, then the standard combo renderer, and ControlPaint
            // drawing is the fallback when neither is supported.
            if (ComboBoxDropDownRenderer.IsSupported)
            {
                ComboBoxDropDownRenderer comboBoxRenderer = new ComboBoxDropDownRenderer(e.Graphics, r, GetState(), BackColor);
                if (DropDownStyle == ComboBoxStyle.DropDown)
                {
                    comboBoxRenderer.DrawCombo();
                }
                else
                {
                    comboBoxRenderer.DrawListCombo();
                }
            }
            else if (ComboBoxRenderer.IsSupported)
            {
                ComboBoxRenderer.DrawTextBox(e.Graphics, r, state);
                ComboBoxRenderer.DrawDropDownButton(e.Graphics, buttonrect, state);
            }
            else
            {
                using (var backcolorbrush = new SolidBrush(BackColor))
                {
                    e.Graphics.FillRectangle(backcolorbrush, r);
                }

                // When pushed, the border is drawn first and the button on top; otherwise the
                // button is drawn first and the border over it.
                if (GetLegacyState() == ButtonState.Pushed)
                {
                    ControlPaint.DrawBorder(e.Graphics, r, SystemColors.InactiveBorder, ButtonBorderStyle.Inset);
                    ControlPaint.DrawComboButton(e.Graphics, buttonrect, GetLegacyState());
                }
                else
                {
                    ControlPaint.DrawComboButton(e.Graphics, buttonrect, GetLegacyState());
                    ControlPaint.DrawBorder(e.Graphics, r, SystemColors.InactiveBorder, ButtonBorderStyle.Inset);
                }
            }

            // A Tag equal to IgnoreThemeTag forces the system control text color instead of
            // ForeColor; a disabled state overrides both with gray.
            Color textColor = string.Compare(Tag as string, IgnoreThemeTag) == 0 ? SystemColors.ControlText : ForeColor;
            // Draws on one vertically centered line and ends with an ellipsis when the text is
            // wider than the text area.
            TextRenderer.DrawText(
               e.Graphics,
               _Text,
               Font,
               textrect,
               state == ComboBoxState.Disabled ? SystemColors.GrayText : textColor,
               TextFormatFlags.WordEllipsis
               | TextFormatFlags.SingleLine
               | TextFormatFlags.VerticalCenter);
        }

        private void dropDownList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck is raised before the list updates the item's state, so the notification is
            // posted to run afterwards, when CheckedItems already includes the change.
            if (IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(OnItemChecked));
            }
            else
            {
                itemCheckPending = true;
            }
        }

        /// <summary/>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            if (itemCheckPending)
            {
                itemCheckPending = false;
                // Replays a single notification; several checks made before the handle existed
                // collapse into this one update.
                BeginInvoke(new MethodInvoker(OnItemChecked));
            }
        }

        private void dropDownList_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // The Escape check is posted so the drop-down is closed after the list finishes its
            // own key handling.
            this.BeginInvoke(new MethodInvoker(() =>
            {
                if (e.KeyCode == Keys.Escape)
                {
                    CloseDropDown();
                }
            }));
        }

        private void OnItemChecked()
        {
            // SelectionChanged is raised before the text is reformatted, so handlers still see the
            // previous Text.
            OnSelectionChanged();
            UpdateText();
        }

        private void OnPropertyChanged()
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Drop Down Internal Methods

        [SupportedOSPlatform("windows")]
        private int AutoSizeDropDown(int ddWidth)
        {
            // Measuring needs a graphics handle; any exception is swallowed and the unchanged
            // input width is returned.
            try
            {
                using (Graphics g = dropDownList.CreateGraphics())
                {
                    int maxWidth = ddWidth;
                    foreach (Object obj in dropDownList.Items)
                    {
                        string buffer = obj.ToString();
                        // Each item's ToString width plus 30 px margin is measured in the list's
                        // font.
                        int size = (int)g.MeasureString(buffer, dropDownList.Font).Width + 30;

                        if (size > maxWidth)
                        {
                            maxWidth = size;
                        }
                    }

                    // For example, with Width 121 and a widest item of 400 px the result is 430
                    // capped to 363.
                    ddWidth = Math.Min(maxWidth, Width * 3);
                }
            }
            catch (Exception)
            {
            }

            return ddWidth;
        }
        #endregion

        #region Drop Down Event Catching
        [SupportedOSPlatform("windows")]
        private void dropContainer_DropStateChange(eDropState state)
        {
            // Forwards the state reported by the container, which is Closing when the message
            // filter starts a close.
            _dropState = state;
        }

        [SupportedOSPlatform("windows")]
        private void dropContainer_Closed(object sender, FormClosedEventArgs e)
        {
            // Unsubscribing and disposing happen only while neither the container nor this control
            // is disposed; the cursor position at that moment decides closedWhileInControl.
            if (!dropContainer.IsDisposed && !dropContainer.Disposing && !IsDisposed)
            {
                dropContainer.DropStateChange -= dropContainer_DropStateChange;
                dropContainer.FormClosed -= dropContainer_Closed;
                closedWhileInControl = RectangleToScreen(ClientRectangle).Contains(Cursor.Position);
                dropContainer.Dispose();
            }

            // Reset runs in every case, so the control always returns to Closed after the
            // container's FormClosed.
            dropContainer = null;
            _dropState = eDropState.Closed;
            Invalidate();

            // Closed is raised last, after the state already reads Closed.
            if (Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Utilities
        private Point GetDropDownLocation(DropDownContainer ddc)
        {
            // Uses the working area of the screen that contains the container.
            Rectangle workingArea = Screen.GetWorkingArea(ddc);
            Point point = PointToScreen(Point.Empty);
            // True when the container would reach the bottom of the working area below the
            // control; for example, control at screen Y 900 with height 21, container 259 and
            // bottom 1040 gives 1180 >= 1040, so it opens above at Top - 259.
            bool blnBelow = point.Y + Height + ddc.Height >= workingArea.Bottom;

            // Bounds is in the parent's client coordinates, so the parent converts it to screen;
            // with no parent the location is (0, 0).
            return Parent?.PointToScreen(
                new Point
                (Bounds.X,
                    blnBelow ?
                    Bounds.Top - ddc.Height
                    : Bounds.Bottom
                ))
                ?? default;
        }

        [SupportedOSPlatform("windows")]
        private ComboBoxState GetState()
        {
            // Checks in priority order: disabled, then pressed (mouse held or drop-down open),
            // then hot (focused or cursor over the client area), else normal.
            if (!Enabled)
            {
                return ComboBoxState.Disabled;
            }

            if (mousePressed || dropContainer != null)
            {
                return ComboBoxState.Pressed;
            }

            if (Focused || ClientRectangle.Contains(PointToClient(Cursor.Position)))
            {
                return ComboBoxState.Hot;
            }

            return ComboBoxState.Normal;
        }

        [SupportedOSPlatform("windows")]
        private ButtonState GetLegacyState()
        {
            if (!Enabled)
            {
                return ButtonState.Inactive;
            }

            if (mousePressed || dropContainer != null)
            {
                return ButtonState.Pushed;
            }

            return ButtonState.Normal;
        }
        #endregion

        /// <summary/>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Applies the control's resources inside a suspended layout and sets the Name that the
        /// constructor copies into Text.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DropDownControl));
            SuspendLayout();
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Name = "DropDownControl";
            ResumeLayout(false);
        }

        #region Dropped Container Class & ComboBoxDropDownRenderer
        /// <summary>
        /// Borderless, manually positioned form hosting the drop-down item; it is registered as an
        /// application message filter from construction until FormClosing.
        /// </summary>
        internal sealed class DropDownContainer : Form, IMessageFilter
        {
            public delegate void DropWindowArgs(eDropState state);

            public event DropWindowArgs DropStateChange;

            /// <summary>
            /// When true, outside mouse releases do not start closing the form.
            /// </summary>
            public bool Freeze;

            /// <summary>
            /// Delays the close by 50 ms after an outside release; it is disposed on its first
            /// tick.
            /// </summary>
            private readonly Timer closeTimer = new Timer();

            [SupportedOSPlatform("windows")]
            public DropDownContainer(Control dropDownItem, int width, int height, Control parent)
            {
                FormBorderStyle = FormBorderStyle.None;
                Width = width;
                Height = height;
                // The item fills the form with a 1 px margin, leaving room for the gray border
                // drawn in OnPaint.
                dropDownItem.Location = new Point(1, 1);
                dropDownItem.Margin = new Padding(1);
                dropDownItem.Dock = DockStyle.Fill;
                dropDownItem.ForeColor = parent.ForeColor;
                dropDownItem.BackColor = parent.BackColor;
                dropDownItem.Visible = true;
                Controls.Add(dropDownItem);
                StartPosition = FormStartPosition.Manual;
                ShowInTaskbar = false;
                closeTimer.Interval = 50;
                // The filter sees messages for every window of the application's message loop, not
                // only this form, which is how outside releases are detected.
                Application.AddMessageFilter(this);
            }

            public bool PreFilterMessage(ref Message m)
            {
                // 0x0202 is the left-button-up message; it counts only while the form is visible
                // and not frozen.
                if (m.Msg == 0x0202 && !Freeze && Visible)
                {
                    Form activeForm = Form.ActiveForm;

                    // A release while this form is active, such as a click inside the list, is
                    // ignored; any other release reports Closing and starts the timer.
                    if (activeForm == null || !activeForm.Equals(this))
                    {
                        OnDropDownStateChange(eDropState.Closing);
                        // Removing the handler before adding it keeps repeated releases from
                        // attaching it more than once.
                        closeTimer.Tick -= closeTimer_Tick;
                        closeTimer.Tick += closeTimer_Tick;
                        closeTimer.Enabled = true;
                    }
                }
                // Returning false lets the message continue to its target window.
                return false;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                // Width and height are reduced by one because DrawRectangle extends one pixel past
                // the given size.
                e.Graphics.DrawRectangle(Pens.Gray, new Rectangle(0, 0, ClientSize.Width - 1, ClientSize.Height - 1));
            }

            protected override void OnFormClosing(FormClosingEventArgs e)
            {
                Application.RemoveMessageFilter(this);
                // Removes the hosted item, its only child, so disposing the form does not dispose
                // the list that the next opening reuses.
                Controls.RemoveAt(0);
                base.OnFormClosing(e);
            }

            [SupportedOSPlatform("windows")]
            private void closeTimer_Tick(object sender, EventArgs e)
            {
                closeTimer.Enabled = false;
                closeTimer.Dispose();
                // Pending messages are processed before the form closes.
                Application.DoEvents();
                Close();
            }

            [SupportedOSPlatform("windows")]
            private void OnDropDownStateChange(eDropState state)
            {
                if (DropStateChange != null)
                {
                    DropStateChange(state);
                }
            }
        }

        /// <summary>
        /// Draws the combo with themed parts of the COMBOBOX visual-style class; one instance is
        /// created per paint.
        /// </summary>
        internal sealed class ComboBoxDropDownRenderer
        {
            private const string TextBoxClassName = "EDIT";
            private const string ComboBoxClassName = "COMBOBOX";
            private const int DropDownButton = 1;
            private const int Border = 4;
            private const int ReadOnlyButton = 5;
            private const int DropDownButtonRight = 6;
            private const int DropDownButtonLeft = 7;
            /// <summary>
            /// These elements use the part numbers of the named constants with state 1 and are only
            /// used for the support check.
            /// </summary>
            private static readonly VisualStyleElement ReadOnlyButtonElement = VisualStyleElement.CreateElement(
                ComboBoxClassName,
                5,
                1);

            private static readonly VisualStyleElement ButtonBorderElement = VisualStyleElement.CreateElement(
                ComboBoxClassName,
                4,
                1);


            private static readonly VisualStyleElement ButtonRightElement = VisualStyleElement.CreateElement(
                ComboBoxClassName,
                6,
                1);

            private static readonly VisualStyleElement ButtonLeftElement = VisualStyleElement.CreateElement(
                ComboBoxClassName,
                7,
                1);


            /// <summary>
            /// Cached after the first query, so the support check runs once per process.
            /// </summary>
            private static bool? isSupported;

            private readonly Color backgroundColor;
            private readonly Graphics graphics;
            private readonly Rectangle bounds;
            private readonly ComboBoxState state;

            private VisualStyleRenderer buttonRenderer;
            private Size? buttonSize;

            [SupportedOSPlatform("windows")]
            internal ComboBoxDropDownRenderer(
                 Graphics graphics,
                 Rectangle bounds,
                 ComboBoxState state,
                 Color backgroundColor)
            {
                this.graphics = graphics;
                this.bounds = bounds;
                this.state = state;
                this.backgroundColor = backgroundColor;
            }

            public static bool IsSupported
            {
                [SupportedOSPlatform("windows")]
                get
                {
                    if (!isSupported.HasValue)
                    {
                        // Support needs visual styles enabled and all four parts defined.
                        isSupported = VisualStyleRenderer.IsSupported
                             && VisualStyleRenderer.IsElementDefined(ReadOnlyButtonElement)
                             && VisualStyleRenderer.IsElementDefined(ButtonBorderElement)
                             && VisualStyleRenderer.IsElementDefined(ButtonRightElement)
                             && VisualStyleRenderer.IsElementDefined(ButtonLeftElement);
                    }

                    return isSupported.Value;
                }
            }

            [SupportedOSPlatform("windows")]
            internal void DrawListCombo()
            {
                // The read-only background covers the whole bounds, then the right-hand button
                // part is drawn over it.
                VisualStyleRenderer comboBoxRenderer = new VisualStyleRenderer(ComboBoxClassName, ReadOnlyButton, (int)state);
                comboBoxRenderer.DrawBackground(graphics, bounds);

                InitializeButtonRenderer();
                buttonRenderer.SetParameters(ComboBoxClassName, DropDownButtonRight, (int)state);
                DrawButton();
            }

            [SupportedOSPlatform("windows")]
            internal void DrawCombo()
            {
                // Button renderer and size are prepared first because the disabled branch
                // subtracts buttonSize.
                InitializeButtonRenderer();

                buttonRenderer.SetParameters(ComboBoxClassName, DropDownButton, (int)state);

                if (state != ComboBoxState.Disabled)
                {
                    VisualStyleRenderer borderRenderer = new VisualStyleRenderer(ComboBoxClassName, Border, (int)state);

                    using (Brush brush = new SolidBrush(backgroundColor))
                    {
                        borderRenderer.DrawBackground(graphics, bounds);
                        // The background is filled 2 px inside the themed border.
                        Rectangle fill = new Rectangle(bounds.Location, bounds.Size);
                        fill.Inflate(-2, -2);
                        graphics.FillRectangle(brush, fill);
                    }
                }
                else
                {
                    // Disabled uses the text-box class background, fills its content area in the
                    // control color and stops short of the button width.
                    VisualStyleRenderer comboBoxRenderer = new VisualStyleRenderer(TextBoxClassName, 1, 1);
                    comboBoxRenderer.DrawBackground(graphics, bounds);
                    Rectangle contentBounds = comboBoxRenderer.GetBackgroundContentRectangle(graphics, bounds);
                    contentBounds.Inflate(-2, -2);
                    contentBounds.Width = contentBounds.Width - buttonSize.Value.Width;
                    graphics.FillRectangle(SystemBrushes.Control, contentBounds);
                }

                DrawButton();
            }

            [SupportedOSPlatform("windows")]
            private void InitializeButtonRenderer()
            {
                // The size is measured only once per renderer instance, from the frame, left and
                // right button parts.
                buttonRenderer = new VisualStyleRenderer(ComboBoxClassName, DropDownButton, (int)state);

                if (!buttonSize.HasValue)
                {
                    Size frameSize = buttonRenderer.GetPartSize(graphics, ThemeSizeType.True);

                    buttonRenderer.SetParameters(ComboBoxClassName, DropDownButtonLeft, (int)state);
                    Size leftSize = buttonRenderer.GetPartSize(graphics, ThemeSizeType.True);

                    buttonRenderer.SetParameters(ComboBoxClassName, 6, (int)state);
                    Size rightSize = buttonRenderer.GetPartSize(graphics, ThemeSizeType.True);

                    // Width sums the three part widths; height is the frame's height.
                    buttonSize = new Size(leftSize.Width + rightSize.Width + frameSize.Width, frameSize.Height);
                }
            }

            [SupportedOSPlatform("windows")]
            private void DrawButton()
            {
                // The button is right-aligned with the measured width and spans the full height of
                // the bounds.
                Rectangle buttonRect = Rectangle.FromLTRB(
                     bounds.Right - buttonSize.Value.Width,
                     bounds.Top,
                     bounds.Right,
                     bounds.Bottom
                     );

                buttonRenderer.DrawBackground(graphics, buttonRect);
            }
        }
        #endregion

        /// <summary/>
        public enum eDockSide
        {
            /// <summary/>
            Left,

            /// <summary/>
            Right
        }

        /// <summary/>
        public enum eDropState
        {
            /// <summary/>
            Closed,

            /// <summary/>
            Closing,

            /// <summary/>
            Dropping,

            /// <summary/>
            Dropped
        }
    }
}
