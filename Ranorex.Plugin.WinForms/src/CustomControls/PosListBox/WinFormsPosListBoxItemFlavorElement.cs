/*
 * Represents one item of a PosListBox control, addressed by its zero-based Index, and answers most
 * queries through remote calls on the owning list box element. Text, cell count, selection and
 * each named field in DynamicAttributesNameMapping take one remote call with Index as the
 * argument. The bounds need one call per earlier item to add up item heights. Visible follows from
 * those bounds, Enabled and HasFocus are constant, and the children rule creates one cell element
 * per GetCellsCount for each item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;
using Ranorex.Plugin.WinForms;

namespace Ranorex.Plugin.CustomControls.PosListBox;

public sealed class WinFormsPosListBoxItemFlavorElement : FlavorElement
{
    public WinFormsPosListBoxItemFlavorElement(WinFormsPosListBoxFlavorElement wfe, int index)
        : base(WinFormsFlavor.Instance.Name)
    {
        Wfe = wfe;
        Index = index;
    }

    public WinFormsPosListBoxFlavorElement Wfe { get; private set; }
    public int Index { get; private set; }

    public override bool Valid
    {
        get { return Wfe.Valid; }
    }

    /// <summary>
    /// Any exception while computing the bounds, such as a failed cast of a remote result, gives
    /// Rectangle.Empty, which also makes Visible false.
    /// </summary>
    public override Rectangle ElementRectangle
    {
        get
        {
            try
            {
                return CalcItemRect();
            }
            catch (Exception)
            {
                return Rectangle.Empty;
            }
        }
    }

    public override bool IsClientRectangle
    {
        get { return false; }
    }

    public override bool Visible
    {
        get { return !ElementRectangle.IsEmpty; }
    }

    public override bool HasFocus
    {
        get { return false; }
    }

    public override bool Enabled
    {
        get { return true; }
    }

    public override bool EnsureVisible()
    {
        return Wfe.EnsureVisible();
    }

    public override void Focus()
    {
        Wfe.Focus();
    }

    /// <summary>
    /// Names are matched case-sensitively: text, index and image are handled first, then lowercase
    /// names in the mapping read the matching remote field, e.g. "itemid" reads field "ItemID" of
    /// this item. Unknown names return null.
    /// </summary>
    public override object GetAttributeValue(Element element, string name)
    {
        switch(name)
        {
            case "text":
                return Wfe.InvokeRemotely(RemotelyInvokedMethods.PosListBox.PosListBoxItemGetText, Index);
            case "index":
                return Index;
            case "image":
                return null;
        }

        // invocations for attributes in map occur via invocation of Wfe attributes.
        if (DynamicAttributesNameMapping.TryGetValue(name, out string mappedAttributeName))
        {
            return GetAttributeValueInternal(mappedAttributeName);
        }

        return null;
    }

    public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
    {
        refineMode = FindRefineMode.SearchHierarchy;
        return null;
    }

    public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes,
                                               out IList<ActionDescriptor> actions)
    {
        attributes = new List<AttributeDescriptor>();
        // The remote result is cast to a List of five-entry arrays (name, target, type, index,
        // read-only), and each entry becomes one descriptor; no actions are offered.
        foreach (object[] valueArr in
                 (List<object[]>)Wfe.InvokeRemotely(RemotelyInvokedMethods.PosListBox.PosListBoxItemGetDynamicAttributes,
                                                    Index))
        {
            AttributeDescriptor d = new
                AttributeDescriptor((string)valueArr[0],                      //name,
                                    (string)valueArr[1],                      //target,
                                    (System.Type)valueArr[2],                 //type,
                                    (int)valueArr[3],                         //index,
                                    (bool)valueArr[4]);                       //read-only
            attributes.Add(d);
        }

        actions = new List<ActionDescriptor>();
    }

    public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
    {
        capabilities = new string[] { };
        preferredCap = null;
        role = Role.ListItem;
    }

    public override object InvokeAction(Element element, string name, object[] args)
    {
        if(name == "select")
        {
            // Selection is requested remotely and its result is discarded; every action returns
            // null.
            Wfe.InvokeRemotely(RemotelyInvokedMethods.PosListBox.PosListBoxItemSelect, Index);
        }

        return null;
    }

    /// <summary>
    /// Only names in the mapping are written; other names, including "text" and "index", are
    /// ignored.
    /// </summary>
    public override void SetAttributeValue(Element element, string name, object value)
    {
        // invocations for attributes in map occur via invocation of Wfe attributes.
        if (DynamicAttributesNameMapping.TryGetValue(name, out string mappedAttributeName))
        {
            SetAttributeValueInternal(mappedAttributeName, value);
        }
    }

    /// <summary>
    /// Takes an explicit index instead of Index, so GetItemScrolledYOffset can ask for the heights
    /// of earlier items.
    /// </summary>
    public int GetHeight(int index)
    {
        return (int)Wfe.InvokeRemotely(RemotelyInvokedMethods.PosListBox.PosListBoxItemGetHeight, index);
    }

    /// <summary>
    /// The children rule uses this count to create one cell element per position.
    /// </summary>
    public int GetCellsCount()
    {
        return (int)Wfe.InvokeRemotely(RemotelyInvokedMethods.PosListBox.PosListBoxItemGetItemsCount, Index);
    }

    protected override object[] GetRuntimeTokenValues()
    {
        return new object[] {Wfe.Handle, "PosListBoxItem", Index};
    }

    private object GetAttributeValueInternal(string name)
    {
        return Wfe.InvokeRemotely(RemotelyInvokedMethods.PosListBox.PosListBoxItemGetField, new object[] {Index, name});
    }

    private void SetAttributeValueInternal(string name, object value)
    {
        Wfe.InvokeRemotely(RemotelyInvokedMethods.PosListBox.PosListBoxItemSetField, new object[] {Index, name, value});
    }

    /// <summary>
    /// Starts from the client area narrowed by the scroll button width, places the item at the
    /// summed height of earlier items plus one pixel, and gives it this item's height. Example:
    /// client area at (10, 20) sized 200x100, buttons 30 wide, items 0 and 1 each 18 high, Index 2:
    /// the offset is 36 and the result is (10, 57) sized 170x18. An offset below zero or beyond the
    /// client height gives Rectangle.Empty.
    /// </summary>
    private Rectangle CalcItemRect()
    {
        int posListBoxButtonsWidth = (int)Wfe.InvokeRemotely(RemotelyInvokedMethods.PosListBox.PosListBoxGetScrollButtonsWidth, null);
        Rectangle elClientRect = Wfe.ElementClientRectangle;
        Rectangle rect = new Rectangle(0, 0, elClientRect.Width - posListBoxButtonsWidth, elClientRect.Height);
        int itemHeight = GetHeight(Index);

        int itemScrolledYOffset = GetItemScrolledYOffset();
        if(itemScrolledYOffset > rect.Height || itemScrolledYOffset < 0)
            return Rectangle.Empty;
        rect.Offset(0, itemScrolledYOffset + 1); // skip border
        rect.Height = itemHeight;
        rect.Offset(elClientRect.X, elClientRect.Y);
        return rect;
    }

    /// <summary>
    /// Adds the heights of items 0 to Index-1 with one remote call per item, so the cost grows with
    /// Index; for item 0 the result is 0.
    /// </summary>
    private int GetItemScrolledYOffset()
    {
        int ret = 0;
        for (int i = 0; i < Index; i++)
        {
            ret += GetHeight(i);
        }
        return ret;
    }

    /// <summary>
    /// Keys are the lowercase attribute names accepted by GetAttributeValue and SetAttributeValue,
    /// and values are the field names sent to the remote get and set calls.
    /// </summary>
    private static readonly Dictionary<string, string> DynamicAttributesNameMapping = new()
    {
        {"amount", "Amount"},
        {"backcolor", "BackColor"},
        {"clickeditemcellindex", "ClickedItemCellIndex"},
        {"courseorder", "CourseOrder"},
        {"description", "Description"},
        {"dotstrikeout", "DotStrikeout"},
        {"drawbottomline", "DrawBottomLine"},
        {"drawcheck", "DrawCheck"},
        {"drawcourse", "DrawCourse"},
        {"drawitemcellsfordescription", "DrawItemCellsForDescription"},
        {"drawnotowner", "DrawNotOwner"},
        {"drawpricelevel", "DrawPricelevel"},
        {"drawseatnumber", "DrawSeatNumber"},
        {"drawsmile", "DrawSmile"},
        {"drawtopline", "DrawTopLine"},
        {"drawvatpercent", "DrawVATPercent"},
        {"font", "Font"},
        {"forecolor", "ForeColor"},
        {"itemcells", "ItemCells"},
        {"itemid", "ItemID"},
        {"itemobject", "ItemObject"},
        {"level", "Level"},
        {"linkpoint", "LinkPoint"},
        {"pricelevelcode", "PricelevelCode"},
        {"seatnumber", "SeatNumber"},
        {"selectable", "Selectable"},
        {"selected", "Selected"},
        {"strikeout", "Strikeout"},
        {"tillid", "TillID"},
        {"treestate", "TreeState"},
        {"vatpercent", "VATPercent"},
        {"visible", "Visible"},
    };
}
