using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Core;
// ReSharper disable StaticMemberInGenericType
// ReSharper disable InconsistentNaming

namespace Ranorex.Plugin
{
    public static partial class PluginOperations
    {
        internal static LinkedList<FlavorElement> GetElementFromUid<TDocEle, TEle>(string uidValue,
            IDom dom, TDocEle parentDoc, TEle parentFrame, Func<TDocEle, TEle, TEle, NpPtr, TEle> createElement,
            out UidFindResult result) where TDocEle : IWebDocumentFlavorElement where TEle : IWebFlavorElement
        {
            try
            {
                var lineage = dom.GetElementFromUid(parentDoc.CalcWindowId(), parentDoc.TabId,
                    ToFramePtr(parentFrame), uidValue);

                if (lineage != null)
                {
                    if (lineage.Count == 0)
                    {
                        result = UidFindResult.NotFound;
                        return null;
                    }

                    var flavorResult = new LinkedList<FlavorElement>();

                    TEle fParentElement = default(TEle);
                    foreach (NpPtr child in lineage)
                    {
                        TEle fChild = createElement(parentDoc, fParentElement, parentFrame, child);
                        fParentElement = fChild;

                        flavorResult.AddLast(fChild as FlavorElement);
                    }

                    result = UidFindResult.Found;
                    return flavorResult;
                }

                result = UidFindResult.Failed;
                return null;
            }
            catch (Exception)
            {
                result = UidFindResult.Failed;
                return null;
            }
        }

        /// <summary>
        /// This operation is used to create one or multiple lineages of DOM elements with a given XPath from a parent element.
        /// </summary>
        /// <param name="parentDoc">The document that is used to find the children.</param>
        /// <param name="createElement">Callback to create an <c><see cref="IWebFlavorElement"/></c> from a given <c><see cref="NpPtr"/></c>.</param>
        /// <param name="parentFrameElement">The top-level frame element for the document.</param>
        /// <param name="path">The given XPath.</param>
        /// <param name="startIndex">The index of the first RxPath location step that should be used.</param>
        /// <param name="findSingle">Only return the first element found if true, otherwise return all elements.</param>
        /// <param name="consumedSteps">How many steps from index the XPath was resolved and consumed</param>
        /// <returns>One or multiple lineages of elements found, or null if there was an error.</returns>
        internal static IList<LinkedList<FlavorElement>> GetChildLineagesFromPath<TDoc, TEle>(TDoc parentDoc, IDom dom,
            Func<TDoc, TEle, TEle, NpPtr, TEle> createElement, TEle parentFrameElement, RxPath path, int startIndex,
            bool findSingle, out int consumedSteps)
            where TDoc : IWebDocumentFlavorElement where TEle : class, IWebFlavorElement
        {
            consumedSteps = 0;
            for (var i = startIndex; i < path.LocationSteps.Count; i++)
            {
                var nodeTestName = path.LocationSteps[i].NodeTestName;
                if (WebFlavor.UnsupportedFromPathNodeNames.Contains(nodeTestName))
                    break;
                consumedSteps++;
                if (WebFlavor.PotentiallyDanglingNodeNames.Contains(nodeTestName))
                    break;
            }
            
            // on about: pages, frames have no frameId, so we can't look for their children. For blank, no further reads are possible. 
            if (parentFrameElement != null && 
                dom.GetFrameElementFrameId(parentFrameElement.ElemId) == NpPtr.BlankFrameId)
            {
                consumedSteps = 0;
                return null;
            }

            var slicedPath = path.Slice(startIndex, consumedSteps);
            var pathStr = slicedPath.ToResolvedString();
            if (string.IsNullOrWhiteSpace(pathStr))
                return null;
            try
            {
                var lineageResult = new List<LinkedList<FlavorElement>>();
                var rpcRes = dom.GetElementFromPath(parentDoc.CalcWindowId(), parentDoc.TabId,
                    ToFramePtr(parentFrameElement), pathStr, findSingle);

                if (rpcRes == null || rpcRes.FoundLineages == null)
                {
                    consumedSteps = 0;
                    return null;
                }

                foreach (var lineage in rpcRes.FoundLineages)
                {
                    var flavorChildren = new LinkedList<FlavorElement>();
                    lineageResult.Add(flavorChildren);
                    TEle fParentElement = default(TEle);
                    foreach (var child in lineage)
                    {
                        var fChild = createElement(parentDoc, fParentElement, parentFrameElement, child) as FlavorElement;
                        flavorChildren.AddLast(fChild);
                        fParentElement = fChild as TEle;
                    }
                }

                if (rpcRes.DanglingElements.Count > 0)
                {
                    if (findSingle)
                    {
                        if (rpcRes.FoundLineages.Count == 0)
                            return null; // dangling elements are looked up separately from now on
                    }
                    else
                    {
                        return null; // dangling elements are looked up separately from now on
                    }
                }

                return lineageResult;
            }
            catch (Exception)
            {
                consumedSteps = 0;
                return null;
            }
        }

        internal static NpPtr ToFramePtr(IWebFlavorElement e)
        {
            if (e == null) return NpPtr.Invalid;
            return new NpPtr(e.ElemId.WndId, e.ElemId.TabId, e.FrameElementFrameId, 0);
        }
    }
}
