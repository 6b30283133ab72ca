using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// [S] Determines an object's capabilities and valid attribute names.
    /// </summary>
    internal interface IWpfElementStrategy
    {
        /// <summary>
        /// [S] The capability names supported by this element.
        /// </summary>
        IEnumerable<string> CapabilityNames { get; }

        /// <summary>
        /// [S] The minimum amount of path attributes required for the element (including all detected ranges).
        /// </summary>
        int MinimumPathAttributeCount { get; }

        /// <summary>
        /// [S] Determines whether the element can be stored in the relative path root cache.
        /// </summary>
        /// <param name="element">The element that will be added to the cache if valid.</param>
        /// <returns>True if the element may be cached; false otherwise.</returns>
        bool? CacheElementForRelativePathRoot(WpfFlavorElement element);

        /// <summary>
        /// [S] Determines whether the element can be replaced with the other element.
        /// </summary>
        bool CanReplace(WpfFlavorElement self, FlavorElement other);

        /// <summary>
        /// [S] Gets the handler to query the attribute value.
        /// </summary>
        /// <param name="attributeName">The full name of the attribute.</param>
        WpfRequestHandler GetAttributeHandler(string attributeName);

        /// <summary>
        /// [S] Gets the handler to invoke the specific capability method.
        /// </summary>
        /// <param name="actionName">The full name of the action.</param>
        /// <returns>The handler for the request.</returns>
        WpfRequestHandler GetInvokeHandler(string actionName);

        /// <summary>
        /// [S] Attempts to get the specified attribute value from the remote object.
        /// </summary>
        /// <param name="self">The calling element.</param>
        /// <param name="name">The full attribute name.</param>
        /// <param name="result">The value of the attribute.</param>
        /// <returns>A value indicating whether the attribute value query succeeded.</returns>
        bool TryGetAttributeValue(WpfFlavorElement self, string name, out object result);

        /// <summary>
        /// [S] Gets the remote object's native element rectangle.
        /// </summary>
        /// <param name="self">The element to retrieve the rectangle from.</param>
        /// <returns>The element rectangle relative to the top left corner of the primary screen.</returns>
        Rectangle GetElementRectangle(WpfFlavorElement self);

        /// <summary>
        /// [S] Returns the lineage of flavor elements at the specified point starting from the specific element.
        /// </summary>
        /// <param name="root">The root element to start the search from.</param>
        /// <param name="screenLocation">The screen location in who's immediate sub-tree to look for the descendant element.</param>
        /// <param name="refineMode">The refine mode to use when starting to consider the location.</param>
        /// <returns>A list of flavor elements representing the lineage found at the specified location.</returns>
        LinkedList<FlavorElement> GetLineageToPoint(WpfFlavorElement root, Point screenLocation, out FindRefineMode refineMode);

        /// <summary>
        /// [O] Called to supply additional data to a parent upon expansion.
        /// </summary>
        /// <param name="self">The element.</param>
        /// <param name="state">The state in which to expand.</param>
        void OnChildrenElementsCreated(WpfFlavorElement self, GlueRuleExecutionState state);
    }
}
