using System.Drawing;
using System.Security;
using System.Collections;
using System.Collections.Generic;
using Ranorex.Core.Remoting;
using Ranorex.Core.Testing;
using Ranorex.Core.Resolver;
using System.Text.RegularExpressions;
using Imaging = Ranorex.Imaging;
using System.Linq;

namespace Ranorex.Core
{
    /// <summary>
    /// Inherit from this to filter elements
    /// </summary>
    public interface IElement
    {
		/// <summary>
		/// Gets an attribute by its name
		/// </summary>
		/// <param name="name">name of the attribute</param>
		/// <returns>value of attribute or null</returns>
        object this[string name] { get;set; }

        /// <summary>
        /// Gets list of actions.
        /// </summary>
        IList<ActionDescriptor> Actions { get; }

        /// <summary>
        /// Gets list of attribute descriptors.
        /// </summary>
        IList<AttributeDescriptor> Attributes { get; }

        /// <summary>
        /// Gets list of capability.
        /// </summary>
        IList<Capability> Capabilities { get; }

        /// <summary>
        /// Gets the index of the element within its parent child list. Must be >= 0 for an existing element.
        /// </summary>
        int ChildIndex { get; }

        /// <summary>
        /// Gets list of child elements.
        /// </summary>
        IList<Element> Children { get; }

        /// <summary>
        /// Gets a rectangle structure that specifies the client area of the element on the screen.
        /// </summary>
        Rectangle ClientRectangle { get; }

        /// <summary>
        /// Gets the first dynamic capability that is supported by the connected element.
        /// </summary>
        Capability DynamicCapability { get; }

        /// <summary>
        /// Gets a <value>true</value>, if the element is enabled.
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// FlavorElement of the cached element manager.
        /// </summary>
        FlavorElement FlavorElement { get; }

        /// <summary>
        /// Gets name of the element's flavor.
        /// </summary>
        string FlavorName { get; }

        /// <summary>
        /// Gets a <value>true</value>, if the element has focus.
        /// </summary>
        bool HasFocus { get; }

        /// <summary>
        /// Gets a <value>true</value>, if the element is handled over a adapter extension.
        /// </summary>
        bool IsRemote { get; }

        /// <summary>
        /// Gets a <value>true</value>, if the current element was created in a snapshot.
        /// </summary>
        bool IsSnapshot { get; }
        
        /// <summary>
        /// Gets list of limitations.
        /// </summary>
        IList<TechnologyLimitation> Limitations { get; }

        /// <summary>
        /// Gets the coordinates of the upper-left corner of the element relative to the upper-left corner of its container.
        /// </summary>
        Point Location { get; }

        /// <summary>
        /// Gets the parent <see cref="Ranorex.Core.Element"/> of the current Element.
        /// </summary>
        Element Parent { get; }

        /// <summary>
        /// Gets name of capability which is preferred by the element.
        /// </summary>
        Capability PreferredCapability { get; }

        /// <summary>
        /// Gets element's <see cref="Ranorex.Core.Role"/> from the flavor.
        /// </summary>
        Role Role { get; }

        /// <summary>
        /// Gets the coordinates of the upper-left corner of the element on the screen.
        /// </summary>
        Point ScreenLocation { get; }

        /// <summary>
        /// Gets a rectangle structure that specifies the bounds of the element on the screen.
        /// </summary>
        Rectangle ScreenRectangle { get; }

        /// <summary>
        /// Gets the height and width of the element.
        /// </summary>
        Size Size { get; }

        /// <summary>
        /// Gets the <see cref="Element">Ranorex.Core.Element</see> that is the top level ancestor of this <see cref="Element">Ranorex.Core.Element</see>.
        /// In general, this will be the desktop element, unless we connect to some other container.
        /// </summary>
        Element TopLevelAncestor { get; }

        /// <summary>
        /// Gets a <value>true</value>, if the element is still valid. An element is valid if it can be resolved
        /// to a native object at a specified <see cref="RxPath">Ranorex.Core.RxPath</see>.
        /// </summary>
        bool Valid { get; }

        /// <summary>
        /// Gets a <value>true</value>, if the element is visible.
        /// </summary>
        bool Visible { get; }

        /// <summary>
        /// Cast the element to an element adapter of type T if supported.
        /// </summary>
        T As<T>() where T : Ranorex.Adapter;

        /// <summary>
        /// Captures a screenshot of the element.
        /// </summary>
        Ranorex.CompressedImage CaptureCompressedImage();

        /// <summary>
        /// Ensures that current <see cref="Element">Ranorex.Core.Element</see> 
        /// is visible on the screen.
        /// </summary>
        /// <returns><see>true</see> if element was already visible.</returns>
        bool EnsureVisible();

        /// <summary>
        /// Finds all elements that match the given <see cref="RxPath">Ranorex.Core.RxPath</see>.
        /// </summary>
        /// <param name="path">The path to find.</param>
        /// <returns>List of <see cref="Element">Ranorex.Core.Element</see>.</returns>
        IList<Element> Find(RxPath path);

        /// <summary>
        /// Finds all elements that match the given <see cref="RxPath">Ranorex.Core.RxPath</see>.
        /// </summary>
        /// <param name="path">The path to find.</param>
        /// <param name="timeout">The timespan to wait for the path result.</param>
        /// <returns>List of found elements.</returns>
        IList<Element> Find(RxPath path, Duration timeout);

