/*
 * Wraps the property dictionary received for one mobile UI element and derives its id, parent id,
 * rectangle, role and capabilities from it through the platform converter. Actions go first to
 * handlers registered in actionHandlers, otherwise to the app logic channel. Trees are linked by
 * matching each element's ParentId to another element's Id, either while creating elements from
 * PropertiesElement lists (GetUITree) or over existing elements (BuildCachedElementTree). Point
 * lookup flattens the subtree once into a list sorted by ascending area, takes the first element
 * whose screen rectangle contains the point, and walks parents back up to the start element to
 * form the lineage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using NLog;
using Ranorex.Core;
using Ranorex.Plugin.Mobile.Device.Channels;
using Ranorex.Plugin.Mobile.PlatformComponents.Conversion;
using Ranorex.Plugin.Mobile.JalvaLor.Rules;
using Ranorex.Plugin.Mobile.Utils;
using Ranorex.Plugins;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.Web;
using Ranorex.Libs.Collections;
using Ranorex.Plugins.Mobile.Utils;

namespace Ranorex.Plugin.Mobile.JalvaLor.Elements
{
    /// <summary>
    /// Extends <see cref="FlavorElement"/>
    /// </summary>
    internal abstract class MobileFlavorElement : FlavorElement, IElementWithId, IRemoteElement
    {
        /// <summary>
        /// Maps action names case-insensitively to local handlers; InvokeAction checks it before it
        /// falls back to the channel.
        /// </summary>
        protected readonly CaseInsensitiveDictionary<InvokeActionDelegate> actionHandlers = new CaseInsensitiveDictionary<InvokeActionDelegate>();
        /// <summary>
        /// Replaced as a whole by UpdateProperties and read by PrepareExposedProperties, so the
        /// derived fields must be refreshed every time it changes.
        /// </summary>
        protected CaseInsensitiveDictionary<object> propertiesClsComp;
        protected delegate object InvokeActionDelegate(Element elemment, params object[] arguments);
        /// <summary>
        /// This default and the capability list below are both overwritten by
        /// PrepareExposedProperties while the constructor runs.
        /// </summary>
        protected Role role = Role.Unknown;
        protected List<Capability> capabilities = new List<Capability>() { MobileUIElementCap };
        protected bool isValid = true;

        private Rectangle elementRectangle;
        /// <summary>
        /// Starts as the shared NoChildren list; the tree builders replace it with a new list
        /// instead of adding to it, so the shared instance stays empty.
        /// </summary>
        private List<MobileFlavorElement> children = NoChildren;

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Stable sort by width times height, ascending, so equal areas keep their incoming order;
        /// for example 10x10 and 20x5 both give 100 and stay as given.
        /// </summary>
        protected static readonly Func<List<MobileFlavorElement>, List<MobileFlavorElement>> PreferSmallest =
            src => src.StableSort(new KeyComparer<MobileFlavorElement>((x, y) => x.ElementRectangle.Width * x.ElementRectangle.Height -
                                                                                 y.ElementRectangle.Width * y.ElementRectangle.Height));

        /// <summary>
        /// Yields -1 when e1 has the smaller area and 1 otherwise, which puts smaller elements
        /// first when the flat list is sorted.
        /// </summary>
        private static readonly Func<MobileFlavorElement, MobileFlavorElement, int> orderByScreenArea =
            (e1, e2) => e1.Area < e2.Area ? -1 : 1;

        protected static readonly List<MobileFlavorElement> NoChildren = new List<MobileFlavorElement>();
        /// <summary>
        /// Built on the first point lookup by GetFlatList and reused on later lookups.
        /// </summary>
        private List<MobileFlavorElement> cachedList;

        public MobileFlavorElement(IAppLogicChannel appLogicChannel, IPlatformRanorexConversion converter,
            Dictionary<string, object> properties, MobileFlavorElement parent) : base("Mobile".ToLowerInvariant())
        {
            // Parent is not checked because the root element has none; Screen and ScreenRect
            // depend on a null parent to mark the root.
            if (appLogicChannel == null) throw new ArgumentNullException(nameof(appLogicChannel));
            if (converter == null) throw new ArgumentNullException(nameof(converter));
            if (properties == null) throw new ArgumentNullException(nameof(properties));
            AppLogicChannel = appLogicChannel;
            PlatformConverter = converter;
            // Copied into a case-insensitive dictionary so keys such as "visible" and "Visible"
            // both match.
            propertiesClsComp = new CaseInsensitiveDictionary<object>(properties);
            Parent = parent;
            // Must come after the dictionary and converter are assigned, because it reads both.
            PrepareExposedProperties();
        }

        public abstract IList<MobileFlavorElement> GetChildren();

        public abstract void Update();

        public virtual long Id { get; protected set; }

        public override bool Valid => isValid;

        public override Rectangle ElementRectangle => elementRectangle;
        public Dictionary<string, object> Properties => propertiesClsComp;
        /// <summary>
        /// Both sides are cast to long before multiplying, so 50000 x 50000 gives 2,500,000,000
        /// instead of overflowing int.
        /// </summary>
        public long Area => (long)ElementRectangle.Width * (long)ElementRectangle.Height;

        public virtual IAppLogicChannel AppLogicChannel { get; private set; }

        public IPlatformRanorexConversion PlatformConverter { get; protected set; }
        public MobileFlavorElement Parent { get; private set; }

        public virtual IList<MobileFlavorElement> Children
        {
            // Returns a read-only copy, so changing the returned list cannot alter this element's
            // children; the setter copies its argument as well.
            get { return new ReadOnlyCollection<MobileFlavorElement>(new List<MobileFlavorElement>(children)); }
            set { children = new List<MobileFlavorElement>(value); }
        }

        public override bool Enabled
        {
            get
            {
                try
                {
                    // A missing Enabled property counts as enabled, and the catch also answers
                    // true when the value cannot be converted.
                    if (propertiesClsComp.TryGetValue(nameof(Enabled), out object enabled))
                    {
                        return Convert.ToBoolean(enabled);
                    }
                    return true;
                }
                catch
                {
                    return true;
                }
            }
        }

        public override bool HasFocus
        {
            get
            {
                try
                {
                    object hasFocus = null;
                    propertiesClsComp.TryGetValue("hasFocus", out hasFocus);
                    // A missing hasFocus property counts as focused, but a conversion failure
                    // gives false, unlike Enabled and Visible.
                    return hasFocus != null ? Convert.ToBoolean(hasFocus) : true;
                }
                catch
                {
                    return false;
                }
            }
        }

        public long ParentId { get; protected set; }
        
        public override bool Visible
        {
            get
            {
                try
                {
                    object visible = null;
                    propertiesClsComp.TryGetValue("visible", out visible);
                    // A missing visible property counts as visible; a conversion failure is logged
                    // and also counts as visible.
                    return visible != null ? Convert.ToBoolean(visible) : true;
                }
                catch (Exception exc)
                {
                    logger.Warn(() => exc.ToString());
                    return true;
                }
            }
        }

        /// <summary>
        ///     Translates the flavor element rectangle from its parent to an absolute rectangle
        /// </summary>
        private Rectangle ScreenRect
        {
            get
            {
                // Absolute rectangles are returned unchanged; client rectangles are offset by the
                // parent's screen location, which recurses upward.
                if (!IsClientRectangle)
                {
                    return ElementRectangle;
                }
                var rect = ElementRectangle;
                // Offsets add up through the chain: a parent at screen (100,200) and a client
                // rectangle at (10,20) give (110,220).
                rect.Offset(Parent == null ? Point.Empty : Parent.ScreenRect.Location);
                return rect;
            }
        }

        /// <summary>
        /// Only the root builds a DeviceScreen, from its own rectangle; every other element
        /// delegates up the parent chain to it.
        /// </summary>
        internal override IScreen Screen => Parent == null
                // return the screen that represents the physical overall device screen
                ? new DeviceScreen(ElementRectangle)
                // return the screen of the root element of the UI tree
                : Parent.Screen;

        public override object InvokeAction(Element element, string name, params object[] args)
        {
            // A locally registered handler takes precedence over the channel.
            if (actionHandlers.TryGetValue(name, out InvokeActionDelegate actionDelegate))
            {
                return actionHandlers[name](element, args);
            }
            else
            {
                return AppLogicChannel.InvokeAction(this, name, args);
            }
        }

        public virtual Bitmap CaptureScreenshot()
        {
            try
            {
                // On failure the error is logged and null is returned, so callers must handle a
                // null bitmap.
                return AppLogicChannel.GetScreenshot(this, "png", 80);
            }
            catch (Exception e)
            {
                logger.Warn(e, "Failed to get screenshot.");
                return null;
            }
        }

        public virtual Bitmap CaptureRootScreenshot()
        {
            try
            {
                // Same as CaptureScreenshot but calls the channel overload that takes no element.
                return AppLogicChannel.GetScreenshot("png", 80);
            }
            catch (Exception e)
            {
                logger.Warn(e, "Failed to get screenshot.");
                return null;
            }
        }

        public override void Focus()
        {
            throw new NotSupportedException("Focus is not supported by mobile elements.");
        }

        public IDevToolsSession GetDevToolsSession()
        {
            throw new NotSupportedException("Dev tools session is not supported by mobile elements.");
        }

        public override object GetAttributeValue(Element element, string name)
        {
            object val;
            propertiesClsComp.TryGetValue("text", out object textVal);
            // Only when the text property is exactly the empty string and the name is exactly
            // "textcolor" (case-sensitive here) is "" returned; a missing text property leaves
            // textVal null, so the normal lookup runs.
            if((string)textVal == string.Empty && name == "textcolor")
            {
                //textcolor for 'empty' text is not supported
                val = "";
            }
            else
            {
                // Returns null when the attribute is absent.
                propertiesClsComp.TryGetValue(name, out val);
            }
            return val;
        }

        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            // Searches from this element as the start of the lineage with the smallest-area
            // preference.
            return GetChildLineageFromPoint(screenLocation, out refineMode, this, PreferSmallest);
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = this.role;
            capabilities = this.capabilities.Select(c => c.Name).ToArray();
            // When the role is unknown the first capability's name is preferred, which requires
            // the converter to have supplied at least one capability.
            preferredCap = this.role == Role.Unknown
                ? this.capabilities[0].Name
                : this.role.Name;
        }

        public void BuildCachedElementTree(IEnumerable<MobileFlavorElement> allElements)
        {
            if (allElements == null) throw new ArgumentNullException(nameof(allElements));
            // Rebuilt from scratch on every call, so a repeated call does not duplicate children.
            children = new List<MobileFlavorElement>();
            // add children recursively
            foreach (var c in allElements)
            {
                // Each element whose ParentId equals this Id becomes a child; the Id check stops a
                // root whose ParentId equals its own Id from recursing into itself. The whole list
                // is scanned once for every element.
                if (c.ParentId == Id && c.Id != Id)
                {
                    c.BuildCachedElementTree(allElements);
                    children.Add(c);
                }
            }
        }

        public virtual void Touch(Core.Recorder.Touch.TouchEvent evt)
        {
            AppLogicChannel.Touch(this, evt);
        }

        public virtual void Swipe(Core.Recorder.Touch.SwipeEvent evt)
        {
            AppLogicChannel.Swipe(this, evt);
        }

        public virtual void PressKeys(string keySequence)
        {
            AppLogicChannel.ReplayKeySequence(this, keySequence);
        }

        public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
        {
            attributes = new List<AttributeDescriptor>();
            actions = new List<ActionDescriptor>();
            // Both lists stay empty when there is no role or no device information.
            if (role == null || AppLogicChannel?.DeviceInfo == null)
            {
                return;
            }
            // Only text elements on iOS get the extra "Hint" attribute.
            if (role == Role.Text && AppLogicChannel.DeviceInfo.Platform.MobilePlatform == RemotePlatform.Ios)
            {
                attributes.Add(Mobile.Capabilities.Attributes.AttributesFactory.Create("Hint"));
            }
        }

        protected static T GetUITree<T>(Func<PropertiesElement, T, T> eleCreator, List<PropertiesElement> propElements)
            where T : MobileFlavorElement
        {
            // The root is the first element with ParentId 0; if none exists the result is null.
            var root = propElements.FirstOrDefault(pe => pe.ParentId == 0);
            if (root == null) return default(T);
            // create the root element (without any parent information in the properties!)
            var rootElement = eleCreator(root, default(T));
            // now call recursion
            BuildUITree(rootElement, eleCreator, propElements);
            return rootElement;
        }

        // NOTE: don't use IEnumerable<PropertiesElement> because Enumerable.Where must be used 
        // several times with different arguments - this would ensure that the whole enumerable would 
        // be enumerated
        private static void BuildUITree<T>(T parent, Func<PropertiesElement, T, T> eleCreator,
            List<PropertiesElement> propElements) where T : MobileFlavorElement
        {
            // ToList runs the creator once for each child before recursing, so each child element
            // is created once and then reused for its own subtree.
            var children = propElements
                                .Where(pe => pe.ParentId == parent.Id)
                                .Select(pc => eleCreator(pc, parent)).ToList();
            parent.children = children.Cast<MobileFlavorElement>().ToList();
            foreach (var c in children)
            {
                BuildUITree(c, eleCreator, propElements);
            }
        }

        protected override object[] GetRuntimeTokenValues()
        {
            // The runtime token pairs the fixed "mobileelement" tag with this element's Id.
            return new object[] { "mobileelement", Id };
        }

        protected void UpdateProperties()
        {
            // Fetches fresh properties from the channel, then recomputes every derived field from
            // them.
            propertiesClsComp = new CaseInsensitiveDictionary<object>(AppLogicChannel.GetProperties(this));
            PrepareExposedProperties();
        }

        protected void PrepareExposedProperties()
        {
            Id = PlatformConverter.GetElementId(propertiesClsComp);
            ParentId = PlatformConverter.GetParentId(propertiesClsComp);
            elementRectangle = PlatformConverter.GetElementRectangle(propertiesClsComp);
            role = PlatformConverter.GetRanorexRole(propertiesClsComp);
            capabilities = PlatformConverter.GetCapabilities(propertiesClsComp);
            Dictionary<string, object> properties = propertiesClsComp;
            // The converter gets a local reference to the same dictionary object, so entries it
            // adds reach propertiesClsComp, while a new dictionary assigned through ref would only
            // change the local variable.
            PlatformConverter.AddAdditionalProperties(ref properties);
        }

        protected Location GetLocationFromArgs(object[] arguments)
        {
            // With no arguments the location defaults to the center; otherwise the first argument
            // must be a string for Location.Parse.
            if (arguments == null || arguments.Length == 0)
            {
                return Location.Center;
            }
            return Location.Parse((string)arguments[0]);
        }

        private List<MobileFlavorElement> GetFlatList()
        {
            if (cachedList == null)
            {
                cachedList = new List<MobileFlavorElement>();
                AddAllElementsToList(cachedList);
                // Sorting smallest first means the first containing element found by the point
                // lookup is the smallest one.
                cachedList.Sort(new KeyComparer<MobileFlavorElement>(orderByScreenArea));
            }
            return cachedList;
        }

        private void AddAllElementsToList(List<MobileFlavorElement> allElements)
        {      
            // ignore elements which are invisible and have no children (e.g. labels)
            // due to performance reasons, we don't check for children directly 
            // (children table might be created lazily on first access)
            if (!Visible && !(this is Web.DomFlavorElement)) return;

            // An invisible DOM element is walked for its children but is not added itself; any
            // other invisible element is skipped together with its whole subtree by the check
            // above.
            if (Visible)
            {
                allElements.Add(this);
            }

            // When the web rule produces a web element, traversal continues from it instead of
            // from this element's Children.
            if (MobileWebRule.TryApplyOnElement(this, out MobileWebFlavorElement webElement))
            {
                webElement.AddAllElementsToList(allElements);
            }
            else
            {
                foreach (var c in Children)
                {
                    c.AddAllElementsToList(allElements);
                }
            }
        }
        private static bool TryApplyWebElementSkipInvisibleHeuristic(MobileFlavorElement curEle, Point screenLocation, out FindRefineMode refineMode, MobileFlavorElement start, out LinkedList<FlavorElement> lineage, Func<List<MobileFlavorElement>, List<MobileFlavorElement>> childPriorityStrategy)
        {
            // this heuristic is necessary for complex web DOMs
            // the problem arises when complex structures are placed below an element which has invisible / empty rectangle bounds (e.g. 0x0)
            // at the specified position. In that case, you would normally just get back the invisible / empty parent element plus any follow up
            // siblings (without any children).
            // To solve this problem, the heuristic ensures that
            // - invisible web elements can be found (by not filtering them out by default)
            // - invisible web elements that are the innermost element of a matching position (the "closest element to the point") will trigger a search
            //   for more specific elements by recursion
            //   - if the point is actually inside a child element of the invisible element (depends on the rendering, naturally), the point will be found in one of the children


            // only apply heuristic for MobileWebFlavorElements whose rectangle does not cover the current position
            if (!curEle.Visible && curEle.GetType() == typeof(Web.DomFlavorElement))
            {
                //child element search
                lineage = curEle.GetChildLineageFromPoint(screenLocation, out refineMode, start, childPriorityStrategy);
                // Succeeds only when the innermost element found is visible and its screen
                // rectangle really contains the point; otherwise the outputs are reset below.
                if (lineage.Last.Value is MobileFlavorElement childElement)
                {
                    if (childElement.Visible)
                    {
                        if (childElement.ScreenRect.Contains(screenLocation))
                        {
                            return true;
                        }
                    }
                }
            }
            // Every failing path resets the outputs to the zero refine mode and an empty lineage.
            refineMode = (FindRefineMode)0b0000;
            lineage = new LinkedList<FlavorElement>();
            return false;
        }

        private static LinkedList<FlavorElement> MergeLineages(LinkedList<FlavorElement> parent, LinkedList<FlavorElement> child)
        {
            // Appends the parent lineage and then the child lineage into a new list; neither input
            // is changed.
            var result = new LinkedList<FlavorElement>();
            foreach (FlavorElement element in parent)
            {
                result.AddLast(element);
            }
            foreach (FlavorElement element in child)
            {
                result.AddLast(element);
            }
            return result;
        }

        private static LinkedList<FlavorElement> BuildLinageFromCurrentToStart(MobileFlavorElement current, MobileFlavorElement root, out FindRefineMode refineMode)
        {
            refineMode = (FindRefineMode)0b0000;

            // build lineage
            var lineage = new LinkedList<FlavorElement>();
            // Walks upward from current, inserting at the front, and stops at the root, at a
            // parentless element or at null; for root→A→B with current B the result is root, A, B.
            for (var ele = current; ele != null && ele.Parent != null && ele != root; ele = ele.Parent)
            {
                lineage.AddFirst(ele);
            }
            // The root is always added, so when no element matched (current null) the lineage
            // holds only the root.
            lineage.AddFirst(root);
            return lineage;
        }

        private System.Func<List<MobileFlavorElement>, List<MobileFlavorElement>> ChangePriortyStrategyHeuristically(
            System.Func<List<MobileFlavorElement>, List<MobileFlavorElement>> current)
        {
            // Returns the given strategy unchanged.
            return current;
        }

        private bool TryApplySpecialHeuristics(MobileFlavorElement curEle, Point screenLocation, out FindRefineMode mode, MobileFlavorElement start, out LinkedList<FlavorElement> lineage, Func<List<MobileFlavorElement>, List<MobileFlavorElement>> childPriorityStrategy)
        {
            // The iOS keyboard heuristic is tried before the web heuristic, and only one of them
            // is applied.
            if (TryApplyIosKeyboardViewHeuristic(curEle, screenLocation, out mode, start, out lineage, childPriorityStrategy))
            {
                return true;
            }
            else if (TryApplyWebElementSkipInvisibleHeuristic(curEle, screenLocation, out mode, start, out lineage, childPriorityStrategy))
            {
                return true;
            }
            lineage = new LinkedList<FlavorElement>();
            mode = (FindRefineMode)0b0000;
            return false;
        }

        private bool TryApplyIosKeyboardViewHeuristic(MobileFlavorElement curEle, Point screenLocation, out FindRefineMode refineMode, MobileFlavorElement start, out LinkedList<FlavorElement> lineage, Func<List<MobileFlavorElement>, List<MobileFlavorElement>> childPriorityStrategy)
        {
            // Inside an iOS peripheral host view the search is redirected into the first key plane
            // view found depth-first; its own lineage is appended to the path from its parent up
            // to start, and the refine mode is reset to zero.
            if (curEle.IsOfClass("UIPeripheralHostView"))
            {
                var keyPlaneView = FindElementThat(e => e.IsOfClass("UIKBKeyplaneView"), curEle);
                if (keyPlaneView != null)
                {
                    lineage = keyPlaneView.GetChildLineageFromPoint(screenLocation, out refineMode);
                    var parentLineage = BuildLinageFromCurrentToStart(keyPlaneView.Parent, start, out refineMode);
                    refineMode = (FindRefineMode)0b0000;
                    lineage = MergeLineages(parentLineage, lineage);
                    return true;
                }
            }
            refineMode = (FindRefineMode)0b0000;
            lineage = new LinkedList<FlavorElement>();
            return false;
        }

        internal virtual LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode, MobileFlavorElement start, Func<List<MobileFlavorElement>, List<MobileFlavorElement>> childPriorityStrategy)
        {
            MobileFlavorElement current = null;
            // Takes the first element of the area-sorted flat list that contains the point; when
            // none does, current stays null.
            foreach (MobileFlavorElement curEle in GetFlatList())
            {
                if (curEle.ScreenRect.Contains(screenLocation))
                {
                    current = curEle;
                    break;
                }
            }
            return BuildLinageFromCurrentToStart(current, start, out refineMode);
        }

        private bool IsOfClass(string c)
        {
            // PlatformClass is compared ignoring case, and an element without that property never
            // matches.
            return propertiesClsComp.ContainsKey("PlatformClass") &&
                string.Compare((string)propertiesClsComp["PlatformClass"],
                 c, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Depth-first, parent before children, returning the first match including searchFrom
        /// itself, or null when nothing in the subtree matches.
        /// </summary>
        private MobileFlavorElement FindElementThat(Func<MobileFlavorElement, bool> predicate, MobileFlavorElement searchFrom)
        {
            if (predicate(searchFrom))
            {
                return searchFrom;
            }
            foreach (var child in searchFrom.Children)
            {
                var retval = FindElementThat(predicate, child);
                if (retval != null)
                {
                    return retval;
                }
            }
            return null; // not found
        }

        /// <summary>
        /// The shared capability instance that every element starts with as its first capability
        /// until the converter replaces the list.
        /// </summary>
        private static readonly Capability MobileUIElementCap = new Mobile.Capabilities.MobileUiElementCapability();
    }
}
