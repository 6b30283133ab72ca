using NLog;
using Ranorex.Core.Path;
using Ranorex.Libs.PerformanceLogger;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Core
{
  internal class PathDiagnostics
  {
    public RxPath OptimizedPath { get; set; }

    public LocationStep FailedStep { get; set; }
    public RxPath BestPrefix { get; set; }

    public static PathDiagnostics Create(RxPath optimizedPath, LocationStep failedStep)
    {
      var result = new PathDiagnostics();
      result.OptimizedPath = optimizedPath;
      result.FailedStep = failedStep;
      var idx = optimizedPath.LocationSteps.IndexOf(failedStep);
      if (idx >= 0)
        result.BestPrefix = result.OptimizedPath.Slice(0, idx);
      return result;
    }
  }

  /// <summary>
  /// Helper class for building <see cref="RxPath"/> automatically.
  /// </summary>
  /// <remarks>
  /// <para>
  /// The <see cref="RxPathBuilder"/> class provides methods
  /// for creating optimized <see cref="RxPath"/>s for <see cref="Element"/>s.
  /// These methods are:
  /// </para>
  /// <list type="bullet">
  /// <item><see cref="RxPathBuilder.BuildElementPath(Element,Element,PathBuildMode)"/></item>
  /// <item><see cref="RxPathBuilder.BuildElementPath(Element,Element,PathBuildMode,bool)"/></item>
  /// </list>
  /// </remarks>
  /// <seealso cref="RxPath"/>
  /// <seealso cref="RxPathBuilder"/>
  public static class RxPathBuilder
  {
    /// <summary>
    /// Default weight filter threshold for attributes: 100
    /// </summary>
    /// <remarks>
    /// Attributes with a Role-Weight of greater or equal this threshold are considered stable.
    /// </remarks>
    public const int DefaultWeightFilterThreshold = 100;

    /// <summary>
    /// The default weight filter threshold for attributes that is relevant for labels concerned with LabelType.Associated search: 10
    /// </summary>
    /// <remarks>
    /// Attributes with a Role-Weight of greater or equal this threshold are considered stable.
    /// </remarks>
    public const int LabelWeightFilterThreshold = 10;

    private const int SimpleModeLimit = 3;

    private enum ScoreFilterMethod
    {
      Keep,
      MatchAny
    }

    // Element equality determines type of node test 
    private enum SearchResult
    {
      Nothing, Unique, Ambiguous
    }

    // remove action that is taken (when adjacent steps are MatchAny) 
    private enum PathRemoveAction
    {
      ReplaceWith2Opt, ReplaceWithDescOrSelf
    }

    private static readonly Logger logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Creates an absolute <see cref="RxPath"/> to the specified <see cref="Element"/>.
    /// </summary>
    /// <param name="relativeParent">The relative parent.</param>
    /// <param name="element">The element to create an <see cref="RxPath"/> for.</param>
    /// <param name="mode">The <see cref="PathBuildMode"/>.</param>
    /// <returns>An optimized <see cref="RxPath"/> for the specified <see cref="Element"/>.</returns>
    /// <exception cref="ArgumentNullException">
    /// <para><paramref name="element"/> is <see langword="null"/>.</para>
    /// </exception>
    /// <seealso cref="RxPath"/>
    public static RxPath BuildElementPath(Element relativeParent, Element element, PathBuildMode mode)
    {
      return BuildElementPath(relativeParent, element, mode, false);
    }

    /// <summary>
    /// Creates an absolute <see cref="RxPath"/> to the specified <see cref="Element"/>.
    /// </summary>
    /// <param name="relativeParent">The relative parent.</param>
    /// <param name="element">The element to create an <see cref="RxPath"/> for.</param>
    /// <param name="mode">The <see cref="PathBuildMode"/>.</param>
    /// <param name="forceRobustPath">If true, no path step is replaced by a wildcard step.</param>
    /// <returns>An optimized <see cref="RxPath"/> for the specified <see cref="Element"/>.</returns>
    /// <exception cref="ArgumentNullException">
    /// <para><paramref name="element"/> is <see langword="null"/>.</para>
    /// </exception>
    /// <seealso cref="RxPath"/>
    public static RxPath BuildElementPath(Element relativeParent, Element element, PathBuildMode mode, bool forceRobustPath)
    {
      var current = element;
      if (mode == PathBuildMode.Default)
        mode = Configuration.Current.RxPath.BuildMode;

      using (Performance.ThreadScope(30, "RxPath.BuildElementPath"))
      {
        using (new CacheSessionContext())
        {

          List<Element> list = new List<Element>();
          while (current != null)
          {
            list.Insert(0, current);
            if (current.Equals(relativeParent))
            {
              //// path (or appmap) is relative to relativeParent:
              break;
            }
            var parent = current.Parent;
            if (parent == null)
            {
              //// path (or appmap) is absolute: the root was already reached
              break;
            }
            current = parent;
          }
          var origElement = current;
          if (list.Count == 1)
          {
            // Always return Root for a Root element
            return new RxPath(InitialSet.Root);
          }
          list.RemoveAt(0);

          List<int> uidStepIndex = new List<int>();   ///< the indexes of the steps of the path whose corresponding element 
                                                      ///< is to be searched by an uid
          List<string> uidStepUidName = new List<string>(); ///< the uid names for the corresponding uid steps of the path
          List<string> uidStepUidValue = new List<string>(); ///< the uid values for the corresponding uid steps of the path
          if (Configuration.Current.RxPath.EnableUidSearch)
          {
            // for the moment we only one step uids => use the last unique one
            for (var i = list.Count - 1; i >= 0; --i)
            {
              var currentCandidate = list[i];
              if (ElementEngine.Instance.Flavors.ContainsKey(currentCandidate.FlavorName))
              {
                var uidattrname = ElementEngine.Instance.Flavors[currentCandidate.FlavorName].UidAttributeName;
                if (uidattrname != null)
                {
                  //// For each attribute, test whether the weight is big enough
                  bool allAttrsAreHighPrio = true;
                  foreach (Capability cap in currentCandidate.Capabilities)
                  {
                    foreach (var attr in cap.Attributes)
                      if (attr.Key == uidattrname && ((AttributeDescriptor)attr.Value).ResolveWeight(currentCandidate) < DefaultWeightFilterThreshold)
                      {
                        allAttrsAreHighPrio = false;
                        break;
                      }
                  }

                  if (allAttrsAreHighPrio)
                  {
                    object attrValue = currentCandidate.GetAttributeValue(uidattrname);
                    if (attrValue != null)
                    {
                      string attrValString = ValueConverter.ToFriendlyString(attrValue);
                      if (attrValString.Length > 0)
                      {
                        // determine search root of the path that is not the element
                        Element path_root = null;
                        string flavorName = currentCandidate.FlavorName;
                        int idxPathRoot = -1;
                        for (int j = i - 1; j >= 0; --j)
                        {
                          if (list[j].FlavorName != flavorName)
                            break;

                          if (list[j].IsUidDomainRoot)
                          {
                            path_root = list[j];
                            idxPathRoot = j;
                            break;
                          }
                        }

                        // Extra handling for OutsideResolver: We can have an uid step after the uid domain root
                        if (idxPathRoot == -1)
                        {
                          if (relativeParent == null || !relativeParent.IsUidDomainRoot)
                            break;

                          idxPathRoot = -1;
                          path_root = relativeParent;
                        }

                        // Check whether path root can locate the element candidate via the uid searching option
                        Element found;
                        // If uid is resolved via cache, the "found" element will be some snapshot of the original element
                        // Also, for hierarchical flavors, we need to check that the found element is indeed the actual element we are searching for
                        // This initial validation is performed only for non-snapshot elements, to ensure correctness
                        if (currentCandidate.IsSnapshot || path_root.FindFromUid(attrValString, out found) && found.IsEqual(currentCandidate))
                        {
                          // Successfully verified deviation from normal path build...
                          // now patch the path
                          list.RemoveRange(idxPathRoot + 1, i - idxPathRoot - 1);
                          uidStepIndex.Add(list.Count - idxPathRoot - 2);
                          uidStepUidName.Add(uidattrname);
                          uidStepUidValue.Add(attrValString);

                          // move backwards!
                          i = idxPathRoot + 1;
                        }
                        else
                        {
                          logger.Warn(() => $"Uid step was skipped because uid did '{attrValString}' did not return the correct element.");
                        }
                      }
                    }
                  }
                }
              }
            }
          }

          int[] minResultCount = new int[list.Count];
          var wasLeastOptimalResult = new bool[list.Count];
          var exhaustedAttributeSkipCount = new int[list.Count];
          var minMinResultCount = new int[list.Count];

          var minResultCountIndex = Enumerable.Repeat<int>(int.MaxValue, list.Count).ToArray();

          UidStepInfo[] uidStepInfo = new UidStepInfo[list.Count];

          ScoreFilterMethod[] scoreFilterMethod = new ScoreFilterMethod[list.Count];

          int uidStepIndexIdx = uidStepIndex.Count - 1;
          for (var i = 0; i < list.Count; ++i) // i is index to search from, idx is index to path step to build
          {
            var idx = list.Count - 1 - i;
            if (uidStepIndex.Contains(idx))
            {
              uidStepInfo[i].IsUidStep = true;
              uidStepInfo[i].UidName = uidStepUidName[uidStepIndexIdx];
              uidStepInfo[i].UidValue = uidStepUidValue[uidStepIndexIdx];
              uidStepIndexIdx--;
            }
            else
              uidStepInfo[i].IsUidStep = false;
          }

          RxPath searchPath = RxPath.Parse(string.Empty);
          List<IList<AttributeDescriptor>> evaluatingAttributesCollectionCache = new List<IList<AttributeDescriptor>>(list.Count); // idx is unreversed (normal) path idx
          var adaptiveMode = mode != PathBuildMode.Volatile;
          for (int k = 0; k < list.Count; ++k)
          {
            evaluatingAttributesCollectionCache.Add(
                AttributeTools.GetDescriptors(list[k],
                  adaptiveMode ? DefaultWeightFilterThreshold : (int?)null, adaptiveMode));
          }

          switch (mode)
          {
            case PathBuildMode.Volatile:
            case PathBuildMode.Simple:
              {
                for (int i = 0; i < list.Count; ++i)
                  minResultCount[i] = SimpleModeLimit;

                RxPath tmp = BuildPartialPath(list, evaluatingAttributesCollectionCache, 0, list.Count - 1, minResultCount, wasLeastOptimalResult, exhaustedAttributeSkipCount, minMinResultCount, uidStepInfo, scoreFilterMethod, mode);
                tmp.InitialSet = relativeParent == null ? InitialSet.Root : InitialSet.Local;
                return tmp;
              }
            case PathBuildMode.StepCostReduce:
            case PathBuildMode.ExtendedStepCostReduce:
              {
                int searchFromIndex = list.Count;

                // Keep for all nodes on the path unless the cost score is to high then use MatchAny filter.
                var nodeScoreFilterMethod = new bool[list.Count];
                for (var i = 0; i < nodeScoreFilterMethod.Length; ++i)
                  nodeScoreFilterMethod[i] = true;

                int[] lineageScore = CalcLineageScore(list);
                if (list.Count > 2)
                {
                  // the start/end indices exclude (+1/-1) since the root cost is has a max score.
                  List<IndexMapEntry> tmp = new List<IndexMapEntry>(lineageScore.Length);
                  for (int i = 1; i < lineageScore.Length - 1; ++i)
                  {
                    tmp.Add(new IndexMapEntry(i, lineageScore[i]));
                  }
                  {
                    tmp.Sort(delegate (IndexMapEntry a, IndexMapEntry b)
                    {
                      return b.Value.CompareTo(a.Value); // Sort elements so largest value is first
                    });
                    double qualitPos = forceRobustPath ? 0 : PathBuildOptionsManager.BuildOptionsFromConfig.CostQuantile;
                    searchFromIndex = (int)(qualitPos * tmp.Count);
                    for (int i = 0; i < tmp.Count; ++i)
                    {
                      nodeScoreFilterMethod[tmp[i].Index] = i < searchFromIndex;
                    }
                    logger.Trace(() => $"path median index: {searchFromIndex} of {tmp.Count}");
                  }
                }

                for (var i = 0; i < list.Count; ++i)
                {
                  minResultCount[i] = list[i].MinPathAttributes;

                  scoreFilterMethod[i] = !uidStepInfo[i].IsUidStep && !list[i].IsUidDomainRoot ? (nodeScoreFilterMethod[i] ? ScoreFilterMethod.Keep : ScoreFilterMethod.MatchAny) : ScoreFilterMethod.Keep;
                }
                break;
              }
          }

          int firstBrokenIdx = -1;
          int fragmentLen = 0; // Number of steps to look back in time when searching for a step that's not fully optimized
          while (true)
          {
            firstBrokenIdx += fragmentLen;
            fragmentLen = -1;
            for (int i = firstBrokenIdx + 1; i < list.Count; ++i)
            {
              //// We found a fragment where all steps are to be optimized:
              if (scoreFilterMethod[i] == ScoreFilterMethod.Keep)
              {
                fragmentLen = i - firstBrokenIdx;
                break;
              }
            }

            if (fragmentLen == -1)
            {
              searchPath = BuildPartialPath(list, evaluatingAttributesCollectionCache, 0, list.Count - 1, minResultCount, wasLeastOptimalResult, exhaustedAttributeSkipCount, minMinResultCount, uidStepInfo, scoreFilterMethod, mode);
              break; // We're done
            }

            var fragmentStart = firstBrokenIdx + 1;
            var fragmentEnd = firstBrokenIdx + fragmentLen;

            var useScoreFilter = false;
            var hasMatchAnyStep = false;
            for (int i = fragmentStart; i <= fragmentEnd; ++i)
            {
              if (scoreFilterMethod[i] != ScoreFilterMethod.Keep)
              {
                hasMatchAnyStep = true;
                break;
              }
            }
            var previewSearchMinScore = (mode == PathBuildMode.StepCostReduce || mode == PathBuildMode.ExtendedStepCostReduce) && hasMatchAnyStep;

            int elementSearchIterationLimit = 0;
            if ((mode == PathBuildMode.StepCostReduce || mode == PathBuildMode.ExtendedStepCostReduce) || mode == PathBuildMode.ReduceForRef)
              elementSearchIterationLimit = 1;
            minResultCount[fragmentEnd] = Math.Max(list[fragmentEnd].MinPathAttributes, elementSearchIterationLimit);
            do
            {
              RxPath preview = BuildPartialPath(list, evaluatingAttributesCollectionCache, fragmentStart, fragmentEnd, minResultCount, wasLeastOptimalResult, exhaustedAttributeSkipCount, minMinResultCount, uidStepInfo, scoreFilterMethod, mode);
              Element searchRootElement = firstBrokenIdx >= 0 ? list[firstBrokenIdx] : origElement; // First iteration: we want to build a path for element (path starts at last consecutive optimized)

              RxPath optPathPart = preview.CreateOptimizedClone();
              IList<Element> previewResult;
              using (var scope = Performance.ThreadScope(30, "RxPath.BuildElementPath#Apply", x => x.Configuration.Verbosity >= 60 ? (object)optPathPart : null))
              {
                if (scope != null)
                {
                  int verbosity = scope.Verbosity;
                  if (verbosity >= 40 && verbosity < 60)
                    scope.Label = optPathPart;
                }
                previewResult = optPathPart.Apply(searchRootElement, Duration.MaxValue, previewSearchMinScore);
              }
              
              if (previewResult.Count > 0 && previewResult.Count < minResultCountIndex[fragmentEnd] && minResultCount[fragmentEnd] >= 0)
              {
                minMinResultCount[fragmentEnd] = minResultCount[fragmentEnd];
                minResultCountIndex[fragmentEnd] = previewResult.Count;
              }
              SearchResult searchResult = previewResult.Count == 0 ? SearchResult.Nothing : (previewSearchMinScore ? (previewResult[0].Equals(list[fragmentEnd]) ? SearchResult.Unique : SearchResult.Ambiguous) : (previewResult.Count > 1 ? SearchResult.Ambiguous : SearchResult.Unique));

              if (previewSearchMinScore && searchResult == SearchResult.Unique)
              {
                int count = BuildPartialPath(list, evaluatingAttributesCollectionCache, firstBrokenIdx + fragmentLen, firstBrokenIdx + fragmentLen, minResultCount, wasLeastOptimalResult, exhaustedAttributeSkipCount, minMinResultCount, uidStepInfo, scoreFilterMethod, mode).Apply(previewResult[0].Parent, Duration.MaxValue, false).Count;

                if (count > 1)
                  searchResult = SearchResult.Ambiguous;
              }

              bool breakSearch = fragmentEnd == list.Count - 1 || fragmentEnd == 0;
              if (searchResult == SearchResult.Nothing && minResultCount[fragmentEnd] != -1)
              {
                // Nothing found - need to revert to a less restrictive configuration

                minResultCount[fragmentEnd] = -1;
              }
              else if (searchResult == SearchResult.Nothing && minResultCount[fragmentEnd] == -1)
              {
                searchPath = BuildPartialPath(list, evaluatingAttributesCollectionCache, 0, list.Count - 1, minResultCount, wasLeastOptimalResult, exhaustedAttributeSkipCount, minMinResultCount, uidStepInfo, scoreFilterMethod, mode);
                break;
              }
              else if (searchResult == SearchResult.Unique && !(breakSearch && minResultCount[fragmentEnd] == 0))
              {
                // Trying to reduce the path involved one additional query for search result.
                var finishFragment = (useScoreFilter && (mode == PathBuildMode.StepCostReduce || mode == PathBuildMode.ExtendedStepCostReduce))
                  || mode == PathBuildMode.Reduce
                  || mode == PathBuildMode.ReduceForRef
                  || minResultCount[fragmentEnd] < 2; // no point in reducing since the current one is already minimal
                if (finishFragment)
                {
                  searchPath = BuildPartialPath(list, evaluatingAttributesCollectionCache, firstBrokenIdx + 1, firstBrokenIdx + fragmentLen, minResultCount, wasLeastOptimalResult, exhaustedAttributeSkipCount, minMinResultCount, uidStepInfo, scoreFilterMethod, mode);
                  break;
                }

                // Reduce through adding uid/unique attribute = less attributes, but probably more queries
                useScoreFilter = true;
                exhaustedAttributeSkipCount[fragmentEnd]++;
                continue; // And that's over with
              }
              else if (searchResult == SearchResult.Ambiguous && wasLeastOptimalResult[fragmentEnd] && minResultCount[fragmentEnd] != -1)
              {
                if (fragmentEnd > 0 && scoreFilterMethod[fragmentEnd - 1] != ScoreFilterMethod.Keep && fragmentLen > 1)
                {
                  // We can't find element when performing min score search from firstBrokenIdx+1 but maybe starting one more higher up
                  scoreFilterMethod[fragmentEnd - 1] = ScoreFilterMethod.Keep;
                  minResultCount[fragmentEnd] = 1;
                  fragmentEnd--;
                  exhaustedAttributeSkipCount[fragmentEnd] = 0;
                  fragmentLen--;
                  useScoreFilter = false;
                  continue;
                }
                minResultCount[fragmentEnd] = -1;
              }
              else if (searchResult == SearchResult.Ambiguous && minResultCount[fragmentEnd] == -1)
              {
                // Failed miserably
                searchPath = BuildPartialPath(list, evaluatingAttributesCollectionCache, 0, list.Count - 1, minResultCount, wasLeastOptimalResult, exhaustedAttributeSkipCount, minMinResultCount, uidStepInfo, scoreFilterMethod, mode);
                break;
              }
              else
              {
                // Try with more attributes
                if (!useScoreFilter)
                {
                  minResultCount[fragmentEnd]++;
                }
                else
                {
                  exhaustedAttributeSkipCount[fragmentEnd] = (Math.Max(0, exhaustedAttributeSkipCount[fragmentEnd] - 1));
                }
              }
            } while (true);
          }

          // If we have an outside-resolver, we don't insert the Root, since we search from the relative parent
          if (searchPath != null)
          {
            if (relativeParent?.Parent == null)
            {
              // Search must be performed relative to the root
              searchPath.InitialSet = InitialSet.Root;
            }
          }

          return searchPath;
        }
      }
    }

    internal static int GetComplexityScore(RxPath rxPath)
    {
      int hamletScore = 0;
      foreach (var step in rxPath.LocationSteps)
      {
        hamletScore += 1;
        if (step.NodeTest == NodeTest.TypeNode)
          hamletScore += 1;
        foreach (IPredicate predicate in step.Predicates)
          hamletScore += CountRelevantChildPredicates(predicate);
      }
      return hamletScore;
    }

    /// <summary>
    /// Calculates the quality of the element based on several criteria
    /// </summary>
    private static int CalcElementScore(Element e, out CostInfo rawCost)
    {
      int cost = 0;
      rawCost = new CostInfo();
      if (e.Role != Role.Host)
      {

        // Capabilities in Element's capabilities MUST inherit from our Role
        List<Capability> capabilities = new List<Capability>(1 + e.Capabilities.Count);
        foreach (var cap in e.Capabilities)
          capabilities.Add(cap);
        capabilities.Add(e.Role);

        foreach (Capability cap in capabilities)
        {
          int capCost;
          if (!PathBuildOptionsManager.BuildOptionsFromConfig.CapCost.TryGetValue(cap.Name, out capCost))
          {
            if (cap is Role)
            {
              var tmp = cap.Name;
              logger.Warn(() => $"Cap {tmp} has no cost");
            }

            capCost = PathBuildOptionsManager.BuildOptionsFromConfig.DefaultCapCost;
          }

          cost += (int)(capCost * PathBuildOptionsManager.BuildOptionsFromConfig.CapCostFactor);
        }

        rawCost.Cap = cost;

        int cSiblings = e.Parent.Children.Count;
        int lineageCost = (int)(PathBuildOptionsManager.BuildOptionsFromConfig.SiblingCostFactor * Math.Log(cSiblings));
        cost += lineageCost;
        rawCost.Sib = lineageCost;

        int attrCost = 0;
        foreach (Capability cap in capabilities)
        {
          foreach (KeyValuePair<string, AttributeDescriptor> pair in cap.Attributes)
          {
            int weight = pair.Value.ResolveWeight(e);
            if (weight >= DefaultWeightFilterThreshold && !String.IsNullOrEmpty(e.GetAttributeValueText(pair.Value.Name)))
              attrCost += (int)((weight - DefaultWeightFilterThreshold + 1) * PathBuildOptionsManager.BuildOptionsFromConfig.AttributeCostFactor);
          }
        }

        rawCost.Attr = attrCost;
        cost += attrCost;
      }
      return cost;
    }

    private static RxPath BuildPartialPath(IList<Element> elements, List<IList<AttributeDescriptor>> elementAttributeCollectionCache, int firstIdx, int lastIdx, int[] usedAttrCount, bool[] wasAttrExhausted, int[] leftSkipAttrCount, int[] minMinResultAttrCount, UidStepInfo[] uidStep, ScoreFilterMethod[] scoreFilterMethod, PathBuildMode mode)
    {
      RxPath path = new RxPath(InitialSet.Local);

      int[] pathIndexAtList = new int[elements.Count];
      for (int i = firstIdx; i <= lastIdx; ++i)
      {
        Element e = elements[i];

        // This value is to mark where to insert a step to search for self or a descendant (in 1-2-Opt and tag path).
        pathIndexAtList[i] = path.LocationSteps.Count;

        // Child axis is default (we're not using predicates for describing attributes:
        LocationStep step = new LocationStep(Axis.Child, NodeTest.Name, e.PreferredCapability.ShortName, false, path);

        if (uidStep[i].IsUidStep)
        {
          var uidPred = new ComparisonPredicate(ComparisonOperator.UniqueId, new ConstantOperand(uidStep[i].UidValue, false, false, false), null);
          path.LocationSteps.Add(new LocationStep(Axis.DescendantOrSelf, NodeTest.TypeNode, null, false, path));
          step.Predicates.Add(uidPred);
          wasAttrExhausted[i] = true;
        }
        else if (scoreFilterMethod[i] == ScoreFilterMethod.MatchAny)
        {
          step = new LocationStep(Axis.Child, NodeTest.NameAll, "", false, path);
        }
        else
        {
          bool hugeAttributeInputCount;
          IList<KeyValuePair<AttributeDescriptor, string>> attrList = GetElementAttributes(elementAttributeCollectionCache[i], e, usedAttrCount[i] >= 0 ? usedAttrCount[i] : minMinResultAttrCount[i], mode, out hugeAttributeInputCount);
          wasAttrExhausted[i] = hugeAttributeInputCount;

          IPredicate predicate = BuildPredicate(attrList, usedAttrCount[i], leftSkipAttrCount[i], minMinResultAttrCount[i], e, mode, i);
          if (predicate != null)
            step.Predicates.Add(predicate);
        }
        path.LocationSteps.Add(step);
      }

      // Fuse sequences of MatchAny steps: a single step becomes two optional steps, longer sequences a descendant-or-self step
      var removalHelperList = new List<PathReplaceInfo>();
      int removeTagStart = -1;
      for (int i = firstIdx; i <= lastIdx; ++i)
      {
        if (scoreFilterMethod[i] != ScoreFilterMethod.MatchAny)
        {
          if (removeTagStart != -1)
          {
            int removedIdxCount = i - removeTagStart;
            int startIndex = pathIndexAtList[removeTagStart];
            if (removedIdxCount == 1)
              removalHelperList.Add(new PathReplaceInfo { Action = PathRemoveAction.ReplaceWith2Opt, StartIndex = startIndex, Len = removedIdxCount });
            else
              removalHelperList.Add(new PathReplaceInfo { Action = PathRemoveAction.ReplaceWithDescOrSelf, StartIndex = startIndex, Len = removedIdxCount });
          }
          removeTagStart = -1;
        }
        else if (removeTagStart == -1)
        {
          removeTagStart = i;
        }
      }
      removalHelperList.Reverse();
      foreach (var removeInfo in removalHelperList)
      {
        for (int j = 0; j < removeInfo.Len; ++j)
          path.LocationSteps.RemoveAt(removeInfo.StartIndex);
        if (removeInfo.Action == PathRemoveAction.ReplaceWith2Opt)
        {
          path.LocationSteps.Insert(removeInfo.StartIndex, new LocationStep(Axis.Child, NodeTest.NameAll, string.Empty, optional: true, owner: path));
          path.LocationSteps.Insert(removeInfo.StartIndex + 1, new LocationStep(Axis.Child, NodeTest.NameAll, string.Empty, optional: true, owner: path));
        }
        else if (removeInfo.Action == PathRemoveAction.ReplaceWithDescOrSelf)
        {
          path.LocationSteps.Insert(removeInfo.StartIndex, new LocationStep(Axis.DescendantOrSelf, NodeTest.TypeNode, null, optional: false, owner: path));
        }
      }
      return path;
    }

    /// <summary>
    /// Gets a list of attributes to use with the specified element.
    /// </summary>
    /// <param name="evalAttrs">The candidate attributes.</param>
    /// <param name="elem">The element for which to return the list of attributes.</param>
    /// <param name="maxCount">The maximum number of attributes.</param>
    /// <param name="wasExhaustive">Is true if all attributes were used.</param>
    /// <param name="mode">Build mode</param>
    /// <returns>The list of found attributes.</returns>
    private static IList<KeyValuePair<AttributeDescriptor, string>> GetElementAttributes(IList<AttributeDescriptor> evalAttrs, Element elem, int maxCount, PathBuildMode mode, out bool wasExhaustive)
    {
      wasExhaustive = true; // Will be set if we stop because of count

      var attributeList = new List<KeyValuePair<AttributeDescriptor, string>>();

      int attrCount = 0;

      foreach (AttributeDescriptor attr in evalAttrs)
      {
        if (attrCount >= maxCount)
        {
          wasExhaustive = false;
          break; // if we break at all we're not exhaustive
        }

        try
        {
          object attrValueObject = elem.GetAttributeValue(attr.Name);
          if (attrValueObject != null)
          {
            string attrValString = ValueConverter.ToFriendlyString(attrValueObject);
            attributeList.Add(new KeyValuePair<AttributeDescriptor, string>(attr, attrValString));
            attrCount++;
          }
        }
        catch (Exception)
        {

        }
      }
      return attributeList;
    }

    /// <summary>
    /// Creates a comparison path step.
    /// </summary>
    /// <param name="elem">The element to create the comparison path step for.</param>
    /// <returns>The generated comparison path step.</returns>
    private static IPredicate BuildPredicate(IList<KeyValuePair<AttributeDescriptor, string>> dictEntries, int attrCount, int leftSkipCount, int minMinResultAttrCount, Element elem, PathBuildMode mode, int stepIdx)
    {
      if (minMinResultAttrCount > 0 && stepIdx == 0)
      {
        attrCount = minMinResultAttrCount;
      }
      else if (attrCount == -1)
      {
        // try index number as last resort (which we can only do if it is not the top element)
        if (elem.Parent == null) // Occurs when search is perform relatively to elem
          return null;

        var testPath = new RxPath(InitialSet.Local);
        testPath.LocationSteps.Add(new LocationStep(Axis.Child, NodeTest.Name, elem.PreferredCapability.Name, false, testPath));
        if (testPath.Apply(elem.Parent, Duration.MaxValue, false).Count == 1)
          return null;

        var idx = PathUtil.GetChildIndexByName(elem, elem.PreferredCapability.Name) + 1;

        if (idx == 0) // if 0 is returned (item has no index), the index in XML starts with 1
          return null;

        return new ComparisonPredicate(ComparisonOperator.Index, new ConstantOperand(idx.ToString(), false, true, false), null);
      }

      IPredicate predicate = null;

      for (int i = leftSkipCount; i < Math.Min(dictEntries.Count, attrCount); i++)
      {
        KeyValuePair<AttributeDescriptor, string> entry = dictEntries[i];

        AttributeDescriptor attrDesc = entry.Key;
        string attrValString = entry.Value;

        IPredicate comparison;
        int actualTruncationCount = attrDesc.TruncationLength;
        if (actualTruncationCount == -1)
          actualTruncationCount = RxPath.MaxMatchTextLen; // Default truncation length
        if (mode == PathBuildMode.ReduceForRef)
          actualTruncationCount = 260; // Standard windows max path length in bytes
        if (attrValString.Length <= actualTruncationCount)
        {
          comparison = new ComparisonPredicate(ComparisonOperator.Equal, new AttributeValueOperand(attrDesc.Name), new ConstantOperand(attrValString, false, false, false));
        }
        else
        {
          var maxChars = actualTruncationCount;
          var maxTruncatedChars = Math.Min(attrValString.Length, 2 * maxChars);
          for (int j = maxChars; j < maxTruncatedChars; j++)
          {
            char c = attrValString[j];
            if (char.IsWhiteSpace(c))
            {
              //// We truncate the value further, so we do not have dangling whitespaces at the end.
              actualTruncationCount = j;
              break;
            }
          }

          attrValString = attrValString.Substring(0, actualTruncationCount).TrimEnd(); // For case-insensitive-search-mode modifier we don't want trailing spaces

          comparison = new ComparisonPredicate(ComparisonOperator.StartsWithString, new AttributeValueOperand(attrDesc.Name), new ConstantOperand(attrValString, false, false, false));
        }

        if (predicate != null)
          predicate = new BooleanPredicate(BoolOperator.And, predicate, comparison);
        else
          predicate = comparison;
      }

      if (dictEntries.Count == 0 && mode == PathBuildMode.Simple || mode == PathBuildMode.Volatile)
      {
        //// Index number / Structure-search mode
        var orgIndexPredicate = new ComparisonPredicate(ComparisonOperator.Equal, new NodeFuncValueOperand("pos()"), new ConstantOperand(elem.ChildIndex.ToString(), false, true, false));
        if (predicate != null)
          predicate = new BooleanPredicate(BoolOperator.And, predicate, orgIndexPredicate);
        else
          predicate = orgIndexPredicate;
      }

      return predicate;
    }

    private static int[] CalcLineageScore(List<Element> list)
    {
      int[] result = new int[list.Count];
      result[0] = int.MaxValue; // The root is considered optimal and has a high cost.
      result[result.Length - 1] = int.MaxValue; // The element we're finding a path to is considered optimal. It has the highest cost (removing it means removing information!).
      for (int i = 1; i < list.Count - 1; ++i)
      {
        CostInfo ci;
        int currentCost = CalcElementScore(list[i], out ci);
        result[i] = currentCost;
      }
      return result;
    }

    private static int CountRelevantChildPredicates(IPredicate predicate) => predicate is BooleanPredicate boled ? CountRelevantChildPredicates(boled.leftPred) + CountRelevantChildPredicates(boled.rightPred) : predicate is ComparisonPredicate compp ? (compp.op == ComparisonOperator.Equal ? 2 : 1) : 0;

    private struct IndexMapEntry
    {
      public readonly int Index;
      public readonly int Value;
      public IndexMapEntry(int i, int v)
      {
        Index = i;
        Value = v;
      }
    }

    public class CostInfo
    {
      public int Cap { get; set; }
      public int Sib { get; set; }
      public int Attr { get; set; }
    }

    private struct PathReplaceInfo
    {
      public PathRemoveAction Action;
      public int StartIndex;
      public int Len;
    }

    private struct UidStepInfo
    {
      public bool IsUidStep;
      public string UidName;
      public string UidValue;
    }
  }
}
