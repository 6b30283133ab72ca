/*
 * Wraps an existing WinForms flavor element so that a POS ListBox window is reported with the List
 * role, while keeping the wrapped element's handle, geometry, state, attributes and actions.
 * Nearly every member forwards to the element held in wfe. GetElementCapabilities lets that
 * element fill all three outputs and then overwrites only the role. Item-level elements reach the
 * control through GetItemsCount and InvokeRemotely, which run delegates against the control
 * through the wrapped element. Looking up a child by screen point yields null.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core;
using static Ranorex.Plugin.WinForms.RemotelyInvokedMethods.PosListBox;

namespace Ranorex.Plugin.CustomControls.PosListBox;

/// <summary>
/// FlavorElement implementation for POS ListBox controls
/// </summary>
public sealed class WinFormsPosListBoxFlavorElement : WinFormsBaseFlavorElement
{
    /// <summary>
    /// The wrapped element must not be null: the constructor reads its Handle in the base call
    /// before the assignment, and every forwarded member dereferences it.
    /// </summary>
    private readonly WinFormsFlavorElement wfe;

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public WinFormsPosListBoxFlavorElement(WinFormsFlavorElement wfe) : base(wfe.Handle,
        WinFormsFlavor.Instance.Name)
    {
        this.wfe = wfe;
    }

    /// <summary>
    /// Gets the underlying Windows Forms control.
    /// </summary>
    public System.Windows.Forms.Control GetUnderlyingControl()
    {
        return System.Windows.Forms.Control.FromChildHandle(Handle);
    }

    /// <inheritdoc />
    public override bool Valid => wfe.Valid;

    /// <inheritdoc />
    public override Rectangle ElementRectangle => wfe.ElementRectangle;

    /// <inheritdoc />
    public override bool IsClientRectangle => wfe.IsClientRectangle;

    /// <inheritdoc />
    public override bool Visible => wfe.Visible;

    /// <inheritdoc />
    public override bool HasFocus => wfe.HasFocus;

    /// <inheritdoc />
    public override bool Enabled => wfe.Enabled;

    /// <inheritdoc />
    public override bool EnsureVisible()
    {
        return wfe.EnsureVisible();
    }

    /// <inheritdoc />
    public override void Focus()
    {
        wfe.Focus();
    }

    /// <inheritdoc />
    public override object GetAttributeValue(Element element, string name)
    {
        return wfe.GetAttributeValue(element, name);
    }

    /// <inheritdoc />
    public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation,
        out FindRefineMode refineMode)
    {
        refineMode = FindRefineMode.None;
        return null;
    }

    /// <inheritdoc />
    public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes,
        out IList<ActionDescriptor> actions)
    {
        wfe.GetDynamicDescriptors(out attributes, out actions);
    }

    /// <inheritdoc />
    public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities,
        out string preferredCap)
    {
        wfe.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);
        // The role is set after forwarding, so it replaces whatever role the wrapped element
        // reported, while the capabilities and preferred capability stay as the wrapped element
        // gave them.
        role = Role.List;
    }

    /// <summary>
    /// Gets the number of items in the underlying POS ListBox control
    /// </summary>
    public int GetItemsCount()
    {
        // A null or non-int reply from the remote count delegate reads as 0 items.
        return wfe.InvokeRemotely(PosListBoxGetItemsCount, null) as int? ?? 0;
    }

    /// <inheritdoc />
    public override object InvokeAction(Element element, string name, object[] args)
    {
        return wfe.InvokeAction(element, name, args);
    }

    /// <summary>
    /// Invokes a remote method.
    /// </summary>
    public object InvokeRemotely(RemotelyInvokedDelegate deleg, object inputData)
    {
        return wfe.InvokeRemotely(deleg, inputData);
    }

    /// <inheritdoc />
    public override void SetAttributeValue(Element element, string name, object value)
    {
        wfe.SetAttributeValue(element, name, value);
    }

    /// <inheritdoc />
    protected override object[] GetRuntimeTokenValues()
    {
        // The token is made from the wrapped element's handle and the flavor name, so the
        // element's identity follows its native window.
        return new object[]
        {
            wfe.Handle, WinFormsConstants.FlavorName
        };
    }
}
