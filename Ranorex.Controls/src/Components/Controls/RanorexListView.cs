/*
 * Owner-drawn WinForms list view that mirrors a typed list of items as tiles, painting each tile's
 * background, fitted or centered image and clipped caption itself. Setting Items rebuilds the
 * native ListViewItems, storing each source item in the Tag so selection and hover handlers can
 * cast it back to T. Mouse movement tracks a hovered item that the paint code highlights, while
 * selection changes are forwarded to SelectedAction or NoSelectionAction. A full-size hint label
 * covers the control when the item list is empty and HintText is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Controls.Utils;

namespace Ranorex.Controls.Components.Controls
{
  using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
  using ScrollBar = System.Windows.Forms.ScrollBar;
  internal class RanorexListView<T> : ListView where T : class, IItem
  {
    private T hoveredItem;
    /// <summary>
    /// Both callbacks default to empty delegates, so they can be invoked without a null check when
    /// nobody has assigned a handler.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
    public Action<T> SelectedAction = delegate { };
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
    public Action NoSelectionAction = delegate { };

    private readonly ScrollBar bar = new HScrollBar();
    /// <summary>
    /// Child label stretched over the whole control to show HintText while there are no items; its
    /// bounds follow SizeChanged.
    /// </summary>
    private readonly Label Hint = new Label();
    private List<T> items = new List<T>();

    public RanorexListView()
    {
      if (DesignMode)
        return;
      SelectedAction = delegate { };
      SelectedIndexChanged += SmoothListView_SelectedIndexChanged;
      OwnerDraw = true;
      ShowItemToolTips = false;
      Controls.Add(Hint);
      ShowHint();
      SizeChanged += RanorexListView_SizeChanged;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
    public List<T> Items
    {
      get { return items; }
      // Replacing the list rebuilds all ListViewItems; changing the existing list in place instead
      // needs a call to UpdateItems() before the view reflects it.
      set
      {
        items = value;
        UpdateItems(items);
      }
    }

    /// <summary>
    /// The colour of the border for a hovered element in the list.
    /// </summary>
    public Color HoverBorderColor { get; set; }
    /// <summary>
    /// The colour of the border for a selected element in the list.
    /// </summary>
    public Color SelectionBorderColor { get; set; }
    /// <summary>
    /// The colour of the background for a hovered element in the list.
    /// </summary>
    public Color HoverBackgroundColor { get; set; }
    public Color SelectionBackgroundColor { get; set; }
    public Color TextColor { get; set; }
    public string HintText { get; set; }
    public Color HintTextColor { get; set; }
    public Font HintTextFont { get; set; }
    public int ItemPadding { get; set; }
    public int Slots { get; set; }
    public bool SkipImageScaling { get; set; }

    public static IItem CreateDefaultItem(string text, Image image)
    {
      return new DefaultItem(text, image);
    }

    /// <summary>
    /// Divides the control into xAxis columns and yAxis rows; both must be non-zero. When there are
    /// more items than columns, the horizontal scroll bar's height is also taken off each tile.
    /// Example: Width 600, Height 200, xAxis 3, yAxis 1, ItemPadding 5 and two items give a 200 by
    /// 190 tile; four items reduce the height further by the bar height.
    /// </summary>
    public void AjustTileSizeForItems(int xAxis, int yAxis)
    {
      int width = Width/xAxis;
      int hScrollBarHeight = 0;
      if (xAxis < Items.Count)
      {
        hScrollBarHeight = bar.Height;
      }
      int elementPadding = ItemPadding*2 + hScrollBarHeight;
      TileSize = new Size(width, (Height/yAxis) - elementPadding);
      LayoutItems();
    }

    /// <summary>
    /// Sends LVM_ARRANGE to the native control so tiles are repositioned after TileSize changes;
    /// reading Handle creates the window handle if it does not exist yet.
    /// </summary>
    public void LayoutItems()
    {
      FormsUtil.SendMessage(Handle, FormsUtil.LVM_ARRANGE, (IntPtr)(-1), IntPtr.Zero);
    }

    public void UpdateItems()
    {
      UpdateItems(items);
    }

    /// <summary>
    /// Selecting the first item raises SelectedIndexChanged, which then calls SelectedAction; with
    /// no items, NoSelectionAction is called directly.
    /// </summary>
    public void SelectFirst()
    {
      if (base.Items.Count > 0)
        base.Items[0].Selected = true;
      else
        NoSelectionAction();
    }

    /// <summary>
    /// Hit-tests the cursor as a 1 by 1 rectangle against each item rectangle, and the first match
    /// becomes the hovered item. Over empty space the previous hover is kept; only OnMouseLeave and
    /// OnLostFocus clear it.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      for (int i = 0; i < base.Items.Count; i++)
      {
        if (GetItemRect(i).IntersectsWith(new Rectangle(e.Location, new Size(1, 1))))
        {
          HoverOver(base.Items[i]);
          return;
        }
      }
    }

    protected override void OnItemMouseHover(ListViewItemMouseHoverEventArgs e)
    {
      base.OnItemMouseHover(e);
    }

    protected override void OnLostFocus(EventArgs e)
    {
      hoveredItem = null;
      base.OnLostFocus(e);
      Invalidate();
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      base.OnMouseLeave(e);
      if (hoveredItem != null)
      {
        hoveredItem = null;
        Invalidate();
      }
    }

    /// <summary>
    /// Paint order is background, then image, then text, so the caption is drawn over the image.
    /// </summary>
    protected override void OnDrawItem(DrawListViewItemEventArgs e)
    {
      var item = e.Item.Tag as IItem;
      var bounds = e.Item.Bounds;
      // The first tile is narrowed by 3 pixels on the left and the last by 1 on the right, and
      // every tile is shifted down 1 pixel.
      if (e.Item.Index == 0)
      {
        bounds.X += 3;
        bounds.Width -= 3;
      }

      if (e.ItemIndex == Items.Count - 1)
      {
        bounds.Width -= 1;
      }

      bounds.Y += 1;

      int padding = ItemPadding;
      DrawBackground(item, e.Item.Selected, bounds, e.Graphics);

      Rectangle textArea;
      string text = ClipText(e.Item.Text, Font, bounds, padding, out textArea);
      // The image area is whatever height remains above the caption, shrunk by ItemPadding on
      // every side.
      var imageArea = new Rectangle(bounds.Left, bounds.Top, bounds.Width, bounds.Height - textArea.Height);
      imageArea.Inflate(new Size(-padding, -padding));

      var img = item.Image;
      Rectangle target = img != null ? ScaleImageArea(img, bounds, imageArea) : imageArea;
      // With SkipImageScaling the image keeps its own size and is centered in the image area,
      // replacing the fitted rectangle.
      if (SkipImageScaling && img != null)
      {
        int xPos = imageArea.Left + (imageArea.Width - img.Width) / 2;
        int yPos = imageArea.Top + (imageArea.Height - img.Height) / 2;
        target = new Rectangle(xPos, yPos, img.Width, img.Height);
      }

      if (img != null)
      {
        e.Graphics.DrawImage(img, target);
      }
      e.Graphics.DrawString(text, Font, new SolidBrush(TextColor), new PointF(textArea.Left, textArea.Top));
    }

    public class DefaultItem : IItem
    {
      public DefaultItem(string text, Image icon)
      {
        Text = text;
        Image = icon;
      }

      public Image Image { get; set; }

      public string Text { get; set; }
    }

    private static Rectangle ScaleImageArea(Image img, Rectangle bounds, Rectangle availableArea)
    {
      return Measure.FitRectangle(availableArea, new Rectangle(0, 0, img.Width, img.Height));
    }

    /// <summary>
    /// Measures the text and, if it is wider than the tile minus padding on both sides, estimates
    /// how many characters fit from the average character width. Example: 20 characters measuring
    /// 200 pixels average 10 each; a 120-pixel tile with padding 10 leaves 100, so 10 characters
    /// fit, and 6 are kept followed by " ...". Fewer than 5 fitting characters produce "..." alone.
    /// </summary>
    private static string ClipText(string text, Font font, Rectangle bounds, int padding, out Rectangle textArea)
    {
      Size areaSize = TextRenderer.MeasureText(text, font);
      double widthOfText = areaSize.Width;
      double heightOfString = areaSize.Height;

      const string dots = " ...";
      if (widthOfText > (bounds.Width - 2 * padding))
      {
        var avgCharSize = widthOfText / text.Length;
        widthOfText = bounds.Width - 2 * padding;
        int charsAmount = (int)(widthOfText / avgCharSize);
        if (charsAmount < dots.Length + 1)
          text = "...";
        else
          text = text.Substring(0, charsAmount - dots.Length) + dots;
      }

      // The caption is centered horizontally and placed at the tile's bottom, with ItemPadding
      // kept below it.
      int left = bounds.Left + (int)((bounds.Width / 2.0) - (widthOfText / 2.0));
      int top = bounds.Top + (int)(bounds.Height - heightOfString - padding);
      textArea = new Rectangle(left, top, (int)widthOfText, (int)heightOfString);
      return text;
    }

    /// <summary>
    /// Width and height are reduced by 1 because DrawRectangle paints one pixel past the given
    /// size, which keeps the border inside the bounds.
    /// </summary>
    private static void DrawBackGround(Graphics g, Rectangle bounds, Color b, Color bg)
    {
      var pen = new Pen(b);
      var brush = new SolidBrush(bg);
      g.FillRectangle(brush, bounds.Left, bounds.Top, bounds.Width - 1, bounds.Height - 1);
      g.DrawRectangle(pen, bounds.Left, bounds.Top, bounds.Width - 1, bounds.Height - 1);
    }
    /// <summary>
    /// Only the first selected item is reported; its Tag holds the source item set in UpdateItems.
    /// </summary>
    private void SmoothListView_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (this.SelectedItems.Count > 0)
      {
        var item = (T)SelectedItems[0].Tag;
        SelectedAction(item);
      }
      else
      {
        NoSelectionAction();
      }
      Invalidate();
    }
    /// <summary>
    /// Iterates the items field, clears and re-adds every ListViewItem, and toggles the hint
    /// depending on whether the list is empty.
    /// </summary>
    private void UpdateItems(List<T> items)
    {
      base.Items.Clear();
      foreach (var item in this.items)
      {
        var newItem = new ListViewItem(item.Text) { Tag = item };
        base.Items.Add(newItem);
      }

      if (items.Count == 0)
        ShowHint();
      else
        HideHint();
    }

    /// <summary>
    /// Invalidates only when the hovered item actually changes, so mouse moves within one tile do
    /// not trigger repaints.
    /// </summary>
    private void HoverOver(ListViewItem i)
    {
      var item = (T)i.Tag;
      if (hoveredItem != item)
      {
        hoveredItem = item;
        Invalidate();
      }
    }

    /// <summary>
    /// Selection styling wins over hover styling; items that are neither get no background painted.
    /// </summary>
    private void DrawBackground(IItem item, bool selected, Rectangle bounds, Graphics g)
    {
      if (selected)
        DrawBackGround(g, bounds, SelectionBorderColor, SelectionBackgroundColor);
      else if (item == hoveredItem)
        DrawBackGround(g, bounds, HoverBorderColor, HoverBackgroundColor);
    }

    /// <summary>
    /// Does nothing while HintText is null or empty, so the constructor's call only shows a hint if
    /// one was already set.
    /// </summary>
    private void ShowHint()
    {
      if (!string.IsNullOrEmpty(HintText))
      {
        Hint.Text = HintText;
        Hint.Font = HintTextFont;
        Hint.ForeColor = HintTextColor;
        Hint.Visible = true;
        Hint.TextAlign = ContentAlignment.MiddleCenter;
        UpdateHintPos();
      }
    }

    private void UpdateHintPos()
    {
      Hint.Left = 0;
      Hint.Top = 0;
      Hint.Width = Width;
      Hint.Height = Height;
    }

    private void HideHint()
    {
      Hint.Visible = false;
    }

    private void RanorexListView_SizeChanged(object sender, EventArgs e)
    {
      UpdateHintPos();
    }
  }
}
