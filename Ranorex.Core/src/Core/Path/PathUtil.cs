using System;
using System.Collections.Generic;

namespace Ranorex.Core.Path
{
    public static class PathUtil
    {
        internal static Element GetElementChildByNameAndIndex(Element parent, string name, int index)
        {
            int activeIndex = 0;
            var children = parent.Children;
            int length = children.Count;
			int indexTmp = index >= 0 ? index : -index - 2;
            int start = index >= 0 ? 0 : children.Count - 1;
            for (int childIt = start; index >= 0 ? childIt < length : childIt >= 0; childIt += (index >= 0 ? 1 : -1))
            {

                Element child = children[childIt];

                if (IsNameMatching(child, name))
                {
                    if (indexTmp == activeIndex)
                        return child;
                    activeIndex++;
                }
            }
            return null;
        }

        internal static bool IsNameMatching(Element element, string name)
        {
            if (name == null || name == "*" || element.Role.Name == name || element.Role.ShortName == name)
                return true;

            foreach(var cap in element.Capabilities)
            {
                if (cap.Name == name ||
                    cap.ShortName == name)
                    return true;
            }


            return false;
        }

        internal static int GetChildIndexByName(Element elem, string name)
        {
            var parent = elem.Parent;
            if (parent == null) return -1;
            int index = 0;
            foreach (var child in parent.Children)
            {
                if (IsNameMatching(child, name))
                {
                    if (child.Equals(elem))
                        return index;
                    index++;
                }
            }
            return -1;
        }

        /// <summary>
        /// Gets the attributes sorted by weight (Higher weight gives a higher position in the returned collection)
        /// </summary>
        /// <param name="element">The element to get the sorted attributes.</param>
        /// <param name="filterByWeight">States whether attributes with low weight should be filtered.
        /// This may speed things up, but may give inaccurate results</param>
        /// <returns>List of attributes sorted by their weight.</returns> 
        public static AttributeCollection GetSortedAttributes(Element element, bool filterByWeight)
        {
            return GetSortedAttributes(element, filterByWeight, 100, false);
        }

        /// <summary>
        /// Gets the attributes sorted by weight (Higher weight gives a higher position in the returned collection)
        /// </summary>
        /// <param name="element">The element to get the sorted attributes.</param>
        /// <param name="filterByWeight">States whether attributes with low weight should be filtered.
        /// This may speed things up, but may give inaccurate results</param>
        /// <param name="includeDynamic">States whether dynamic attributes should be considered</param>
        /// <returns>List of attributes sorted by their weight.</returns> 
        public static AttributeCollection GetSortedAttributes(Element element, bool filterByWeight, bool includeDynamic)
        {
            return GetSortedAttributes(element, filterByWeight, 100, includeDynamic);
        }


        /// <summary>
        /// Gets the attribute value enumerator: 
        /// When called successively, this method gives a list of an element's attribute values.
        /// Each call gives the next attribute value and returns null when no more are available.
        /// Attributes are filtered by their weight (If applicable, only attributes with a weight higher
        /// than the threshold are considered), 
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="filterByWeight">States whether attributes with low weight should be filtered.
        /// This may speed things up, but may give inaccurate results</param>
        /// <param name="filterThreshold">Threshold, weight must be greater than this if weight is available AND filterByWeight=true.</param>
        /// <returns>The IEnumerator of attribute values sorted by their weight.</returns> 
        public static IEnumerable<string> GetAttributeValueEnumerator(Element element, bool filterByWeight, int filterThreshold = 100)
        {
            return AttributeTools.EnumerateValues(element, filterByWeight ? filterThreshold : (int?)null, ad => true);
        }

