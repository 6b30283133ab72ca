using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Libs.FormsTheme;

namespace Ranorex.Controls
{
    using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
    /// <summary>
    /// ListViewNF - ListView control with NF ("no flicker") functionality
    /// </summary>
    internal class ListViewNF : ListView, IScrollNotify
    {
        /// <summary>
        /// Enables a custom group header drawing. To avoid flicker double buffering is enabled.
        /// </summary>
        public bool EnableCustomGroupHeader { get; set; } = WinFormsThemeManager.IsEnabled;

        /// <summary>
        /// The group header background brush. Required for <see cref="EnableCustomGroupHeader"/>.
        /// </summary>
        public Brush GroupHeaderBackgroundBrush { get; set; } = WinFormsThemeManager.Get(ThemeColors.PanelBackground).Brush;

        /// <summary>
        /// The group header text brush. Required for <see cref="EnableCustomGroupHeader"/>.
        /// </summary>
        public Brush GroupHeaderTextBrush { get; set; } = WinFormsThemeManager.GroupHeaderText.Brush;

        /// <summary>
        /// The color of the custom group header line. Required for <see cref="EnableCustomGroupHeader"/>.
        /// </summary>
        public Pen GroupHeaderLinePen { get; set; } = WinFormsThemeManager.GroupHeaderLine.Pen;

        /// <summary>
        /// The font used to draw the group header text.
        /// </summary>
        public Font GroupHeaderFont { get; set; }

        /// <summary>
        /// Instantiates a new ListViewNF.
        /// </summary>
        public ListViewNF()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.UserPaint, false);
            SetStyle(ControlStyles.EnableNotifyMessage, true);
            DoubleBuffered = true;

