/*
 * Finds the WebDriver elements under a screen point: the subtree below this element is flattened
 * into a child-to-parent map, the smallest visible, valid element containing the point is chosen,
 * and its parents are followed back up to build the lineage root first.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ranorex.Core;
using Ranorex.Libs.Collections;

namespace Ranorex.Plugin.Integrate.Flavor
{
    internal abstract class WebDriverFlavorElement : FlavorElement
    {
        public WebDriverFlavorElement() : base(WebDriverFlavor.Instance)
        {
        }

        public abstract IEnumerable<WebDriverFlavorElement> GetChildren();

        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            var lineage = new LinkedList<FlavorElement>();
            GetLineage(screenLocation, lineage);
            System.Console.WriteLine(lineage.Count() + "    " + lineage.Last?.Value.ElementRectangle);
            refineMode = FindRefineMode.SearchHierarchy;
            return lineage;
        }

        private static void GetAllChildren(WebDriverFlavorElement parent, ref Dictionary<FlavorElement, FlavorElement> all)
        {
            foreach (var child in parent.GetChildren())
            {
                // A child reached through two parents keeps the last parent written.
                all[child] = parent;
                WebDriverFlavorElement.GetAllChildren(child, ref all);
            }
        }

        private Dictionary<FlavorElement, FlavorElement> GetAllChildren()
        {
            var all = new Dictionary<FlavorElement, FlavorElement>();
            // The root maps to null, which stops the parent walk, so every lineage begins at this
            // element.
            all[this] = null;
            WebDriverFlavorElement.GetAllChildren(this, ref all);
            return all;
        }

        private void GetLineage(Point screenLocation, LinkedList<FlavorElement> lineage, int skipped = 0)
        {
            var all = GetAllChildren();
            // Sorting by area puts the smallest rectangles first, so a 10x20 button (200) wins
            // over the 100x50 panel (5000) around it.
            var children = from p in all.Keys.Where(c => c.Visible).Where(c=> c.Valid)
                orderby p.ElementRectangle.Height*p.ElementRectangle.Width
                select p;

           var tmp = new LinkedList<FlavorElement>();
           // If nothing contains the point, e is null and the lineage stays empty.
           var e = children.FirstOrDefault(p => p.ElementRectangle.Contains(screenLocation));
           while (e != null)
           {
               tmp.AddFirst(e);
               e = all[e];
           }

            lineage.AppendRange(tmp);
        }
    }
}
