#region

using System;
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Libs.PerformanceLogger;

#endregion

namespace Ranorex.Controls
{
	/// <summary>
	/// Dialog that waits to match a path against an element root.
	/// </summary>
    public sealed class AsynchFindPathDialog : BaseAsynchDialog
    {
        #region Constructor / destructor / initializing

        private readonly Element root;
        private readonly RxPath path;
        private readonly bool findSingle;
        private readonly bool useFiltering;
        private readonly bool searchWithInfiniteTimeout;
        private readonly IDataProvider varStore;

        private int emptySetLocationStepIndex = -1;

        private List<Element> elementsFound;
        /// <summary>
        /// Set only by the prefix fallback in CreateFullPathSearchResult, so it stays null on every
        /// other search mode.
        /// </summary>
        private Element bestMatchingElement;

        /// <summary>
        /// Stays Zero until DoAsynchWork finishes, and then covers the whole search, including any
        /// prefix fallback.
        /// </summary>
        public Duration ElapsedTime { get; private set; } = Duration.Zero;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="root">Root of the search.</param>
		/// <param name="path">Search path.</param>
		/// <param name="basePath">Base path.</param>
		/// <param name="findSingle">True, if exactly one element should be found, false otherwise.</param>
      public AsynchFindPathDialog(Element root, RxPath path, RxPath basePath, bool useFiltering, bool searchWithInfiniteTimeout, bool findSingle)
         : this(root, path, basePath, null, useFiltering, searchWithInfiniteTimeout, findSingle)
      {
      }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="root">Root of the search.</param>
		/// <param name="path">Search path.</param>
		/// <param name="basePath">Base path.</param>
		/// <param name="varStore">Variable store to use.</param>
		/// <param name="findSingle">True, if exactly one element should be found, false otherwise.</param>
        public AsynchFindPathDialog(Element root, RxPath path, RxPath basePath, IDataProvider varStore,
            bool useFiltering, bool searchWithInfiniteTimeout, bool findSingle)
        {
            this.label.Text = @"Search Path:";
            this.Name = "AsynchFindPathDialog";
            this.Text = @"Searching for Elements...";

            this.searchWithInfiniteTimeout = searchWithInfiniteTimeout;
            this.useFiltering = useFiltering;
            this.root = root;
            this.path = path;
            this.varStore = varStore;
            this.findSingle = findSingle;

			// The base path is stripped only for a non-host root, a non-empty base path and a path
			// that starts with it; in every other case the path is searched as given.
			if (root != null && root.Role != Role.Host && basePath != null && basePath.Length > 0 && basePath.IsPrefixOf(path))
            {
                this.path = RxPath.RemovePrefix(path, basePath, true);
            }

			// set path on label
			using(new DataProviderContext(CreateDataProvider()))
			{
                // Resolved inside a data provider context so that variables in the path resolve
                // against varStore, or the dummy provider when there is none. This uses the
                // constructor argument, so the label shows the path as passed in, before any
                // base-path stripping.
                var pathString = path.ToResolvedString();
                this.label.Text = "Search Path: " + pathString;
                this.toolTip.SetToolTip(label, pathString);
			}
            // Starts as an empty list so that ElementsFound is never null before the work runs.
            this.elementsFound = new List<Element>(1);
        }

		/// <summary>
		/// The found elements.
		/// </summary>
         public IList<Element> ElementsFound
         {
             get
             {
                 return elementsFound;
             }
         }

		/// <summary>
		/// Index of the first location where no elements were found with the current path. -1 if path could not be resolved.
		/// </summary>
         public int EmptySetLocationStepIndex
         {
             get
             {
                 return emptySetLocationStepIndex;
             }
         }

		/// <summary>
		/// A match of the shortest prefix of the path that yielded elements.
		/// </summary>
         public Element BestMatchingElement
         {
             get
             {
                 return bestMatchingElement;
             }
         }

		/// <summary>
		/// The search path.
		/// </summary>
         public RxPath Path
         {
             get
             {
                 return path;
             }
         }
        #endregion

        #region Methods

