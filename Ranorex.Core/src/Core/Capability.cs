using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using Ranorex.Libs;

namespace Ranorex.Core;

/// <summary>
/// Represents a collection of related actions and attributes.
/// </summary>
[Serializable]
public class Capability : Descriptor, IEquatable<Capability> {
    /// <summary>
    /// Initializes a new instance of the <see cref="Capability"/> class.
    /// </summary>
    /// <param name="displayName">The display name of the capability.</param>
    /// <param name="shortName">The short name of the capability.</param>
    /// <param name="description">The description of the capability.</param>
    /// <param name="icon">The icon of the capability.</param>
    /// <param name="isUsefulContainer">Indicates whether the capabilty can act as a container for other nodes.</param>
    /// <param name="actions">The actions of the capability.</param>
    /// <param name="attributes">The attributes of the capability.</param>
    public Capability(string displayName, string shortName, string description,
                      Image icon, bool isUsefulContainer, IList<ActionDescriptor> actions,
                      IList<AttributeDescriptor> attributes)
        : this(displayName, shortName, description, icon, isUsefulContainer, actions, attributes, null, null) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Capability"/> class with a label attribute and no content attribute.
    /// </summary>
    public Capability(string displayName, string shortName, string description,
                      Image icon, bool isUsefulContainer, IList<ActionDescriptor> actions,
                      IList<AttributeDescriptor> attributes, string labelAttributeName)
        : this(displayName, shortName, description, icon, isUsefulContainer, actions, attributes, labelAttributeName, null) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Capability"/> class.
    /// </summary>
    /// <param name="displayName">The display name of the capability. The short name will equal the display name.</param>
    /// <param name="description">The description of the capability.</param>
    /// <param name="icon">The icon of the capability.</param>
    /// <param name="isUsefulContainer">Indicates whether the capabilty can act as a container for other nodes.</param>
    /// <param name="actions">The actions of the capability.</param>
    /// <param name="attributes">The attributes of the capability.</param>
    /// <param name="labelAttributeName">Name of the attribute to use as a label.</param>
    /// <param name="contentAttributeName">Name of the attribute to use as the content text.</param>
    public Capability(string displayName, string description,
                      Image icon, bool isUsefulContainer, IList<ActionDescriptor> actions,
                      IList<AttributeDescriptor> attributes, string labelAttributeName, string contentAttributeName)
        : this(displayName, displayName, description, icon, isUsefulContainer, actions,
               attributes, labelAttributeName, contentAttributeName) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Capability"/> class.
    /// </summary>
    /// <param name="displayName">The display name of the capability.</param>
    /// <param name="shortName">The short name of the capability.</param>
    /// <param name="description">The description of the capability.</param>
    /// <param name="icon">The icon of the capability.</param>
    /// <param name="isUsefulContainer">Indicates whether the capabilty can act as a container for other nodes.</param>
    /// <param name="actions">The actions of the capability.</param>
    /// <param name="attributes">The attributes of the capability.</param>
    /// <param name="labelAttributeName">Name of the attribute to use as a label.</param>
    /// <param name="contentAttributeName">Name of the attribute to use as the content text.</param>
    public Capability(string displayName, string shortName, string description,
                      Image icon, bool isUsefulContainer, IList<ActionDescriptor> actions,
                      IList<AttributeDescriptor> attributes, string labelAttributeName, string contentAttributeName)
        : base(displayName, description) {

        Descriptor.AssertValidName(shortName, "shortName");

        // Ordinal, case-sensitive keys kept in sorted order. SortedList.Add throws on a duplicate
        // or null name, so the constructor fails rather than dropping an entry.
        this.actions = new SortedList<string, ActionDescriptor>(StringComparer.Ordinal);
        this.attributes = new SortedList<string, AttributeDescriptor>(StringComparer.Ordinal);

        foreach (var action in actions) {
            this.actions.Add(action.Name, action);
        }

        foreach (var attribute in attributes) {
            // Sets the back-reference on the caller's descriptor object itself, so a descriptor
            // passed to two capabilities ends up pointing at the last one constructed.
            attribute.Container = this;
            this.attributes.Add(attribute.Name, attribute);
        }

        // The field is reassigned to the wrapper, so the sorted list built above is held only
        // inside it.
        this.actions = new ReadOnlyDictionaryWrapper<string, ActionDescriptor>(this.actions);
        this.attributes = new ReadOnlyDictionaryWrapper<string, AttributeDescriptor>(this.attributes);

        this.shortDisplayName = shortName;
        // ShortDisplayName keeps the given casing while ShortName is lowercased, e.g. "Dyn" gives
        // "Dyn" and "dyn".
        this.shortName = shortName.ToLowerInvariant();
        // A null icon falls back to CoreResources.Unknown; the stored image is what
        // BitmapMemoryPressure.Add returns.
        this.icon = Ranorex.Imaging.BitmapMemoryPressure.Add(icon ?? CoreResources.Unknown);
        this.isUsefulContainer = isUsefulContainer;
        // Lowercased like the short name; null stays null when there is no label or content
        // attribute.
        this.labelAttributeName = labelAttributeName != null ? labelAttributeName.ToLowerInvariant() : null;
        this.contentAttributeName = contentAttributeName != null ? contentAttributeName.ToLowerInvariant() : null;
    }

    public static readonly string DynamicCapabilityDisplayName = "Dynamic";
    /// <summary>
    /// Gives "dynamic". It reads DynamicCapabilityDisplayName, so it must stay below it, since
    /// static fields initialize in textual order.
    /// </summary>
    internal static readonly string DynamicCapabilityName = DynamicCapabilityDisplayName.ToLowerInvariant();