        /// <summary>
        /// Finds a <see cref="Element">Ranorex.Core.Element</see> based on the given location.
        /// </summary>
        /// <param name="screenLocation">Location on screen.</param>
        /// <returns>Found <see cref="Element">Ranorex.Core.Element</see> or <value>null</value>.</returns>
        Element FindFromPoint(Point screenLocation);

        /// <summary>
        /// Finds a <see cref="Element">Ranorex.Core.Element</see> based on the given location. 
        /// Reference of result path is implicitly passed through.
        /// </summary>
        /// <param name="screenLocation">Location on screen.</param>
        /// <param name="resultPath">Path to the found element or <value>null</value>.</param>
        /// <returns>Found <see cref="Element">Ranorex.Core.Element</see> or <value>null</value>.</returns>
        Element FindFromPoint(Point screenLocation, out RxPath resultPath);

        /// <summary>
        /// Finds a <see cref="Element">Ranorex.Core.Element</see> based on the given uid value. 
        /// </summary>
        /// <param name="uidValue">Uid value representing a function in uid.</param>
        /// <param name="result">Found or cached destination <see cref="Element">Ranorex.Core.Element</see> or <value>null</value>.</param>
        /// <returns><value>true</value> if method operated as intended</returns>
        bool FindFromUid(string uidValue, out Element result);

        /// <summary>
        /// Finds a single element that match the given <see cref="RxPath">Ranorex.Core.RxPath</see>.
        /// </summary>
        /// <param name="path">The path to find.</param>
        /// <returns>Found <see cref="Element">Ranorex.Core.Element</see>.</returns>
        Element FindSingle(RxPath path);

        /// <summary>
        /// Finds a single element that match the given <see cref="RxPath">Ranorex.Core.RxPath</see>.
        /// </summary>
        /// <param name="path">The path to find.</param>
        /// <param name="timeout">The timespan to wait for the path result.</param>
        /// <returns>Found element.</returns>
        Element FindSingle(RxPath path, Duration timeout);

        /// <summary>
        /// Sets focus to the current <see cref="Element">Ranorex.Core.Element</see>.
        /// </summary>
        void Focus();

        /// <summary>
        /// Gets the attribute value for a specific attribute of the underlying <see cref="Element">Ranorex.Core.Element</see>.
        /// </summary>
        object GetAttributeValue(string name);

        /// <summary>
        /// Gets the attribute value for a specific attribute as text.
        /// </summary>
        string GetAttributeValueText(string name);

        /// <summary>
        /// Gets the attribute value for a specific attribute as text.
		/// By specifying an regular expression you can extract a specific substring.
        /// </summary>
        string GetAttributeValueText(string name, Regex regex);

        /// <summary>
        /// Gets serialization object data.
        /// </summary>
        /// <param name="info">serialization information</param>
        /// <param name="context">streaming context</param>
        void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context);

        /// <summary>
        /// Gets a path instance pointing to the current element.
        /// </summary>
        RxPath GetPath(PathBuildMode buildMode);

        /// <summary>
        /// Gets a path instance pointing to the current element.
        /// </summary>
        RxPath GetRobustPath();

        /// <summary>
        /// Get path instance pointing to the current element, relative to another element.
        /// </summary>
        RxPath GetPath(PathBuildMode buildMode, Element relativeToElement);

        /// <summary>
        /// Determines if the element supports a capability.
        /// </summary>
        bool HasCapability(string capName);

        /// <summary>
        /// Invokes an action.
        /// </summary>
        /// <param name="name">action name</param>
        /// <param name="args">action arguments</param>
        /// <returns>return value of the action operation</returns>
        object InvokeAction(string name, params object[] args);

        /// <summary>
        /// Invokes an action with a text argument.
        /// </summary>
        /// <param name="name">action name</param>
        /// <param name="args">action argument as text</param>
        /// <returns>return value of the action operation</returns>
        object InvokeActionWithText(string name, params string[] args);

        /// <summary>
        /// Determines if the specified element is an ancestor.
        /// </summary>
        bool IsAncestor(Element child);

        /// <summary>
        /// Determines if two elements are equal.
        /// </summary>
        /// <param name="elem">Elements.</param>
        /// <returns>True if the elements are equal.</returns>
        bool IsEqual(Element elem);

        /// <summary>
        /// Sets the attribute value of the underlying <see cref="Element">Ranorex.Core.Element</see>.
        /// </summary>
        void SetAttributeValue(string name, string value);

        /// <summary>
        /// Invokes an action.
        /// </summary>
        /// <param name="name">action name</param>
        /// <param name="value">attribute value</param>
        void SetAttributeValue(string name, object value);

        /// <summary>
        ///  Tries to find a single element that match the given <see cref="RxPath">Ranorex.Core.RxPath</see> 
		///  and returns a value indicating if the operation succeeds.
        /// </summary>
        /// <param name="path">The path to find.</param>
        /// <param name="foundElement">Reference to the found element.</param>
        /// <returns>True, if element was found.</returns>
        bool TryFindSingle(RxPath path, out Element foundElement);

        /// <summary>
        ///  Tries to find a single element that match the given <see cref="RxPath">Ranorex.Core.RxPath</see> 
		///  and returns a value indicating if the operation succeeds.
        /// </summary>
        /// <param name="path">The path to find.</param>
        /// <param name="timeout">The timespan to wait for the path result.</param>
        /// <param name="foundElement">Reference to the found element.</param>
        /// <returns>True, if element was found.</returns>
        bool TryFindSingle(RxPath path, Duration timeout, out Element foundElement);
    }
}