        /// <summary>
        /// Only the filtered search with a finite timeout looks for a best partial match. Every
        /// other mode just stores what Find or FindSingle returns.
        /// </summary>
        protected override void DoAsynchWork()
        {
            var varDataProvider = CreateDataProvider();

            var swatch = SafeWatch.StartNew();
            if (useFiltering)
            {
                using (new DataProviderContext(varDataProvider))
                {
                    if (searchWithInfiniteTimeout)
                    {
                        if (!findSingle)
                        {
                            // int.MaxValue milliseconds is about 24.8 days, which works as an
                            // effectively unbounded wait.
                            elementsFound = new List<Element>(root.Find(path, Duration.FromMilliseconds(int.MaxValue)));
                        }
                        else
                        {
                            elementsFound = new List<Element> {root.FindSingle(path, Duration.FromMilliseconds(int.MaxValue))};
                        }
                    }
                    else
                    {
                        CreateFullPathSearchResult();
                    }
                }
            }
            else
            {
                using (new DataProviderContext(varDataProvider))
                {
                    if (findSingle)
                    {
                        elementsFound =
                            new List<Element>(1) {
                                searchWithInfiniteTimeout
                                    ? root.FindSingle(path, Duration.FromMilliseconds(int.MaxValue))
                                    : root.FindSingle(path)
                            };
                    }
                    else
                    {
                        elementsFound =
                            new List<Element>(searchWithInfiniteTimeout
                                                  ? root.Find(path, Duration.FromMilliseconds(int.MaxValue))
                                                  : root.Find(path));
                    }
                }
            }
            ElapsedTime = Duration.FromTimeSpan(swatch.Elapsed);
        }

        /// <summary>
        /// When the full path finds nothing, trailing location steps are dropped one at a time
        /// until a prefix matches. For a 4-step path with no match, the index is set to 3 and then
        /// steps 0..2 are tried. If that fails the index becomes 2 and steps 0..1 are tried. If
        /// that matches, it becomes the best match and the index stays 2.
        /// </summary>
        private void CreateFullPathSearchResult()
        {
            bestMatchingElement = null;

            using (Performance.ThreadScope(30, "AsyncFindPathDialog.CreateFullPathSearchResult"))
            {
                using (new CacheSessionContext())
                {
                    if (!findSingle)
                    {
                        elementsFound = new List<Element>(root.Find(path));
                    }
                    else
                    {
                        // Whenever FindSingle returns, this list holds one item, so the prefix
                        // loop below does not run for single searches.
                        elementsFound = new List<Element>{root.FindSingle(path)};
                    }

                    int searchUntil = path.Length - 1;

                    // remember empty set location step
                    emptySetLocationStepIndex = elementsFound.Count == 0 ? searchUntil : -1;

                    // A clone is used so that removing steps never changes the path exposed by
                    // Path.
                    RxPath currSearchPath = (RxPath)path.Clone();
                    // The loop stops once one step is left, so an empty prefix is never searched.
                    // If no prefix matches, the index ends at 0.
                    while (elementsFound.Count == 0 && searchUntil > 0)
                    {
                        // remove current location step
                        currSearchPath.LocationSteps.RemoveAt(searchUntil--);

                        // try to find element
                        Element elem;
                        if (!root.TryFindSingle(currSearchPath, out elem))
                        {
                            // element not found
                            emptySetLocationStepIndex = searchUntil;
                        }
                        else
                        {
                            // element found => well, we're done here
                            bestMatchingElement = elem;
                            // The index keeps the last step whose prefix failed, which is the
                            // first step where the result set becomes empty.
                            break;
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Create a data provider to use.
		/// </summary>
		/// <returns>A data provider.</returns>
        private IDataProvider CreateDataProvider()
        {
            // A new dummy provider is created on each call, so path resolution always runs inside
            // some data provider context.
            if (varStore == null)
            {
                IDataProvider varProvider =
                    new DataProviderContext.DummyDataProvider();
                return varProvider;
            }

            return varStore;
        }

        #endregion

        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
    }
}