        /// <summary>
        /// Gets the sorted attributes. See <see cref="GetSortedAttributes(Element, bool)"/>
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="filterByWeight">States whether attributes with low weight should be filtered.
        /// This may speed things up, but may give inaccurate results</param>
        /// <param name="filterThreshold">Threshold, weight must be greater than this if weight applies AND filterByWeight=true.</param>
        /// <param name="includeDynamic">States whether dynamic attributes should be considered</param>
        /// <returns>List of attributes sorted by their weight.</returns>  
       public static AttributeCollection GetSortedAttributes(Element element, bool filterByWeight, int filterThreshold, bool includeDynamic)
        {
            if (element == null)
                return new AttributeCollection();
            var attributes = AttributeTools.GetDescriptors(element, filterByWeight ? filterThreshold : (int?)null, includeDynamic, ad => ad.ValueType != typeof(System.Drawing.Bitmap) &&
                ad.ValueType != typeof(System.Drawing.Icon));
            var result = new AttributeCollection(attributes.Count);
            foreach (var desc in attributes)
            {
                try
                {
                    object val = element.GetAttributeValue(desc.Name);
                    if (val != null)
                        result.Add(desc, ValueConverter.ToFriendlyString(val));
                }
                catch (Exception ex)
                {
                    string descName = desc.Name;
                    logger.Warn(() => "Fetching attribute name '" + descName + 
                                     "' for element with role '" + element.Role + 
                                     "' and flavor '" + element.FlavorName + "' failed. " + ex);
                }
            }

            return result;
        }

        static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public static RxPath CreateDescendantTailPath(RxPath path)
        {
            if (path.Length < 2)
                return path;

            var strPath = path.ToStringSteps();
            return new RxPath(".//" + strPath[strPath.Length - 1]);
        }

        /// <summary>
        /// Gets the unique variable names from a path.
        /// </summary>
        /// <param name="path">The path to process</param>
        /// <param name="uniqueVariableNames">A dictionary that receives the variable names as keys;
        /// the values are set to null, so check the keys.</param>
        public static void GetVariableNamesFromPath(RxPath path, IDictionary<CaseInsensitiveString, CaseInsensitiveString> uniqueVariableNames)
        {
            VisitPredicates(path, delegate (IPredicate pred, object state)
            {
                var compPred = pred as ComparisonPredicate;
                if (compPred != null)
                {
                    GetVariableNamesFromOperand(compPred.left, uniqueVariableNames);
                    GetVariableNamesFromOperand(compPred.right, uniqueVariableNames);
                }
            }, uniqueVariableNames);
        }

        static void GetVariableNamesFromOperand(
            ISimpleOperand operand,
            IDictionary<CaseInsensitiveString, CaseInsensitiveString> uniqueVariableNames)
        {
            var vvOper = operand as VarValueOperand;
            if (vvOper != null)
            {
                uniqueVariableNames[(CaseInsensitiveString)vvOper.ToString().Substring(1)] = null;
            }

            var concatOper = operand as ConcatedListOperand;
            if (concatOper != null)
            {
                foreach (var op in concatOper.Items)
                {
                    GetVariableNamesFromOperand(op, uniqueVariableNames);
                }
            }
        }


        public static bool HasVariables(RxPath path)
        {
            var dct = new Dictionary<CaseInsensitiveString, CaseInsensitiveString>();
            GetVariableNamesFromPath(path, dct);
            return dct.Keys.Count > 0;
        }

        public static void ResolveVariables(RxPath path)
        {
            VisitPredicates(path, delegate (IPredicate pred, object state)
            {
                var compPred = pred as ComparisonPredicate;
                if (compPred != null)
                {
                    compPred.left = ResolveVariables(compPred.left);
                    compPred.right = ResolveVariables(compPred.right);
                }
            }, null);
        }

        public static bool IsStepGenericAxisExpansion(LocationStep step)
        {
            return (step.Axis == Axis.DescendantOrSelf && step.NodeTest != NodeTest.Name || (step.NodeTest != NodeTest.Name && step.Optional))
                    && step.Predicates.Count == 0;
        }

