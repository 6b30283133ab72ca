/*
 * Wraps a mobile UI element and sends touches, orientation changes, back key presses and row
 * selection to the device through the app logic channel, using action handlers registered in the
 * constructor. Children combine the ones reported by the channel with virtual children built from
 * a JSON string stored under the "rxvuiet" property. These virtual children are rebuilt at
 * construction and on every Update. Attribute writes go to the channel and then reload the cached
 * properties. Equality and hashing both rest on the element's Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Core.Remoting;
using Ranorex.Libs;
using Ranorex.Plugin.Mobile.Device.Channels;
using Ranorex.Plugin.Mobile.PlatformComponents.Conversion;
using Ranorex.Core.Recorder.Touch;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using Ranorex.Libs.Collections;
using Ranorex.Plugin.Mobile.Capabilities.Actions;

namespace Ranorex.Plugin.Mobile.JalvaLor.Elements
{
    internal class GenericUiElement : MobileFlavorElement, ISelfHighlight
{
    /// <summary>
    /// Elements with these roles must keep at least one path attribute; MinPathAttributes reads
    /// this list.
    /// </summary>
    private static readonly List<Role> AttributeRequiredForUniqueIdentification = new() { Role.Form };
    /// <summary>
    /// Starts true. The IsClientRectangle getter and ConfigureAsHostChildDuplicate only ever set it
    /// to false, so once cleared it stays false there.
    /// </summary>
    protected          bool            isClientRectangleClsComp = true;

    private delegate void AddAdditionalPropertiesDelegate();

    private static readonly Logger logger = NLog.LogManager.GetCurrentClassLogger();

    protected const      int InvokeActionArgCount = 4;
    internal             List<MobileFlavorElement> VirtualChildren { set => virtualChildren = value; }

    protected List<MobileFlavorElement> virtualChildren = new();

    public GenericUiElement(IAppLogicChannel           appChannel,
                            IPlatformRanorexConversion platformConverter,
                            Dictionary<string, object> properties,
                            MobileFlavorElement       parent)
        : base(appChannel, platformConverter, properties, parent)
    {
        // Two action names are routed to the same touch handler.
        actionHandlers.Add("press", TouchActionHandler);
        actionHandlers.Add(TouchAction.ActionName, TouchActionHandler);
        actionHandlers.Add(SetOrientationAction.ActionName, SetOrientationActionHandler);
        actionHandlers.Add(PressBackKeyAction.ActionName, ActionPressBackKey);
        actionHandlers.Add(SelectComponentRowAction.ActionName, ActionSelectComponentRow);
        // Builds the first set of virtual children from the element's current properties, after
        // the handlers are registered.
        UpdateVirtualChildren();
    }

    public static GenericUiElement ConstructUITree(List<PropertiesElement> propElements,
                                                   IAppLogicChannel        appLogicChannel,
                                                   IPlatformRanorexConversion converter)
    {
        // Each node is created as a GenericUiElement that shares this channel and converter, and
        // its parent is supplied by GetUITree.
        return GetUITree<GenericUiElement>(
            (propEle, parent) => new(appLogicChannel, converter, propEle.Properties, parent), propElements);
    }

    public void Click()
    {
        // A default TouchEvent is used with no element location set.
        TouchEvent touchEvent = new();
        Touch(touchEvent);
    }

    public virtual void Highlight(int msTimeout)
    {
        AppLogicChannel.Highlight(this, msTimeout);
    }

    private object TouchActionHandler(Core.Element element, params object[] arguments)
    {
        // The touch location comes from the action arguments. The default touch type and pointer
        // id 0 describe a single plain touch.
        var elementLocation = GetLocationFromArgs(arguments);

        TouchEvent theEvent = new()
                              {
                                  TouchType       = default(TouchEvent.TouchTypes),
                                  ElementLocation = elementLocation,
                                  PointerId       = 0
                              };

        Touch(theEvent);
        return null;
    }

    /// <summary>
    /// Failures are not thrown. Any exception becomes its full message as the return value, and
    /// null means success.
    /// </summary>
    public object SetOrientationActionHandler(Core.Element element, params object[] args)
    {
        try
        {
            SetOrientationAction.ParamsContract.Validate(args);
            var orientation = SetOrientationAction.ParamsContract.Arg0(args);
            AppLogicChannel.SetDeviceOrientation(orientation);
            return null;
        }
        catch (Exception ex)
        {
            return ExceptionHelper.GetExceptionFullMessage(ex);
        }
    }

    /// <summary>Presses the back key of the device.</summary>
    private object ActionPressBackKey(Core.Element element, object[] args)
    {
        try
        {
            PressBackKeyAction.ParamsContract.Validate(args);
            // The back key is replayed as the "{BACK}" key sequence with a null first argument.
            AppLogicChannel.ReplayKeySequence(null, "{BACK}");
            return null;
        }
        catch (Exception ex)
        {
            return ExceptionHelper.GetExceptionFullMessage(ex);
        }
    }

    /// <summary>Selects a component's row.</summary>
    /// <param name="element">The element the action is invoked on.</param>
    /// <param name="arguments">Method parameters.</param>
    /// <returns>
    /// Returns the error message or <c>null</c> if the selection was successful.
    /// </returns>
    /// <remarks>
    /// Arguments are expected to be the position parameters:
    /// <list type="bullet">
    /// <item>0 - Component Index</item>
    /// <item>1 - Row Index</item>
    /// </list>
    /// </remarks>
    private object ActionSelectComponentRow(Core.Element element, params object[] arguments)
    {
        try
        {
            // Index 0 is the component and index 1 the row. With fewer than two arguments the
            // indexer throws, and the catch returns that as a message. A null argument converts to
            // 0.
            int index0 = Convert.ToInt32(arguments[0]);
            int index1 = Convert.ToInt32(arguments[1]);

            AppLogicChannel.InvokeAction(this, "SelectRowInComponent", index0, index1);

            return null;
        }
        catch (Exception ex)
        {
            return ExceptionHelper.GetExceptionFullMessage(ex);
        }
    }

    public override IList<MobileFlavorElement> GetChildren()
    {
        // Copies the channel's children into a new list and then adds the virtual children, so
        // virtual ones always come last.
        var children = new List<MobileFlavorElement>(AppLogicChannel.GetChildren(this));

        children.AddRange(virtualChildren);

        return children;
    }

    public override bool IsClientRectangle
    {
        get
        {
            object detachedAsNecessaryProp;
            // The hard cast throws if "islayoutnode" holds a non-bool value. When it is true, the
            // field is cleared for good.
            if (Properties.TryGetValue("islayoutnode", out detachedAsNecessaryProp) &&
                (bool) detachedAsNecessaryProp == true)
            {
                isClientRectangleClsComp = false;
            }

            return isClientRectangleClsComp;
        }
    }

    public void ConfigureAsHostChildDuplicate()
    {
        isClientRectangleClsComp = false;
    }

    public override void SetAttributeValue(Core.Element element, string name, object value)
    {
        // An exception from SetValue reaches the caller. Only the later property reload is
        // guarded.
        AppLogicChannel.SetValue(this, value, name);

        try
        {
            // Reloads the properties so the cached attributes match the device. If this fails, the
            // old dictionary stays in place and a warning is logged.
            propertiesClsComp = new CaseInsensitiveDictionary<object>(AppLogicChannel.GetProperties(this));
        }
        catch (Exception ex)
        {
            logger.Warn("Failed to update element attributes after attribute value was set: " + ex);
        }
    }

    public override bool EnsureVisible()
    {
        return AppLogicChannel.EnsureVisible(this);
    }

    public override void GetDynamicDescriptors(
        out IList<AttributeDescriptor> attributes,
        out IList<ActionDescriptor>    actions)
    {
        base.GetDynamicDescriptors(out attributes, out actions);
    }

    /// <summary>
    /// Tells the framework not to cache this element.
    /// </summary>
    protected internal override bool DontCache => true;

    protected internal override int MinPathAttributes
    {
        // Some elements need at least one attribute so that they don't end up
        // with a completely empty path.
        get
        {
            // For example, a Form element, or one with a "MobileApp" capability, returns 1 instead
            // of the base value.
            if (AttributeRequiredForUniqueIdentification.Contains(role) || IsApplicationElement)
            {
                return 1;
            }
            else
            {
                return base.MinPathAttributes;
            }
        }
    }

    public override bool IsEqual(FlavorElement flavorElem)
    {
        if (flavorElem is not GenericUiElement gUiElem)
        {
            return false;
        } // If both flavor elements are generic check for their IDs.

        // Any other flavor element type compares unequal, even if it has the same Id.
        return Id == gUiElem.Id;
    }

    public override int GetHashCode()
    {
        // The hash uses the same Id as IsEqual, so equal elements hash alike.
        return Convert.ToInt32(Id);
    }

    /// <summary>
    /// Combines two list of objects in to one. pushFront goes in the front, args
    /// after it.
    /// </summary>
    /// <param name="pushFront">List of objects to go to the front.</param>
    /// <param name="args">List of objects to go after the pushFront list.</param>
    /// <returns>Combined list.</returns>
    protected List<object> ConcatenateArgs(List<object> pushFront, params object[] args)
    {
        // Capacity is set for both inputs. For example, pushFront [a, b] and args [c] give [a, b,
        // c].
        List<object> argsList = new(pushFront.Count + args.Length);
        foreach (object o in pushFront)
        {
            argsList.Add(o);
        }

        argsList.AddRange(args);

        return argsList;
    }

    protected bool IsApplicationElement
    {
        get
        {
            foreach (Capability c in capabilities)
            {
                // A capability is recognized by its display name alone.
                if (c.DisplayName == "MobileApp")
                {
                    return true;
                }
            }

            return false;
        }
    }

    protected List<MobileFlavorElement>GetVirtualChildren()
    {
        // With no "rxvuiet" property the element has no virtual children, and an empty list is
        // returned.
        if (!propertiesClsComp.TryGetValue("rxvuiet", out var data))
        {
            return new ();
        }

        // The property is cast to a string and parsed as a JSON list of virtual element data, with
        // this element as the host and top-level parent.
        var paths = (string)data;

        JsonVirtualUIBuilder builder = new JsonVirtualUIBuilder();
        IList<VirtualUiElement> virtualElements = builder.Build(paths, this);

        List<MobileFlavorElement> children = new();
        foreach (var element in virtualElements)
        {
            children.Add(element);
        }

        return children;
    }

    /// <summary>
    /// Update virtual children elements.
    /// </summary>
    private void UpdateVirtualChildren()
    {
        // The old list object is emptied before the field points to the new one, so anything still
        // holding the old list sees it empty.
        virtualChildren.Clear();
        virtualChildren = GetVirtualChildren();
    }

    public override void Update()
    {
        try
        {
            // Properties are updated before the virtual children are rebuilt, so the rebuild reads
            // the refreshed "rxvuiet" value. Any exception in either step is swallowed and marks
            // the element invalid.
            UpdateProperties();
            UpdateVirtualChildren();
        }
        catch
        {
            isValid = false;
        }
    }
}
}