            scrollTimer = new Timer();
            scrollTimer.Tick += autoScroll_Tick;
            Leave += ListViewNF_MouseLeave;
            MouseLeave += ListViewNF_MouseLeave;
            DragLeave += ListViewNF_MouseLeave;
            DragLeave += ListViewNF_DragLeave;
            DragOver += ListViewNF_DragOver;
            ItemDrag += ListViewNF_ItemDrag;
            DragDrop += ListViewNF_DragDrop;
            AddFakeDragLine();
        }

        /// <summary>
        /// The list was scrolled
        /// </summary>
        public event EventHandler ListScrolled;

        /// <summary>
        /// List view scroll event.
        /// </summary>
        public event EventHandler Scrolled;

        /// <summary>
        /// Occurs when the list view column width about to change.
        /// </summary>
        public event EventHandler BeginningColumnWidthChanging;

        /// <summary>
        /// Occurs when the list view overrides the user change of the column width.
        /// </summary>
        public event EventHandler OverrideColumnWidthChange;

        /// <summary>
        /// When drag&drop is used: gets or sets a value indicating whether the drag line below the current item is visible.
        /// There could be cases where the .NET base logic will enable the drag line, but the new/desired item order
        /// does not change. In those cases <see cref="DragLineVisible"/> should be disabled to avoid a wrong UI usability hint.
        /// </summary>
        public bool DragLineVisible
        {
            get
            {
                return fakeDragLine.Visible;
            }
            set
            {
                fakeDragLine.Visible = value;
                forceDragLineHide = !value;
            }
        }

        /// <summary>
        /// Only deselects all items that have to be deselected
        /// We do not want flickering because of complete deselection. Therefore we have to deselect
        /// the selected items in an event driven way and that have to be deselected at all.
        /// </summary>
        public void ClearSelection()
        {
            BeginUpdate();

            foreach (ListViewItem item in SelectedItems)
            {
                item.Selected = false;
            }

            EndUpdate();
        }

        /// <summary>
        /// Gets the desired item drop Index and the target item at the current drag position.
        /// Note that the return value could be from <c>0</c> to <c>Items.Count + 1</c>. So we add another
        /// slot at the bottom so that dropping at the the very end of a potentially filled list will move the
        /// item to the very end target index. Together with the try to show the drag line after or before the current
        /// item or at the bottom (depending on the current mouse position) it will be a complete UX for a drag&drop reordering.
        /// </summary>
        /// <param name="targetItem">The <see cref="ListViewItem"/> at the current drag position, can be <c>null</c>.</param>
        /// <returns>The target index for the drop.</returns>
        public int GetItemDropIndex(out ListViewItem targetItem)
        {
            targetItem = null;
            var retVal = Math.Max(Math.Min(Items.Count, dragTargetIndex), 0);
            if(retVal < Items.Count)
                targetItem = Items[retVal];
            return retVal;
        }

        /// <summary>
        /// Custom controls params reset
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                if (EnableCustomGroupHeader)
                {
                    createParams.ExStyle |= 0x02000000;
                }
                return createParams;
            }
        }

        /// <summary>
        /// Evaluates KeyDown event (checks for CTRL+A)
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Modifiers == Keys.Control && e.KeyCode == Keys.A)
            {
                BeginUpdate();
                foreach (ListViewItem item in Items)
                {
                    item.Selected = true;
                }
                EndUpdate();
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Overridden OnNotifyMessage to avoid flickering on change (resize)
        /// </summary>
        /// <param name="m">system message</param>
        protected override void OnNotifyMessage(Message m)
        {
            if (m.Msg == WM_ERASEBKGND && !EnableCustomGroupHeader)
            {
                return;
            }
            base.OnNotifyMessage(m);
            // detect if list column width chhanged by user
            if (m.Msg == WM_NOTIFY)
            {
                var header = (NMHDR)m.GetLParam(typeof(NMHDR));
                if (header.code == HDN_BEGINTRACK)
                {
                    BeginInvoke(new EventHandler(OnBeginningColumnWidthChanging),
                        this, EventArgs.Empty);
                }
                else if (header.code == NM_CUSTOM_DRAW)
                {
                    BeginInvoke(new EventHandler(OnOverrideColumnWidthChange),
                        this, EventArgs.Empty);
                }
            }
            // detect if list has been scrolled (WM_HSCROLL, WM_VSCROLL, WM_MOUSEWHEEL, WM_KEYDOWN/WM_SYSKEYDOWN of navigation keys)
            if (m.Msg == 0x114
                || m.Msg == WM_VSCROLL
                || m.Msg == 0x20A
                || ((m.Msg == 0x100 || m.Msg == 0x104)
                    && m.WParam.ToInt32() >= 33 && m.WParam.ToInt32() <= 40))
            {
                OnListScrollUpdateOrPaintSync();
                BeginInvoke(new EventHandler(OnListScrolled), this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// While clicking a list item the SelectionChanged notification is sent n-times
        /// which results in the application performing the change meanwhile a new change has been
        /// ruined by the second click.
        /// This behaviour can be avoided by a security delay upon this monitor event.
        /// Identical results the applications cannot perform a modeless dialog window because
        /// apparently the selection is still changing which leads to a popup failure.
        /// The only possibility to solve this problem is to use a delay timer.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (selectedIndexChangedPending)
            {
                changeDelayTimer.Enabled = false;
            }
            selectedIndexChangedPending = true;
            if (changeDelayTimer == null)
            {
                changeDelayTimer = new Timer();
                changeDelayTimer.Tick += ChangeDelayTimerTick;
                changeDelayTimer.Interval = 10;
            }
            if (SelectedItems.Count == 1)
            {
                selectedIndexChangedPending = false;
                if (TrackAndCheckSelection())
                {
                    base.OnSelectedIndexChanged(new EventArgs());
                }
            }
            else
            {
                if (!changeDelayTimer.Enabled)
                {
                    changeDelayTimer.Enabled = true;
                }
            }
        }

        /// <summary>
        /// handle WM_PAINT and WM_REFLECT_NOTIFY messages to prevent list control from flickering
        /// </summary>
        /// <param name="m"><see cref="Message"/> object</param>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_PAINT)
            {
                //replacement for setting SetStyle(ControlStyles.AllPaintingInWmPaint,true);
                isInWmPaint = true;
                base.WndProc(ref m);
                if (EnableCustomGroupHeader)
                {
                    using (Graphics graphics = this.CreateGraphics())
                    {
                        OnPaintGroupHeaders(graphics);
                    }
                }
                isInWmPaint = false;
                OnListScrollUpdateOrPaintSync();
            }
            else if (m.Msg == WM_REFLECT_NOTIFY)
            {
                var header = (NMHDR)m.GetLParam(typeof(NMHDR));
                if (header.code == NM_CUSTOM_DRAW)
                {
                    if (isInWmPaint)
                    {
                        base.WndProc(ref m);
                    }
                }
                else
                {
                    base.WndProc(ref m);
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Releases all resources used by the <see cref="Control"/>.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            DragOver -= ListViewNF_DragOver;
            scrollTimer.Tick -= autoScroll_Tick;
            scrollTimer.Dispose();

            if(disposing)
            {
                if(changeDelayTimer != null)
                {
                    changeDelayTimer.Tick -= ChangeDelayTimerTick;
                    changeDelayTimer.Dispose();
                }
            }

            try
            {
                base.Dispose(disposing);
            }
            catch (Exception)
            {
            }
        }

        private static bool AreSelectedIndicesEqual(int[] current, int[] old)
        {
            if (current == null || old == null)
            {
                return false;
            }
            if (current.Length != old.Length)
            {
                return false;
            }

            for (int i = 0; i < current.Length; i++)
            {
                if (current[i] != old[i])
                {
                    return false;
                }
            }

            return true;
        }

        private void OnListScrollUpdateOrPaintSync()
        {
            try
            {
                Scrolled?.Invoke(this, EventArgs.Empty);
            }
            // Window handle is invalid - this exception leads to STA exceptions which crash the application.
            // This exception may happen if the last item was deleted and the scrollbar got hidden of the ListView.
            // This behaviour is implemented within all Window based ListViews and uses a `PostMessage()`. 
            // The app may crash during the processing of the message if the handle is no more (re)used,
            // E.g. the app was closed and no new instance allocated the (now invalid) handle.
            catch (Exception)
            {
                // ignored - nothing relevant to do here
            }
        }

        private static void ResolveGroupIdAccessor()
        {
            if (groupIdAccessorResolved)
            {
                return;
            }

            groupIdAccessorResolved = true;
            try
            {
                propertyGroupId = typeof(ListViewGroup).GetProperty("ID", BindingFlags.Instance | BindingFlags.NonPublic);
                if (propertyGroupId == null)
                {
                    fieldGroupId = typeof(ListViewGroup).GetField("id", BindingFlags.Instance | BindingFlags.NonPublic);
                }
            }
            catch (Exception)
            {
                propertyGroupId = null;
                fieldGroupId = null;
            }
        }

        private void OnPaintGroupHeaders(Graphics graphics)
        {
            ResolveGroupIdAccessor();
            if (propertyGroupId == null && fieldGroupId == null)
            {
                return;
            }

            if (Items.Count == 0)
            {
                return;
            }
            
            foreach (ListViewGroup group in Groups)
            {
                var rect = new RECT { Top = 1 };
                int groupId = propertyGroupId != null
                    ? (int)propertyGroupId.GetValue(group)
                    : (int)fieldGroupId.GetValue(group);

                // LVM_GETGROUPRECT
                if (SendMessageGetGroupRect(Handle, 0x1062, (IntPtr)groupId, ref rect)
                    != IntPtr.Zero)
                {
                    if (rect.Bottom > rect.Top && rect.Right > rect.Left)
                    {
                        var bounds = new Rectangle(rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top);
                        var bmp = new Bitmap(rect.Right - rect.Left, rect.Bottom - rect.Top);

                        using (var gfx = Graphics.FromImage(bmp))
                        {
                            var bounds2 = new Rectangle(0, 0, bounds.Width, bounds.Height);
                            var font = GroupHeaderFont ?? Font;
                            gfx.FillRectangle(GroupHeaderBackgroundBrush, bounds2);

                            var textMeasurement = gfx.MeasureString(group.Header, font);
                            var textPoint = Geometry.CenterRectInRect(bounds2, new Rectangle(0, 0, bounds2.Width, (int)textMeasurement.Height));
                            gfx.DrawString(group.Header, font, GroupHeaderTextBrush, textPoint);

                            var lineX = textPoint.X + textMeasurement.Width + 4;
                            var lineY = (int)Math.Round(textMeasurement.Height / 2) + 1;
                            gfx.DrawLine(GroupHeaderLinePen, lineX, lineY, bounds2.Width, lineY);
                        }

                        graphics.DrawImageUnscaled(bmp, bounds.Location);
                        bmp.Dispose();
                    }
                }
            }
        }

        private void AddFakeDragLine()
        {
            fakeDragLine = new Label
                               {
                                   BackColor = WinFormsThemeManager.Get (ThemeColors.ControlForeground).Color,
                                   Width = ClientSize.Width,
                                   Height = 2,
                                   Anchor = AnchorStyles.Left | AnchorStyles.Right,
                                   Visible = false
                               };
            Controls.Add(fakeDragLine);
        }

        private void ListViewNF_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Effect != DragDropEffects.None)
            {
                fakeDragLine.Visible = false;
                scrollTimer.Enabled = false;
            }

            // prevent invalid index drop, note that we do not change the item order now jet, the user can accept or not.
            dragStartIndex = -1;
        }

        private void ListViewNF_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (e.Item is ListViewItem listItem)
            {
                dragStartIndex = listItem.Index;
                dragTargetIndex = -1;
            }
        }

        private void ListViewNF_MouseLeave(object sender, EventArgs e)
        {
            scrollTimer.Enabled = false;
        }

        private void autoScroll_Tick(object sender, EventArgs e)
        {
            SendMessage(Handle, WM_VSCROLL, (IntPtr)mintScrollDirection, IntPtr.Zero);
        }

        private void OnOverrideColumnWidthChange(object sender, EventArgs e)
        {
            if (OverrideColumnWidthChange != null)
            {
                OverrideColumnWidthChange(sender, e);
            }
        }

        private void OnBeginningColumnWidthChanging(object sender, EventArgs e)
        {
            if (BeginningColumnWidthChanging != null)
            {
                BeginningColumnWidthChanging(sender, e);
            }
        }

        private void OnListScrolled(object sender, EventArgs e)
        {
            if (ListScrolled != null)
            {
                ListScrolled(sender, e);
            }
        }

        private void ListViewNF_DragOver(object sender, DragEventArgs e)
        {
            HandleAutoScroll(e);
            HandleDragLine(e);
        }

        private void HandleDragLine(DragEventArgs e)
        {
            if (View == View.Details)
            {
                if (e.Effect == DragDropEffects.Move || e.Effect == DragDropEffects.Scroll)
                {
                    var itemHeight = Items.Count > 0 ? Items[0].Bounds.Height : 21;
                    var currentPoint = PointToClient(new Point(e.X, e.Y));
                    
                    // check if the drag mouse holds above an existing item
                    var overItem = GetItemAt(currentPoint.X, currentPoint.Y);

                    // try to detect the current item which is likely near the target position (so we are able to "insert")
                    var item = GetItemAt(currentPoint.X, currentPoint.Y + itemHeight / 2);
                    var index = item != null ? item.Index : -1;
                    var itemBounds = item != null ? item.Bounds : Rectangle.Empty;

                    if (item == null && overItem != null && overItem.Index == Items.Count - 1)
                    {
                        // last item is selected and no more items: the i intent to add below the last item
                        index = Items.Count;
                        dragTargetIndex = index;

                        itemBounds = overItem.Bounds;
                        if (dragStartIndex == -1)
                        {
                            // foreign drag&drop: draw the line below the last item.
                            itemBounds.Offset(0, itemHeight);
                        }
                    }

                    if (overItem == null && item == null)
                    {
                        // we are not over an item aka the list "empty" space: try to detect if we are inband
                        if (ClientRectangle.Contains(currentPoint))
                        {
                            if (Items.Count == 0 || Items[Items.Count - 1].Bounds.Bottom < currentPoint.Y)
                            {
                                // move / copy to bottom
                                index = Items.Count;
                                dragTargetIndex = index;
                                // draw the line below the last item.
                                itemBounds = Items.Count > 0
                                    ? Items[Items.Count - 1].Bounds
                                    : new Rectangle(0, 0, ClientSize.Width, itemHeight);
                                itemBounds.Offset(0, itemHeight);
                            }
                        }
                    }

                    if (index != -1 && Items.Count > 0)
                    {
                        fakeDragLine.Visible = true;
                        fakeDragLine.BackColor = WinFormsThemeManager.Get (ThemeColors.ControlForeground).Color;
                        int height = itemBounds.Top;
                        if (height < itemHeight)
                            height = itemHeight;
                        if (height >= ClientSize.Height + itemHeight)
                            height = ClientSize.Height + itemHeight;
                        // ReSharper disable RedundantTernaryExpressionBranch
                        dragTargetIndex = index + (index > dragStartIndex && dragStartIndex != -1 ? -1 : 0);
                        // ReSharper restore RedundantTernaryExpressionBranch
                        fakeDragLine.Top = height;
                        fakeDragLine.Invalidate(true);
                        fakeDragLine.Visible = !forceDragLineHide;
                    }
                    else
                    {
                        fakeDragLine.Visible = false;
                        Invalidate(true); // might be a previous left over?
                    }

                    return;
                }
            }
            fakeDragLine.Visible = false;
        }

        private void HandleAutoScroll(DragEventArgs e)
        {
            Point pt = PointToClient(new Point(e.X, e.Y));
            if (pt.Y <= this.Font.Height)
            {
                mintScrollDirection = 0;
                scrollTimer.Enabled = true;
                System.Windows.Forms.Application.DoEvents();
            }
            else if (pt.Y >= ClientSize.Height - this.Font.Height)
            {
                mintScrollDirection = 1;
                scrollTimer.Enabled = true;
                System.Windows.Forms.Application.DoEvents();
            }
            else
            {
                scrollTimer.Enabled = false;
            }
        }

        private void ListViewNF_DragLeave(object sender, EventArgs e)
        {
            fakeDragLine.Visible = false;
        }

        private bool TrackAndCheckSelection()
        {
            int[] newIndices = new int[SelectedIndices.Count];
            SelectedIndices.CopyTo(newIndices, 0);

            bool isSameSelection = AreSelectedIndicesEqual(newIndices, selectedIndices);

            selectedIndices = newIndices;

            return !isSameSelection || selectedIndices.Length == 0;
        }

        private void ChangeDelayTimerTick(object sender, EventArgs e)
        {
            selectedIndexChangedPending = false;

            changeDelayTimer.Enabled = false;

            if (TrackAndCheckSelection())
            {
                base.OnSelectedIndexChanged(new EventArgs());
            }
        }

        #region IScroll Implementation
        private readonly Timer scrollTimer;
        private int mintScrollDirection;
        private Label fakeDragLine;
        private bool forceDragLineHide;
        private int dragStartIndex = -1;
        private int dragTargetIndex = -1;
        #endregion IScroll Implementation

        private int[] selectedIndices;
        private Timer changeDelayTimer;
        private bool isInWmPaint;
        private bool selectedIndexChangedPending;

        private static FieldInfo fieldGroupId;
        private static PropertyInfo propertyGroupId;
        private static bool groupIdAccessorResolved;
        // ReSharper disable InconsistentNaming
        private const int WM_VSCROLL = 0x115;
        private const int SB_LINEUP = 0;
        private const int SB_LINEDOWN = 1;
        private const int WM_PAINT = 0xf;
        private const int WM_ERASEBKGND = 0x14;
        private const int WM_REFLECT_NOTIFY = 0x2000 + WM_NOTIFY;
        private const int NM_CUSTOM_DRAW = -12;
        private const int WM_NOTIFY = 0x4E;
        private const int HDN_FIRST = -300;
        private const int HDN_BEGINTRACK = HDN_FIRST - 26;
        // ReSharper restore InconsistentNaming

        private struct NMHDR
        {
            public readonly IntPtr hwndFrom;
            public readonly IntPtr idFrom;
            public readonly int code;
        }

        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto, EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto, EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessageGetGroupRect(IntPtr hWnd, int wMsg, IntPtr wParam, ref RECT rect);
    }
}