        public static RxPath RemoveTrailingGenericAxisExpansions(RxPath path)
        {
            path = (RxPath)path.Clone();
            int length = path.Length - 1;
            while (length >= 0)
            {
                var step = path.LocationSteps[length];
                length--;
                if (!IsStepGenericAxisExpansion(step))
                {
                    break;
                }
                path.LocationSteps.RemoveAt(length + 1);
            }
            return path;
        }

        static ISimpleOperand ResolveVariables(ISimpleOperand operand)
        {
            VarValueOperand vvOper = operand as VarValueOperand;
            if (vvOper != null)
            {
                operand = new ConstantOperand(vvOper.ToString(true), true, false, false);
            }

            var concatOper = operand as ConcatedListOperand;
            if (concatOper != null)
            {
                for (int i = 0; i < concatOper.Items.Count; i++)
                {
                    concatOper.Items[i] = ResolveVariables(concatOper.Items[i]);
                }
            }
            return operand;
        }

        public static void RenameVariableInPath(RxPath path, CaseInsensitiveString oldName, CaseInsensitiveString newName)
        {
            VisitPredicates(path, delegate (IPredicate pred, object state)
            {
                var compPred = pred as ComparisonPredicate;
                if (compPred != null)
                {
                    RenameVariableInOperand(compPred.left, oldName, newName);
                    RenameVariableInOperand(compPred.right, oldName, newName);
                }
            }, null);
        }

        static void RenameVariableInOperand(ISimpleOperand operand, CaseInsensitiveString oldName, CaseInsensitiveString newName)
        {
            var vvOper = operand as VarValueOperand;
            if (vvOper != null)
            {
                RenameVar(oldName, newName, vvOper);
            }

            var concatOper = operand as ConcatedListOperand;
            if (concatOper != null)
            {
                foreach (var op in concatOper.Items)
                {
                    RenameVariableInOperand(op, oldName, newName);
                }
            }

        }

        static void RenameVar(CaseInsensitiveString oldName, CaseInsensitiveString newName, VarValueOperand vvOper)
        {
            if(vvOper != null)
            {
                if ((CaseInsensitiveString)(vvOper.VarName.Substring(1)) == oldName)
                {
                    vvOper.VarName = "$" + newName;
                }
            }
        }

        public static void GetAttributeNamesFromPathStep(LocationStep step, List<string> attrList)
        {
            VisitPredicates(step, delegate (IPredicate pred, object state)
            {
                var compPred = pred as ComparisonPredicate;
                if (compPred != null)
                {
                    var vvOper = compPred.left as AttributeValueOperand;
                    if (vvOper != null)
                    {
                        attrList.Add(vvOper.AttributeName);
                    }
                    vvOper = compPred.right as AttributeValueOperand;
                    if (vvOper != null)
                    {
                        attrList.Add(vvOper.AttributeName);
                    }
                }
            }, attrList);
        }

        delegate void PredicateVisitorDelegate(IPredicate pred, object state);


        static void VisitPredicates(RxPath path, PredicateVisitorDelegate visitor, object state)
        {
            foreach (var step in path.LocationSteps)
            {
                VisitPredicates(step, visitor, state);
            }
        }

        static void VisitPredicates(LocationStep step, PredicateVisitorDelegate visitor, object state)
        {
            foreach (var pred in step.Predicates)
            {
                VisitPredicates(pred, visitor, state);
            }
        }

        static void VisitPredicates(IPredicate pred, PredicateVisitorDelegate visitor, object state)
        {
            var boolPred = pred as BooleanPredicate;
            if (boolPred != null)
            {
                if (boolPred.leftPred != null)
                    VisitPredicates(boolPred.leftPred, visitor, state);
                if (boolPred.rightPred != null)
                    VisitPredicates(boolPred.rightPred, visitor, state);
            }

            var compPred = pred as ComparisonPredicate;
            if (compPred != null)
            {
                visitor(compPred, state);
            }

        }
    }
}
