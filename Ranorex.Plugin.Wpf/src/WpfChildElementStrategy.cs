/*
 * Singleton strategy given to WPF elements that WpfChildrenRule creates for child nodes. Nearly
 * every member returns a fixed neutral answer: no capability names, no minimum path attribute
 * count, no cache decision, no strategy-specific attribute values and no lineage to a point. Every
 * attribute and invoke request goes to the Role handler. The screen rectangle is the only value
 * read from the remote object. It is converted from WPF's double-based Rect to a System.Drawing
 * integer rectangle.
 */
using Ranorex.Core;
using Ranorex.Plugin.Wpf.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace Ranorex.Plugin
{
    internal sealed class WpfChildElementStrategy : IWpfElementStrategy
    {
        /// <summary>
        /// One shared instance serves every child element, so this class must hold no per-element
        /// state.
        /// </summary>
        private static readonly WpfChildElementStrategy instance =
            new WpfChildElementStrategy();

        private WpfChildElementStrategy()
        {
        }

        public static IWpfElementStrategy Instance
        {
            get { return instance; }
        }

        IEnumerable<string> IWpfElementStrategy.CapabilityNames
        {
            get { return Enumerable.Empty<string>(); }
        }

        int IWpfElementStrategy.MinimumPathAttributeCount
        {
            get { return 0; }
        }

        /// <summary>
        /// Returning null leaves the caching decision for a relative path root to the caller's
        /// default.
        /// </summary>
        bool? IWpfElementStrategy.CacheElementForRelativePathRoot(WpfFlavorElement element)
        {
            return null;
        }

        /// <summary>
        /// A child element can only replace another element that IsEqual reports as the same, so a
        /// merely similar element is never accepted.
        /// </summary>
        bool IWpfElementStrategy.CanReplace(WpfFlavorElement self, FlavorElement other)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (self.IsEqual(other))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The attribute name is ignored and every lookup goes to the Role handler.
        /// </summary>
        WpfRequestHandler IWpfElementStrategy.GetAttributeHandler(string attributeName)
        {
            return WpfRequestHandler.Role;
        }

        WpfRequestHandler IWpfElementStrategy.GetInvokeHandler(string actionName)
        {
            return WpfRequestHandler.Role;
        }

        /// <summary>
        /// Reporting false with a null result means attribute reads fall through to the handler
        /// returned by GetAttributeHandler.
        /// </summary>
        bool IWpfElementStrategy.TryGetAttributeValue(
            WpfFlavorElement self, string name, out object result)
        {
            result = null;
            return false;
        }

        Rectangle IWpfElementStrategy.GetElementRectangle(WpfFlavorElement self)
        {
            // Errors are ignored in the zombie check, so a vanished remote element does not throw
            // from here.
            var value = self.WithZombieCheck(
                () => self.WpfRemoteObject.Remote.GetScreenRectangle(),
                ZombieCheckOptions.IgnoreErrors);
            return ToWinFormsRectangle(value);
        }

        /// <summary>
        /// Returning null with SearchForElement gives the caller no lineage shortcut, so it
        /// searches for the element at the point.
        /// </summary>
        LinkedList<FlavorElement> IWpfElementStrategy.GetLineageToPoint(
            WpfFlavorElement self, Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.SearchForElement;
            return null;
        }

        void IWpfElementStrategy.OnChildrenElementsCreated(
            WpfFlavorElement self, GlueRuleExecutionState state)
        {
        }

        private static Rectangle ToWinFormsRectangle(Rect value)
        {
            return new Rectangle(
                    GetIntPixel(value.Left), GetIntPixel(value.Top),
                    GetIntPixel(value.Width), GetIntPixel(value.Height));
        }

        /// <summary>
        /// Clamps to the int range before the cast, so huge or infinite coordinates become
        /// int.MinValue or int.MaxValue instead of overflowing; for example 3e10 becomes 2147483647
        /// and 12.7 truncates to 12.
        /// </summary>
        private static int GetIntPixel(double value)
        {
            return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, value));
        }
    }
}