    /// <summary>
    /// The short name "dyn" differs from the lowercased name "dynamic".
    /// </summary>
    internal static readonly string DynamicCapabilityShortName = "dyn";

    /// <summary>
    /// The checkable capability.
    /// </summary>
    public static readonly Capability Checkable = new Capability("Checkable",
        "Represents an element that allows the user to select a true or false condition.",
        CoreResources.CheckBox, false,
        new ActionDescriptor[] { },
        new AttributeDescriptor[] {
            new AttributeDescriptor("Checked", "True if the element is checked.", typeof(bool), 9, false)
        }, null, "checked");

    /// <summary>
    /// Returns a new instance on every call; the null icon falls back to the default.
    /// </summary>
    internal static Capability CreateDynamicCapability(IList<AttributeDescriptor> dynAttrs,
                                                       IList<ActionDescriptor> dynActs) {
        return new Capability(DynamicCapabilityDisplayName, DynamicCapabilityShortName,
                              "Provides dynamic attributes and actions that the element supports.", null, false,
                              dynActs, dynAttrs);

    }

    /// <summary>
    /// Declared after Checkable because static fields initialize in textual order; moved above it,
    /// the array would hold null.
    /// </summary>
    internal static readonly Capability[] PredefinedCapabilities = { Checkable };

    readonly IDictionary<string, ActionDescriptor> actions;
    readonly IDictionary<string, AttributeDescriptor> attributes;
    readonly string shortName;
    readonly string shortDisplayName;
    readonly Image icon;
    readonly string labelAttributeName;
    readonly string contentAttributeName;

    readonly bool isUsefulContainer;


    /// <summary>
    /// Gets the actions.
    /// </summary>
    /// <value>The actions.</value>
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.CollectionConverter))]
    [System.ComponentModel.Editor(typeof(System.ComponentModel.Design.CollectionEditor), typeof(UITypeEditor))]
    public IDictionary<string, ActionDescriptor> Actions {
        get { return actions; }
    }


    /// <summary>
    /// Gets the attributes.
    /// </summary>
    /// <value>The attributes.</value>
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.CollectionConverter))]
    [System.ComponentModel.Editor(typeof(System.ComponentModel.Design.CollectionEditor), typeof(UITypeEditor))]
    public IDictionary<string, AttributeDescriptor> Attributes {
        get { return attributes; }
    }

    /// <summary>
    /// Gets the short name of the capability.
    /// </summary>
    /// <value>
    /// The short name of the capability.
    /// </value>
    public string ShortName
    {
        get { return shortName; }
    }

    /// <summary>
    /// Gets the display name of the capability.
    /// </summary>
    /// <returns>The display name of the capability.</returns>
    public string ShortDisplayName
    {
        get { return shortDisplayName; }
    }

    /// <summary>
    /// Gets the icon of the capability.
    /// </summary>
    /// <value>
    /// The icon of the capability.
    /// </value>
    public Image Icon
    {
        get { return icon; }
    }

    /// <summary>
    /// Gets the name of the attribute to use as a label.
    /// </summary>
    public string LabelAttributeName
    {
        get { return labelAttributeName; }
    }

    /// <summary>
    /// Gets the name of the attribute to use as the content text.
    /// </summary>
    public string ContentAttributeName
    {
        get { return contentAttributeName; }
    }

    /// <summary>
    /// Indicates whether the capabilty can act as a container for other nodes.
    /// </summary>
    public bool IsUsefulContainer {
        get { return isUsefulContainer; }
    }


    /// <summary>
    /// Equality operator.
    /// </summary>
    /// <param name="c1">First capability to compare.</param>
    /// <param name="c2">Second capability to compare.</param>
    /// <returns><see langword="true" /> if both capabilities are identical, <see langword="false" /> otherwise.</returns>
    public static bool operator ==(Capability c1, Capability c2) {
        // Two nulls compare equal here, and a null left side against a non-null one is false. A
        // null right side reaches Equals.
        if (ReferenceEquals(c1, c2))
            return true;
        if (c1 is null)
            return false;
        return c1.Equals(c2);
    }

    /// <summary>
    /// Inequality operator.
    /// </summary>
    /// <param name="c1">First capability to compare.</param>
    /// <param name="c2">Second capability to compare.</param>
    /// <returns><see langword="true" /> if both capabilities are not identical, <see langword="false" /> otherwise.</returns>
    public static bool operator !=(Capability c1, Capability c2) {
        return !(c1 == c2);
    }

    /// <summary>
    /// Gets a list of capabilities that are predefined in the Ranorex framework.
    /// </summary>
    /// <returns>A list of predefined capabilities.</returns>
    public static IList<Capability> GetPredefinedCapabilities() {
        // Wrapped so callers do not receive the static array itself.
        return new ReadOnlyListWrapper<Capability>(PredefinedCapabilities);
    }

    /// <inheritdoc/>
    public override string ToString() {
        // For Checkable this gives "Checkable [checkable]".
        return DisplayName + " [" + ShortName + "]";
    }
        
        /// <inheritdoc/>
    public bool Equals(Capability? other) {
        // Equality, and the hash code below, come only from Descriptor; actions, attributes, icon
        // and short name play no part.
        return base.Equals(other);
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj) {
        // An object that is not a Capability becomes null here and is handled by the typed
        // overload.
        return Equals(obj as Capability);
    }

    /// <summary>Serves as a hash function for a particular type.</summary>
    /// <returns>A hash code for the current <see cref="T:Ranorex.Core.Descriptor"></see>.</returns>
    public override int GetHashCode() {
        return base.GetHashCode();
    }
}
