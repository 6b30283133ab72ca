/*
 * Holds a DOM element tree rooted at a deserialized root element, and repairs the Parent links on
 * construction so upward walks work. Lookups are recursive depth-first pre-order searches that
 * return the first match: by Id for Contains and TryFindElementWithRxId, and by the "id" attribute
 * for FindElementWithId. GetChildLineage walks Parent links upward, and FindBiggestRectangleInTree
 * grows a bounding extent over every node's rectangle.
 */
using System.Collections.Generic;
using System.Drawing;
using NLog;

namespace Ranorex.Plugin.Mobile.JalvaLor.Elements.Web
{
    /// <summary>
    /// Represents a tree of DomElement instances.
    /// </summary>
    internal class DomElementTree
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The root (outermost) element.
        /// </summary>
        public DomElement RootElement { get; private set; }

        public DomElementTree(DomElement root)
        {
            this.RootElement = root;

            // Parent links must be set before any lineage or rectangle calculation that walks
            // upward.
            this.CreateParentRelationShips(this.RootElement);
        }

        public bool Contains(DomElement de)
        {
            return this.Contains(de, this.RootElement);
        }

        public DomElement FindElementWithId(string id)
        {
            return FindElementWithId(id, this.RootElement);
        }

        /// <summary>
        /// Generates a list of <see cref="DomElement"/>s which form a single tree from <paramref name="child"/> to <paramref name="domainRoot"/>.
        /// </summary>
        /// <param name="child">To be included in generated tree list.</param>
        /// <param name="domainRoot">The root <see cref="DomElement"/>. This is not included.</param>
        /// <returns>A list of <see cref="DomElement"/>s which form a single tree from <paramref name="child"/> to <paramref name="domainRoot"/>.</returns>
        public static List<DomElement> GetChildLineage(DomElement child, DomElement domainRoot)
        {
            var lineage = new List<DomElement>();
            // Stops before domainRoot, or at null when child is not below domainRoot. A null child
            // yields an empty list.
            for (var ele = child; ele != domainRoot && ele != null; ele = ele.Parent)
            {
                lineage.Add(ele);
            }

            return lineage;
        }

        /// <summary>
        /// Private helper method to check if an element is contained in the tree.
        /// </summary>
        private bool Contains(DomElement de, DomElement currentElement)
        {
            if (currentElement == null || de == null)
            {
                return false;
            }

            // Compares Id values rather than references, so an equal-Id element from an earlier
            // snapshot of the tree also counts as contained.
            if (de.Id == currentElement.Id)
            {
                return true;
            }
            else
            {
                foreach (var element in currentElement.Children)
                {
                    if (this.Contains(de, element))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public Rectangle FindBiggestRectangleInTree()
        {
            // The extent starts as an empty rectangle at the origin, so the minimums never exceed
            // 0 and the maximums never fall below 0. The returned rectangle keeps X and Y at 0.
            Rectangle retVal = new Rectangle();

            double xMin = retVal.X;
            double xMax = retVal.X + retVal.Width;
            double yMin = retVal.Y;
            double yMax = retVal.Y + retVal.Height;

            this.FindBiggestRectangleInTree(this.RootElement, ref xMin, ref xMax, ref yMin, ref yMax);

            // Extents are truncated to int. For nodes spanning x from -10.5 to 300.2, the width is
            // (int)310.7 = 310.
            retVal.Width = (int)(xMax - xMin);
            retVal.Height = (int)(yMax - yMin);

            return retVal;
        }

        public DomElement TryFindElementWithRxId(long rxId)
        {
            return this.TryFindElementWithRxId(rxId, this.RootElement);
        }

        private DomElement TryFindElementWithRxId(long rxId, DomElement current)
        {
            try
            {
                if (current.Id == rxId)
                {
                    return current;
                }

                foreach (var child in current.Children)
                {
                    var result = this.TryFindElementWithRxId(rxId, child);
                    if (result != null)
                    {
                        return result;
                    }
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        private void GetChildLinegage(DomElement current, DomElement final, List<DomElement> lineage)
        {
        }

        private static DomElement FindElementWithId(string id, DomElement currentElement)
        {
            object attributeVal = null;
            // Matches only when the "id" attribute holds a string equal to the given id; nodes
            // without the key are skipped and their children are still searched.
            if (currentElement.Attributes.TryGetValue("id", out attributeVal) && (string)attributeVal == id)
            {
                return currentElement;
            }
            else
            {
                foreach (var element in currentElement.Children)
                {
                    var result = FindElementWithId(id, element);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }

            return null;
        }

        private void FindBiggestRectangleInTree(DomElement ele, ref double xMin, ref double xMax, ref double yMin, ref double yMax)
        {
            if (ele.RectL < xMin)
            {
                xMin = ele.RectL;
            }

            if (ele.RectR > xMax)
            {
                xMax = ele.RectR;
            }

            if (ele.RectT < yMin)
            {
                yMin = ele.RectT;
            }

            if (ele.RectB > yMax)
            {
                yMax = ele.RectB;
            }

            foreach (var child in ele.Children)
            {
                this.FindBiggestRectangleInTree(child, ref xMin, ref xMax, ref yMin, ref yMax);
            }
        }

        private void CreateParentRelationShips(DomElement element)
        {
            foreach (var child in element.Children)
            {
                // Assigns Parent recursively for every descendant, overwriting any existing value.
                child.Parent = element;
                this.CreateParentRelationShips(child);
            }
        }
    }
}
