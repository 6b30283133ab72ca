using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Ranorex.Core.Recorder;
using Ranorex.Common.Types;
using Ranorex.Core.Resolver;
using Ranorex.Core.Utils.Help;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remote.Service;
using Ranorex.Libs;
using Ranorex.Libs.PerformanceLogger;
using Ranorex.Libs.Threading;
using Ranorex.Core.Remote;
using Ranorex.Core.Path;

namespace Ranorex.Core
{
	/// <summary>
	/// Element is the base class of all autonomous classes of the framework.
	/// </summary>
	[Serializable]
	[ElementTypeDescriptionProvider.Register]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Element : MarshalByRefObject, IElement, ISerializable
	{
		static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

		int childIndex;
		Capability dynamicCapability;
		IList<AttributeDescriptor> attributes;
		IList<ActionDescriptor> actions;
		IList<Capability> readOnlyCapabilities;
		Dictionary<string, List<Type>> attributeTypeCache;
		Dictionary<string, List<Type[]>> actionArgTypeCache;

		readonly Role role;
		readonly IList<Capability> capabilities;
		readonly string flavorName;
		readonly Capability preferredCapability;
		readonly FlavorElement flavorElement;
		readonly Element parent;
		readonly CacheSession assignedSession;
		readonly TechnologyLimitationList limitations;
		readonly CacheId cacheId;
		readonly FlavorElement elementRoot;

		const string screenRectangleCacheName = "#screenRectangle";
		const string visibleCacheName = "#visible";
		const string validCacheName = "#valid";
		const string enabledCacheName = "#enabled";
		const string hasFocusCacheName = "#hasFocus";
		const string childrenCacheName = "#children";
		const string screenshotCacheName = "#screenshot";
		const string dontCacheName = "#dontcache";
		const string minPathAttributesName = "#minPathAttr";
		const string isUidDomainRootName = "#isUidDomainRoot";
		const string uidPrefixCacheName = "#uid:";
		const string DWM_LIMITATION_NAME = "EnsureVisible";
		const string DWM_LIMITATION_TECHNOLOGY = "Win32";

		/// <summary>
		/// This sentinel is compared by reference only, so it cannot clash with any cached value.
		/// </summary>
		static readonly object NegativeUidFindResult = new object();

		readonly object typeCacheLockObject = new object();

		/// <summary>
		/// Callback-method to be called for validation elements.
		/// </summary>
		/// <param name="elem">The element which was found.</param>
		internal delegate void ElementFoundCallback(Element elem);

		static Element()
		{
			// Plugins are loaded before the first Element is used.
			PluginManager.Instance.LoadDefaultPluginsSuppressible(true);
		}

		/// <summary>
		/// Creates an element wrapping the passed flavor element.
		/// </summary>
		internal Element(Element parent, FlavorElement flavorElement,
			Role role, IList<Capability> capabilities, Capability preferredCapability, IDictionary<string, object> initialValues) :
			this(CacheId.Create(), parent, flavorElement, role, capabilities, preferredCapability, flavorElement.FlavorName, null, -1, new TechnologyLimitationList(), null, initialValues)
		{
		}

		/// <summary>
		/// Internal constructor.
		/// </summary>
		internal Element(CacheId cacheId, Element parent, FlavorElement flavorElement, //flavor element might be null --> not a real element
			Role role, IList<Capability> capabilities, Capability preferredCapability, string flavorName, CacheSession session,
			int childIndex, TechnologyLimitationList limitations, Capability dynamicCapability, IDictionary<string, object> initialValues)
		{
			this.cacheId = cacheId;
			this.parent = parent;
			this.flavorElement = flavorElement;
			this.role = role;
			this.capabilities = capabilities;
			this.preferredCapability = preferredCapability;
			this.flavorName = flavorName;
			this.assignedSession = session;
			this.childIndex = childIndex;
			this.limitations = limitations;
			this.dynamicCapability = dynamicCapability;

			// Without an explicit preferred capability, the role serves as preferred capability.
			if (this.preferredCapability == null)
				this.preferredCapability = this.role;

			// Initial values go into this element's entries of Cache. For elements without an
			// assigned session, that is the current context's session.
			if (initialValues != null)
			{
				foreach (var initialValue in initialValues)
					Cache[cacheId, initialValue.Key] = initialValue.Value;
			}

			// The remote root active at construction is kept for the Valid check.
			Opt<FlavorElement> activeRoot = RemotePluginService.Instance.GetActiveRemoteRootFlavorElement();
			if (activeRoot.HasValue)
				elementRoot = activeRoot.Value;
		}

		/// <summary>
		/// Create a raw element (no wrapped FlavorElement)
		/// </summary>
		/// <param name="parent">Parent of this element.</param>
		/// <param name="role">The name of the role of this element.</param>
		/// <param name="capabilities">The capabilities for this element.</param>
		/// <param name="preferredCapability">The preferred capability for this element.</param>
		/// <param name="flavorName">The name of the flavor this element with belongs to.</param>
		/// <param name="screenRectangle">The screen position of this element.</param>
		/// <param name="visible">True, if this element is visible.</param>
		/// <param name="enabled">True, if this element is enabled.</param>
		/// <param name="hasFocus">True, if this element has focus.</param>
		/// <param name="valid">True, if this element is valid.</param>
		/// <param name="dontCache">True, if this element should not be cached.</param>
		/// <param name="minPathAttributes">The minimal count of attributes which will be used, when the path to this element is generated.</param>
		/// <param name="isUidDomainRoot">True, if this element is a UID domain root.</param>
		/// <param name="children">The child elements of this element.</param>
		/// <param name="session">CacheSession object for this element.</param>
		/// <param name="childIndex">Position in child element list of parent.</param>
		/// <param name="dynamicCapability">Dynamic capabilities as obtained from FlavorElement instance.</param>
		internal Element(CacheId cacheId, Element parent, Role role, IList<Capability> capabilities, Capability preferredCapability,
			string flavorName, Rectangle screenRectangle, bool visible, bool enabled, bool hasFocus, bool valid, bool dontCache,
			int minPathAttributes, bool isUidDomainRoot, IList<Element> children, CacheSession session, int childIndex,
			TechnologyLimitationList limitations, Capability dynamicCapability)
			: this(cacheId, parent, null, role, capabilities, preferredCapability, flavorName, session, childIndex, limitations, dynamicCapability, null)
		{
			// These entries let the state getters answer without the wrapped element, which this
			// constructor never has. minPathAttributes and the other flags are stored the same
			// way.
			session[cacheId, screenRectangleCacheName] = screenRectangle;
			session[cacheId, visibleCacheName] = visible;
			session[cacheId, validCacheName] = valid;
			session[cacheId, enabledCacheName] = enabled;
			session[cacheId, hasFocusCacheName] = hasFocus;
			session[cacheId, childrenCacheName] = children;
			session[cacheId, dontCacheName] = dontCache;
			session[cacheId, minPathAttributesName] = minPathAttributes;
			session[cacheId, isUidDomainRootName] = isUidDomainRoot;
		}

		/// <summary>
		/// Serialization constructor.
		/// </summary>
		[Browsable(false)]
		protected Element(SerializationInfo info, StreamingContext context)
			: this((CacheId)info.GetValue("cacheId", typeof(CacheId)),
				  null, null, (Role)info.GetValue("role", typeof(Role)), (IList<Capability>)info.GetValue("capabilities", typeof(IList<Capability>)),
				  (Capability)info.GetValue("preferredCapability", typeof(Capability)), info.GetString("flavorName"),
				  (CacheSession)info.GetValue("assignedSession", typeof(CacheSession)), info.GetInt32("childIndex"),
				  (TechnologyLimitationList)info.GetValue("limitations", typeof(TechnologyLimitationList)),
				  (Capability)info.GetValue("dynamicCapability", typeof(Capability)), null)
		{
		}

		/// <summary>
		/// Serialization method.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// All values are taken from the clone created with depth 0, not from this element.
			Element clone = ElementSnapshot.CreateSimpleClone(this, 0, false);

			info.AddValue("cacheId", clone.cacheId);
			info.AddValue("role", clone.role);
			info.AddValue("capabilities", clone.capabilities);
			info.AddValue("preferredCapability", clone.preferredCapability);
			info.AddValue("flavorName", clone.flavorName);
			info.AddValue("assignedSession", clone.assignedSession);
			info.AddValue("childIndex", clone.childIndex);
			info.AddValue("limitations", clone.limitations);
			info.AddValue("dynamicCapability", clone.dynamicCapability);
		}

		internal CacheSession Cache
		{
			get
			{
				// Elements created with a session, as snapshots are, always use it. Other elements
				// use the session of the current context, which differs per context.
				var tmp = assignedSession ?? CacheSessionContext.CurrentCacheSession;
				// A missing session is logged as fatal, but the null is still returned.
				if (tmp == null)
					logger.Fatal(() => "Element.Cache must not be null.");
				return tmp;
			}
		}

		internal CompressedImage Screenshot
		{
			get
			{
				// Only elements with their own session keep screenshots. For others, get returns
				// null and set is ignored.
				if (assignedSession == null)
					return null;
				return assignedSession[cacheId, screenshotCacheName] as CompressedImage;
			}

			set
			{
				if (assignedSession != null)
					assignedSession[cacheId, screenshotCacheName] = value;
			}
		}

		internal CacheId Id
		{
			get { return cacheId; }
		}

		/// <summary>
		/// Provides extended meta data to be used in test result reporting.
		/// </summary>
		internal IReportMetadata ReportMetadata { get; set; }

		/// <summary>
		/// The index of this element in the child array provided by the parent element.
		/// If the index is unknown / not provided by the framework, this value will be '-1'.
		/// </summary>
		[Category("General")]
		[Description("The index of this element in the parent's child list. Is '-1' if the index is unknown.")]
		public int ChildIndex
		{
			get
			{
				return childIndex;
			}
			internal set
			{
				childIndex = value;
			}
		}

		/// <summary>
		/// The element's role.
		/// </summary>
		[Category("General")]
		[Description("The role of the element (= main capability).")]
		public Role Role
		{
			get
			{
				return role;
			}
		}

		/// <summary>
		/// Gets the list of all capabilities the element supports.
		/// </summary>
		[Browsable(false)]
		[Category("Capabilities")]
		[Description("The list of the capabilities the element has.")]
		[TypeConverter(typeof(CollectionConverter))]
		[Editor(typeof(CollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public IList<Capability> Capabilities
		{
			get
			{
				if (readOnlyCapabilities == null)
				{
					// The wrapper is created once and stays a read-only wrapper around the same
					// capabilities list.
					readOnlyCapabilities = new ReadOnlyListWrapper<Capability>(capabilities);
				}

				return readOnlyCapabilities;
			}
		}

		/// <summary>
		/// Gets the name of the flavor this element belongs to.
		/// </summary>
		[Category("General")]
		[Description("The name of the flavor this element belongs to.")]
		public string FlavorName
		{
			get
			{
				return flavorName;
			}
		}

		/// <summary>
		/// Gets the preferred capability of this element.
		/// </summary>
		[Category("General")]
		[Description("The preferred capability of the element.")]
		public Capability PreferredCapability
		{
			get
			{
				return preferredCapability;
			}
		}

		/// <summary>
		/// Gets the list of all child elements.
		/// </summary>
		[Browsable(false)]
		[Category("General")]
		[Description("The list of children the element has.")]
		[TypeConverter(typeof(CollectionConverter))]
		[Editor(typeof(CollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public IList<Element> Children
		{
			get
			{
				return GetChildren(Cache);
			}
		}

		IList<Element> GetChildren(CacheSession session)
		{
			using (var logScope = Performance.ThreadScope(30, "Element.GetChildren"))
			{
				// On a miss, the children are produced by the glue rules and kept for the session.
				// Later changes stay invisible until the session is cleared.
				var children = session[cacheId, childrenCacheName] as IList<Element>;
				if (children == null)
				{
					if (logScope != null)
						logScope.Label = "cache-miss";
					// Labels longer than 15 characters are cut to 15 plus "…".
					using (Performance.ThreadScope(60, "Element.GetChildren#Apply", _ => { var s = ToString(); return s.Length > 15 ? s.Substring(0, 15) + "…" : s; }))
					{
						children = ElementEngine.Instance.ApplyGlueRules(this, true);
					}
					session[cacheId, childrenCacheName] = children;
				}
				return children;
			}
		}

		/// <summary>
		/// Gets the parent of this element.
		/// </summary>
		[Browsable(false)]
		[Category("General")]
		[Description("The parent of the element.")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public Element Parent
		{
			get
			{
				return parent;
			}
		}

		/// <summary>
		/// Gets the top-level ancestor of this element.
		/// </summary>
		[Browsable(false)]
		[Category("General")]
		[Description("The top-level ancestor of the element.")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public Element TopLevelAncestor
		{
			get
			{
				var cur = this;
				Element result = null;

				// Result is the last non-Host element on the way up, that is, the Host's direct
				// child. For example, Host > Form > Button gives Form. A Host itself gives null.
				while (cur != null && cur.Role != Role.Host)
				{
					result = cur;
					cur = cur.parent;
				}

				return result;
			}
		}

		/// <summary>
		/// Get the value of the attribute with the passed name from the element.
		/// Set the value of the attribute with the passed name to the passed value.
		/// </summary>
		/// <param name="name">The name of the attribute to be read/modified.</param>
		public object this[string name]
		{
			get { return GetAttributeValue(name); }
			set { SetAttributeValue(name, value); }
		}

		/// <summary>
		/// Gets the list of all action descriptors supported by the element.
		/// </summary>
		[Browsable(false)]
		[Category("Capabilities")]
		[Description("A list of actions the element supports. This list is aggregated from the role and the capabilities.")]
		[TypeConverter(typeof(CollectionConverter))]
		[Editor(typeof(CollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public IList<ActionDescriptor> Actions
		{
			get
			{
				if (actions == null)
				{
					RefreshDescriptorCache();
				}

				return actions;
			}
		}

		/// <summary>
		/// Gets the list of attributes descriptors supported by the element.
		/// </summary>
		[Browsable(false)]
		[Category("Capabilities")]
		[Description("A list of attributes the element supports. This list is aggregated from the role and the capabilities.")]
		[TypeConverter(typeof(CollectionConverter))]
		[Editor(typeof(CollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public IList<AttributeDescriptor> Attributes
		{
			get
			{
				if (attributes == null)
				{
					RefreshDescriptorCache();
				}

				return attributes;
			}
		}

		/// <summary>
		/// Gets the dynamic capability supported by this element. This might contain additional
		/// actions/attributes on top of the capabilities <see cref="Attributes"/>/<see cref="Actions"/>..
		/// </summary>
		[Category("General")]
		[Description("Provides dynamic attributes and actions that the element supports.")]
		public Capability DynamicCapability
		{
			get
			{
				if (dynamicCapability == null)
					CreateDynamicCapability();
				return dynamicCapability;
			}
		}

		/// <summary>
		/// Plugin failures are logged and treated as no dynamic descriptors, so the capability is
		/// still created, possibly empty.
		/// </summary>
		void CreateDynamicCapability()
		{
			IList<AttributeDescriptor> attributes = null;
			IList<ActionDescriptor> actions = null;

			if (flavorElement != null)
			{
				try
				{
					flavorElement.GetDynamicDescriptors(out attributes, out actions);
				}
				catch (Exception ex)
				{
					Report.DebugException(Report.Categories.Plugins, string.Format("GetDynamicDescriptors failed on " +
						"FlavorElement with flavor '{0}'.", flavorElement.FlavorName), ex);
				}
			}

			attributes = attributes ?? new AttributeDescriptor[0];
			actions = actions ?? new ActionDescriptor[0];

			// The dynamic types go into the converters' type caches before duplicates are
			// filtered, so conversion knows every declared type. Static types were added first and
			// are tried first.
			lock (typeCacheLockObject)
			{
				EnsureTypeCachesCreated();
				AddAttributesAndActionsToTypeCaches(attributes, actions);
			}

			// Filter out duplicates with static capability
			// (Remote Plugins can overwrite static attributes/actions)
			FilterDuplicatesWithinCaps(ref attributes, ref actions, this.capabilities,
				this.role);

			// create dynamic descriptor cache of this element
			dynamicCapability = Capability.CreateDynamicCapability(attributes, actions);
		}

		static void FilterDuplicatesWithinCaps(ref IList<AttributeDescriptor> dynAttributes,
			ref IList<ActionDescriptor> dynActions, IList<Capability> capabilities, Role role)
		{
			// With nothing dynamic, the lists are returned unchanged. This also keeps the
			// fixed-size empty arrays substituted for null away from Remove, which arrays do not
			// support.
			if (dynAttributes.Count + dynActions.Count <= 0)
				return;

			// Create clean lists of dynamic descriptors
			// (some flavors have duplicates of static and dynamic descriptors)

			dynAttributes = CreateUniqueDescriptors(dynAttributes);
			// CreateUniqueDescriptors returns new List copies. FilterDescriptors removes from
			// those lists, not from what the plugin returned.
			dynActions = CreateUniqueDescriptors(dynActions);

			// Create comparison list of static descriptors

			var caps = new List<Capability>(capabilities);
			// The role is compared as well, so a dynamic descriptor is dropped whenever its name
			// matches any static role or capability descriptor.
			caps.Add(role);

			// Copy attributes/actions into dictionaries

			var allAttributes = new Dictionary<string, AttributeDescriptor>();
			var allActions = new Dictionary<string, ActionDescriptor>();
			foreach (var cap in caps)
			{
				foreach (var attr in cap.Attributes)
					allAttributes[attr.Key] = attr.Value;
				foreach (var act in cap.Actions)
					allActions[act.Key] = act.Value;
			}

			// Filter static and dynamic descriptor lists

			FilterDescriptors(dynAttributes, allAttributes);
			FilterDescriptors(dynActions, allActions);
		}

		static IList<T> CreateUniqueDescriptors<T>(IList<T> descriptors) where T : Descriptor
		{
			// Only neighbours are compared, so a name is deduplicated only if the sort places
			// same-named descriptors next to each other. The one kept is the first in sorted
			// order.
			var result = new List<T>(descriptors);
			// Sort desc by hiding frequency and asc by capability set size
			result.Sort((a, b) => -a.CompareTo(b));
			for (int i = result.Count - 1; i >= 1; i--)
			{
				// remove higher index whenever current name equals left neighbor
				if (result[i].Name == result[i - 1].Name)
					result.RemoveAt(i);
			}
			return result;
		}

		static void FilterDescriptors<T>(IList<T> dynamicDescriptors,
			Dictionary<string, T> allDescriptors) where T : Descriptor
		{
			// Matches are collected first and removed afterwards, because removing while
			// enumerating would throw.
			var removeDescriptors = new List<T>();
			foreach (var desc in dynamicDescriptors)
			{
				if (allDescriptors.ContainsKey(desc.Name))
					removeDescriptors.Add(desc);
			}
			foreach (var desc in removeDescriptors)
				dynamicDescriptors.Remove(desc);
		}

		/// <summary>
		/// Gets the bounding rectangle of this element, relative to the parent.
		/// </summary>
		[Category("Layout")]
		[Description("The bounding rectangle of the element, relative to the parent.")]
		public Rectangle ClientRectangle
		{
			get
			{
				Rectangle result = ScreenRectangle;

				if (parent != null)
				{
					Point parentOffset = parent.ScreenLocation;
					// The result is relative to the parent's screen origin. For example, a parent
					// at (100, 50) and a screen rectangle of (130, 70, 20, 10) give (30, 20, 20,
					// 10).
					result.Offset(-parentOffset.X, -parentOffset.Y);
				}

				return result;
			}
		}

		/// <summary>
		/// Gets the bounding rectangle of this element, relative to the screen.
		/// </summary>
		[Category("Layout")]
		[Description("The bounding rectangle of the element in screen coordinates.")]
		public Rectangle ScreenRectangle
		{
			get
			{
				return GetScreenRectangle(Cache);
			}
		}

		Rectangle GetScreenRectangle(CacheSession session)
		{
			var rect = session[cacheId, screenRectangleCacheName] as Rectangle?;

			if (!rect.HasValue)
			{
				rect = CalcFlavorElementRect();

				session[cacheId, screenRectangleCacheName] = rect;
			}

			return rect.Value;
		}

		/// <summary>
		/// Gets the size of this element.
		/// </summary>
		[Category("Layout")]
		[Description("The (x,y) size of element.")]
		public Size Size
		{
			get
			{
				return ScreenRectangle.Size;
			}
		}

		/// <summary>
		/// Gets the location of this element, relative to the parent.
		/// </summary>
		[Category("Layout")]
		[Description("The location of the element, relative to its parent.")]
		public Point Location
		{
			get
			{
				return ClientRectangle.Location;
			}
		}

		/// <summary>
		/// Gets the location of this element, relative to the screen.
		/// </summary>
		[Category("Layout")]
		[Description("The location of the element in screen coordinates.")]
		public Point ScreenLocation
		{
			get
			{
				return ScreenRectangle.Location;
			}
		}

		internal IScreen Screen
		{
			get { return FlavorElement.Screen; }
		}

		/// <summary>
		/// Gets whether this element is visible.
		/// </summary>
		[Category("Layout")]
		[Description("True if the element is visible.")]
		public bool Visible
		{
			get
			{
				return GetVisible(Cache);
			}
		}

		bool GetVisible(CacheSession session)
		{
			var visible = session[cacheId, visibleCacheName] as bool?;

			if (!visible.HasValue)
			{
				try
				{
					using (var logScope = Performance.ThreadScope(40, "Element.GetVisible", _ => flavorElement.GetType().Name))
					{
						visible = flavorElement.Visible;
						if (logScope != null && logScope.Verbosity >= 60)
							logScope.Label = visible;
					}
				}
				catch (Exception ex) when (!ElementEngine.IsThreadAbort(ex))
				{
					Report.DebugException(Report.Categories.Plugins, string.Format("Failed to get " +
						"Visible property from FlavorElement with flavor '{0}'.", flavorElement.FlavorName), ex);
					// A failed read is cached as false for the session. Exceptions the engine
					// classes as thread aborts are not caught and leave nothing in the cache.
					visible = false;
				}

				session[cacheId, visibleCacheName] = visible;
			}

			return visible.Value;
		}

		/// <summary>
		/// FlavorElement object attached with this element.
		/// </summary>
		[Browsable(false)]
		public FlavorElement FlavorElement
		{
			get
			{
				return flavorElement;
			}
		}

		/// <summary>
		/// Gets whether this element has the focus.
		/// </summary>
		[Category("Layout")]
		[Description("True if the element has the focus.")]
		public bool HasFocus
		{
			get
			{
				return GetHasFocus(Cache);
			}
		}

		private bool GetHasFocus(CacheSession session)
		{
			var focus = session[cacheId, hasFocusCacheName] as bool?;
			if (!focus.HasValue)
			{
				try
				{
					using (var logScope = Performance.ThreadScope(40, "Element.GetHasFocus", _ => flavorElement.GetType().Name))
					{
						focus = flavorElement.HasFocus;
						if (logScope != null && logScope.Verbosity >= 70)
							logScope.Label = focus;
					}
				}
				catch (Exception ex)
				{
					Report.DebugException(Report.Categories.Plugins, string.Format("Failed to " +
						"get HasFocus property from FlavorElement with flavor '{0}'.", flavorElement.FlavorName), ex);
					// A failed read is cached as false for the rest of the session.
					focus = false;
				}
				session[cacheId, hasFocusCacheName] = focus;
			}
			return focus.Value;
		}

		/// <summary>
		/// Gets whether this element is enabled.
		/// </summary>
		[Category("Layout")]
		[Description("True if the element is enabled.")]
		public bool Enabled
		{
			get
			{
				return GetEnabled(Cache);
			}
		}

		private bool GetEnabled(CacheSession session)
		{
			var enabled = session[cacheId, enabledCacheName] as bool?;
			if (!enabled.HasValue)
			{
				try
				{
					using (var logScope = Performance.ThreadScope(40, "Element.GetEnabled", _ => flavorElement.GetType().Name))
					{
						enabled = flavorElement.Enabled;
						if (logScope != null && logScope.Verbosity >= 60)
							logScope.Label = enabled;
					}
				}
				catch (Exception ex)
				{
					Report.DebugException(Report.Categories.Plugins, string.Format("Failed to " +
						"get Enabled property from FlavorElement with flavor '{0}'.", flavorElement.FlavorName), ex);
					enabled = false;
				}
				session[cacheId, enabledCacheName] = enabled;
			}

			return enabled.Value;
		}

		internal bool DontCache
		{
			get
			{
				return GetDontCache(Cache);
			}
		}

		bool GetDontCache(CacheSession session)
		{
			var dontCache = session[cacheId, dontCacheName] as bool?;

			if (!dontCache.HasValue)
			{
				try
				{
					dontCache = flavorElement.DontCache;
				}
				catch (Exception ex)
				{
					Report.DebugException(Report.Categories.Plugins, string.Format("Failed to get DontCache " +
						"property from FlavorElement with flavor '{0}'.", flavorElement.FlavorName), ex);
					dontCache = false;
				}

				session[cacheId, dontCacheName] = dontCache;
			}

			return dontCache.Value;
		}

		internal int MinPathAttributes
		{
			get
			{
				return GetMinPathAttributes(Cache);
			}
		}

		int GetMinPathAttributes(CacheSession session)
		{
			var tmp = session[cacheId, minPathAttributesName] as int?;

			if (!tmp.HasValue)
			{
				try
				{
					tmp = flavorElement.MinPathAttributes;
				}
				catch (Exception ex)
				{
					Report.DebugException(Report.Categories.Plugins, string.Format("Failed to get MinPathAttributes " +
						"property from FlavorElement with flavor '{0}'.", flavorElement.FlavorName), ex);
					// A failed read is cached as 0.
					tmp = 0;
				}

				session[cacheId, minPathAttributesName] = tmp;
			}

			return tmp.Value;
		}

		internal bool IsUidDomainRoot
		{
			get
			{
				return GetIsUidDomainRoot(Cache);
			}
		}

		bool GetIsUidDomainRoot(CacheSession session)
		{
			var isUidDomainRoot = session[cacheId, isUidDomainRootName] as bool?;

			if (!isUidDomainRoot.HasValue)
			{
				try
				{
					isUidDomainRoot = flavorElement.IsUidDomainRoot;
				}
				catch (Exception ex)
				{
					Report.DebugException(Report.Categories.Plugins, string.Format("Failed to get IsUidDomainRoot " +
						"property from FlavorElement with flavor '{0}'.", flavorElement.FlavorName), ex);
					isUidDomainRoot = false;
				}

				session[cacheId, isUidDomainRootName] = isUidDomainRoot;
			}

			return isUidDomainRoot.Value;
		}

		/// <summary>
		/// Gets whether this element is valid.
		/// </summary>
		[Category("General")]
		[Description("True if the element is valid.")]
		public bool Valid
		{
			get
			{
				return GetValid(Cache);
			}
		}

		private bool GetValid(CacheSession session)
		{
			// we want to ensure validity of our reference wrapped in this element
			// --> any reference re-creation of the wrapping element has to invalidate our element
			if (!CurrentRootEqualsCreationTimeRoot)
				return false;

			// The root comparison runs before the cache, so a changed remote root makes the
			// element invalid even when true is cached.
			var valid = session[cacheId, validCacheName] as bool?;

			if (!valid.HasValue)
			{
				try
				{
					using (var logScope = Performance.ThreadScope(40, "Element.GetValid", _ => flavorElement.GetType().Name))
					{
						valid = flavorElement.Valid;
						if (logScope != null && logScope.Verbosity >= 60)
							logScope.Label = valid;
					}
				}
				catch (Exception ex) when (!ElementEngine.IsThreadAbort(ex))
				{
					Report.DebugException(Report.Categories.Plugins, string.Format("Failed to get Valid " +
						"property from FlavorElement with flavor '{0}'.", flavorElement.FlavorName), ex);
					valid = false;
				}

				session[cacheId, validCacheName] = valid;
			}

			return valid.Value;
		}

		bool CurrentRootEqualsCreationTimeRoot
		{
			get
			{
				Opt<FlavorElement> currentRoot = RemotePluginService.Instance.GetActiveRemoteRootFlavorElement();
				// The check passes when no remote root is active, when the active root equals the
				// root seen at construction, or when the active root is this element itself.
				return !currentRoot.HasValue ||currentRoot.Value.IsEqual(elementRoot) || currentRoot.Value.IsEqual(this.FlavorElement);
			}
		}

		/// <summary>
		/// Gives this element the keyboard focus, if possible.
		/// </summary>
		public void Focus()
		{
			if (this.flavorElement != null)
			{
				try
				{
					this.flavorElement.Focus();
				}
				catch (Exception ex)
				{
					Report.DebugException(Report.Categories.Plugins, string.Format("Focus failed on " +
						"FlavorElement with flavor '{0}'.", this.flavorElement.FlavorName), ex);
				}
			}
		}

		/// <summary>
		/// Invokes the action with the passed name on the element with the passed arguments.
		/// </summary>
		/// <param name="name">The name of the action to be invoked.</param>
		/// <param name="args">The arguments for the action to be invoked.</param>
		public object InvokeAction(string name, params object[] args)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			var lowerName = name.ToLowerInvariant();
			try
			{
				// "focus" and "ensurevisible" are answered here, before attached capabilities and
				// the plugin, in any casing.
				if (lowerName == "focus")
				{
					Focus();
					return null;
				}
				if (lowerName == "ensurevisible")
				{
					return EnsureVisible();
				}

				// Attached capabilities receive the caller's spelling of the name, while the
				// plugin receives the lower-case name.
				var attached = AttachedCapabilities.GetInvokeable(this, name);
				if (attached.HasValue)
				{
					return attached.Value.InvokeAttached(this, name, args);
				}
				if (flavorElement != null)
				{
					return flavorElement.InvokeAction(this, lowerName, args);
				}
				throw new RanorexCoreException("Action invocation is not allowed on element snapshots.");
			}
			catch (Exception ex)
			{
				throw new ActionFailedException(null, name, this, ex);
			}
		}

		/// <summary>
		/// Invokes the action with the passed name on the element. The arguments are passed as strings and converted automatically.
		/// </summary>
		/// <param name="name">The name of the action to be invoked.</param>
		/// <param name="args">The arguments for the action as strings.</param>
		/// <returns>The return value of the invoked action.</returns>
		public object InvokeActionWithText(string name, params string[] args)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			object[] actualArgs = ConvertArgs(name, args);

			return InvokeAction(name, actualArgs);
		}

		private object[] ConvertArgs(string name, string[] argStrings)
		{
			string actionName = name.ToLowerInvariant();

			EnsureTypeCachesCreated();

			string key;
			List<Type[]> types;
			object[] result;
			lock (typeCacheLockObject)
			{
				// Overloads are looked up by name and argument count. For example, "select" with
				// one argument uses key "select,1". On a miss, the dynamic capability is built
				// once and the lookup is repeated.
				key = actionName + "," + argStrings.Length;

				if (!actionArgTypeCache.TryGetValue(key, out types))
				{
					EnsureDynamicTypeCachesCreated();

					if (!actionArgTypeCache.TryGetValue(key, out types))
						types = new List<Type[]>();
				}

				result = new object[argStrings.Length];
				// Each candidate signature is tried in cache order. The first one for which every
				// string converts wins. Partial results from a failed candidate are overwritten by
				// the next one.
				foreach (var curTypes in types)
				{
					int i = 0;
					for (; i < argStrings.Length; i++)
					{
						object value;
						if (!TryConvertValue(argStrings[i], curTypes[i], out value))
							break;
						result[i] = value;
					}
					if (i >= argStrings.Length)
						return result;
				}
				// no match available: pass string arguments
			}
			// If no signature converts, the original strings are passed to the action unchanged.
			return argStrings;
		}

		/// <summary>
		/// Gets the value of the attribute with the passed name from the element.
		/// </summary>
		/// <param name="name">The name of the attribute to be read.</param>
		public object GetAttributeValue(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			var lowerName = name.ToLowerInvariant();

			// we must always return the latest state of enabled / focus / valid (we do not cache valid/focus or enabled-state in test report)
			if (lowerName == "enabled")
				return this.Enabled;
			if (lowerName == "hasfocus")
				return this.HasFocus;
			if (lowerName == "valid")
				return this.Valid;
			if (lowerName == "visible")
				return this.Visible;
			if (lowerName == "flavorname")
				return this.FlavorName;
			if (lowerName == "childindex")
				return this.ChildIndex;

			// The date-time parts are matched against the caller's original spelling, so only
			// these exact casings are redirected to "value".
			if (role.Name == "datetime")
			{
				// provide access to date time parts through the Value attribute
				if (name == "Day" || name == "Month" || name == "Year"
					|| name == "Hour" || name == "Minute" || name == "Second")
				{
					lowerName = "value";
				}
			}

			object value;
			// A stored null counts as a cache hit, because only the session's CacheMiss marker
			// means absent.
			if (GetFromAttributeCache(lowerName, out value) == false)
			{
				if (flavorElement != null)
				{
					try
					{
						using (var logScope = Performance.ThreadScope(30, "Element.GetAttributeValue",
							_ => (_.Configuration.Verbosity >= 40) ? flavorElement.GetType().Name : (string)null))
						using (var nameScope = Performance.ThreadScope(50, "Element.GetAttributeValue.Name", _ => lowerName))
						{
							value = flavorElement.GetAttributeValue(this, lowerName);
							if (nameScope != null && nameScope.Verbosity >= 60)
								nameScope.Label = new { value };
						}
						SetInAttributeCache(lowerName, value);
					}
					catch (Exception ex) when (!ElementEngine.IsThreadAbort(ex))
					{
						Report.DebugException(Report.Categories.Plugins, string.Format("Getting attribute '{0}' " +
							"failed on FlavorElement with flavor '{1}'.", name, flavorElement.FlavorName), ex);
						// Failed reads return null without caching, so the next call asks the
						// plugin again. A snapshot with a cache miss also returns null.
						return null;
					}
				}
				else
				{
					return null;
				}
			}

			// Null values, whether cached or freshly read, fall back to the local host attributes
			// when running on the local host.
			if (value == null && RemotePluginService.Instance.IsOnLocalHost)
			{
				return LocalHostRoleAttibs(lowerName);
			}
			return value;
		}

		/// <summary>
		/// Gets the value of the attribute with the passed name, formatted as string.
		/// </summary>
		/// <param name="name">The name of the attribute to be read.</param>
		/// <returns>The value of the attribute as string or null, if the attribute does not exist.</returns>
		public string GetAttributeValueText(string name)
		{
			return GetAttributeValueText(name, null);
		}

		/// <summary>
		/// Gets the value of the attribute with the passed name, formatted as string. Optionally
		/// extracts the value from the string using a regular expression.
		/// </summary>
		/// <param name="name">The name of the attribute to be read.</param>
		/// <param name="regex">Regular expression used to filter the attribute value. If one group
		/// is contained within the regular expression, the value is extracted from group 1.</param>
		/// <returns>The value of the attribute as string or null, if the attribute does not exist.</returns>
		public string GetAttributeValueText(string name, Regex regex)
		{
			string strValue = ValueConverter.ToString(GetAttributeValue(name));
			if (strValue != null && regex != null)
			{
				Match m = regex.Match(strValue);
				// A pattern with groups yields group 1, otherwise the whole match. For example,
				// "id=(\d+)" on "id=42" gives "42". A non-matching pattern gives an empty string,
				// not null.
				strValue = m.Groups.Count > 1 ? m.Groups[1].Value : m.Value;
			}
			return strValue;
		}

		/// <summary>
		/// Sets the value of the attribute with the passed name in the element.
		/// </summary>
		/// <param name="name">The name of the attribute to be set.</param>
		/// <param name="value">The value the attribute will be set to.</param>
		public void SetAttributeValue(string name, object value)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			var lowerName = name.ToLowerInvariant();

			try
			{
				// The cache is updated only after the plugin accepted the value. Every failure,
				// including the snapshot case, surfaces as SetAttributeFailedException carrying
				// the original name.
				if (flavorElement != null)
				{
					this.flavorElement.SetAttributeValue(this, lowerName, value);
					SetInAttributeCache(lowerName, value);
					if (lowerName == "appicon")
						SetInAttributeCache(lowerName + "_raw", null);//In case Attribute AppIcon_raw was read, just invalidate cache.
				}
				else
				{
					throw new RanorexCoreException("Attribute values can not be set for snapshot elements.");
				}
			}
			catch (Exception ex)
			{
				throw new SetAttributeFailedException(null, name, this, ex);
			}
		}

		/// <summary>
		/// Sets the value of the attribute with the passed name in the element.
		/// </summary>
		/// <param name="name">The name of the attribute to be set.</param>
		/// <param name="value">The value the attribute will be set to.</param>
		public void SetAttributeValue(string name, string value)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			var convertedValue = ConvertValue(name, value);
			SetAttributeValue(name, convertedValue);
		}

		private object ConvertValue(string name, string valueString)
		{
			string lowerName = name.ToLowerInvariant();

			EnsureTypeCachesCreated();
			lock (typeCacheLockObject)
			{
				List<Type> types;
				// The declared types of the attribute are tried in cache order, static before
				// dynamic. The first successful conversion wins, and if none succeeds the string
				// itself is set.
				if (!attributeTypeCache.TryGetValue(lowerName, out types))
				{
					EnsureDynamicTypeCachesCreated();

					if (!attributeTypeCache.TryGetValue(lowerName, out types))
						types = new List<Type>();
				}

				foreach (var curType in types)
				{
					object value;
					if (TryConvertValue(valueString, curType, out value))
						return value;
				}
				// no match available: pass value string
			}
			return valueString;
		}

		private object LocalHostRoleAttibs(string lowerName)
		{
			// attributes searching hosts locally (e.g. when running in a Remote Agent)
			if (this.role == Role.Host && !(this.flavorElement is IRemoteElement))
			{
				if (lowerName == "machinename")
					return Environment.MachineName;
				if (lowerName == "username")
					return Environment.UserName;
				if (lowerName == "osversion")
					return HostMachineInformation.GetRealOSVersion().ToString(3);
				if (lowerName == "runtimeversion")
					return Environment.Version.ToString();
				if (lowerName == "ranorexversion")
					return RanorexEnvironment.GetRanorexVersionString();
				if (lowerName == "osedition")
					return HostMachineInformation.GetOSVersionString();
				if (lowerName == "processarchitecture")
					return HostMachineInformation.GetProcessArchitecture();
				if (lowerName == "virtualmachinemanufacturer")
					return VirtualMachineDetection.VirtualMachineManufacturer;
				if (lowerName == "remotesession")
					return System.Windows.Forms.SystemInformation.TerminalServerSession;
			}
			return null;
		}

		/// <summary>
		/// A conversion failure is logged at Info and reported as false, so callers can try the
		/// next type.
		/// </summary>
		private static bool TryConvertValue(string valueString, Type targetType, out object value)
		{
			try
			{
				value = ValueConverter.FromString(valueString, targetType);
				return true;
			}
			catch (Exception ex)
			{
				logger.Info(() => string.Format("Failed to convert string '{0}' to " +
					"type '{1}'. {2}", valueString, targetType, ex));
				value = null;
				return false;
			}
		}

		internal static void FlushCache(CacheSession session)
		{
			// This clears the whole session, including the entries of every other element that
			// uses it.
			session.Clear();
		}

		internal void FlushCache()
		{
			FlushCache(Cache);
		}

		internal void FillCache(bool flush)
		{
			// Only the top-level call may flush, and every child is filled without flushing. Each
			// call loads the entire subtree.
			if (flush)
				FlushCache();

			FillAttributeCache(false);

			foreach (var child in this.Children)
			{
				child.FillCache(false);
			}
		}

		internal void FillAttributeCache(CacheSession session, bool flush,
			bool includeDynamicAttributeValues)
		{
			if (flush)
				FlushCache(session);

			// State values are written under the internal "#" keys. Each static attribute is
			// written under its descriptor name.
			session[cacheId, enabledCacheName] = Enabled;
			session[cacheId, hasFocusCacheName] = HasFocus;
			session[cacheId, screenRectangleCacheName] = ScreenRectangle;
			session[cacheId, validCacheName] = Valid;
			session[cacheId, visibleCacheName] = Visible;

			foreach (var attribute in Attributes)
			{
				session[cacheId, attribute.Name] = GetAttributeValue(attribute.Name);
			}

			if (includeDynamicAttributeValues)
			{
				// Reading DynamicCapability builds the dynamic descriptors if they are not there
				// yet.
				foreach (var attribute in DynamicCapability.Attributes.Keys)
				{
					session[cacheId, attribute] = GetAttributeValue(attribute);
				}
			}
		}

		internal void FillAttributeCache(bool flush)
		{
			FillAttributeCache(Cache, flush, true);
		}

		internal void FillAttributeCache()
		{
			FillAttributeCache(false);
		}

		internal void FillCache()
		{
			FillCache(false);
		}

		/// <summary>
		/// Retrieves the element which matches the specified <see cref="RxPath"/>.
		/// </summary>
		/// <param name="path">Path to search.</param>
		/// <returns>The first element matching the specified path.</returns>
		/// <exception cref="ArgumentNullException">The path is null.</exception>
		/// <exception cref="ElementNotFoundException">The element could not be found.</exception>
		/// <exception cref="AmbiguousElementsException">The element could not be uniquely found.</exception>
		public Element FindSingle(RxPath path)
		{
			return FindSingle(path, null);
		}

		/// <summary>
		/// Retrieves the element which matches the specified <see cref="RxPath"/>.
		/// </summary>
		/// <param name="path">Path to search.</param>
		/// <param name="timeout">Maximum duration.</param>
		/// <returns>The first element matching the specified path.</returns>
		/// <exception cref="ArgumentNullException">The path is null.</exception>
		/// <exception cref="ElementNotFoundException">The element could not be found.</exception>
		public Element FindSingle(RxPath path, Duration timeout)
		{
			Element foundElement;
			Exception ex = TryFindSingleInternal(path, timeout, out foundElement);
			if (ex != null)
				throw ex;

			return foundElement;
		}

		/// <summary>
		/// Tries to retrieves the element which matches the specified <see cref="RxPath"/>.
		/// </summary>
		/// <param name="path">Path to search.</param>
		/// <param name="foundElement">The first element matching the specified path, or null.</param>
		/// <returns>true whether the element could be found, false otherwise.</returns>
		/// <exception cref="ArgumentNullException">The path is null.</exception>
		/// <exception cref="AmbiguousElementsException">The element could not be uniquely found.</exception>
		public bool TryFindSingle(RxPath path, out Element foundElement)
		{
			return TryFindSingle(path, null, out foundElement);
		}

		/// <summary>
		/// Tries to retrieves the element which matches the specified <see cref="RxPath"/>.
		/// </summary>
		/// <param name="path">Path to search.</param>
		/// <param name="timeout">Maximum duration.</param>
		/// <param name="foundElement">The first element matching the specified path, or null.</param>
		/// <returns>true whether the element could be found, false otherwise.</returns>
		/// <exception cref="ArgumentNullException">The path is null.</exception>
		/// <exception cref="AmbiguousElementsException">The element could not be uniquely found.</exception>
		public bool TryFindSingle(RxPath path, Duration timeout, out Element foundElement)
		{
			return TryFindSingleInternal(path, timeout, out foundElement) == null;
		}

		internal Exception TryFindSingleInternal(RxPath path, Duration timeout, out Element foundElement)
		{
			foundElement = null;
			IList<Element> foundElements;
			var error = TryFindInternal(path, timeout, true, out foundElements);
			if (error == null)
				foundElement = foundElements[0];
			return error;
		}

		internal Exception TryFindInternal(RxPath path, Duration timeout, bool findSingle, out IList<Element> foundElements)
		{
			CacheSession dummy;
			Duration elementSearchTime;
			int iterations;
			bool foundWithRobustPath; //unused
			return TryFindInternal(path, null, timeout, findSingle, out foundElements, out dummy, out elementSearchTime, out iterations, out foundWithRobustPath);
		}

		internal Exception TryFindInternal(RxPath path, Duration timeout, bool findSingle,
				out IList<Element> foundElements, out CacheSession usedCacheSession, out Duration elementSearchTime, out int iterations)
		{
			bool foundWithRobustPath; //unused
			return TryFindInternal(path, null, timeout, findSingle,
				out foundElements, out usedCacheSession, out elementSearchTime, out iterations, out foundWithRobustPath);
		}
		
		/// <summary>
		/// Returns the failure instead of throwing it, so the Try* wrappers report false without an
		/// exception. Argument errors, a null path or a negative timeout, come back the same way. A
		/// null timeout means zero, and zero means exactly one attempt, never a retry loop.
		/// </summary>
		internal Exception TryFindInternal(RxPath path, RxPath robustPath, Duration timeout, bool findSingle,
			out IList<Element> foundElements, out CacheSession usedCacheSession, out Duration elementSearchTime,
			out int iterations, out bool foundWithRobustPath, bool useRobustPath = false)
		{
			elementSearchTime = Duration.Zero;
			iterations = 0;
			foundWithRobustPath = false;
			var tmpTimeout = timeout; // make accessible for log scope
			using (var logScope = Performance.ThreadScope(20, "Element.TryFindInternal", _ => _.Configuration.Verbosity >= 70
				? new { Path = path.ToString(), timeout = tmpTimeout, findSingle } : null))
			{
				if (logScope != null && logScope.Verbosity > 60 && logScope.Verbosity < 70)
					logScope.Label = new { Path = path.ToString(), timeout, findSingle };
				// init out params before exceptions, otherwise VS does not compile
				foundElements = null;
				usedCacheSession = null;

				bool singleIteration = false;
				if (path == null)
					return new ArgumentNullException("path");

				if (timeout == null)
					timeout = Duration.Zero;
				if (timeout.TimeSpan == TimeSpan.Zero)
					singleIteration = true;
				else if (timeout.TimeSpan < TimeSpan.Zero)
					return new ArgumentOutOfRangeException("timeout", "must not be negative.");

				// The configured factor scales the caller's timeout before any deadline is
				// computed. For example, 10 s with factor 1.5 gives a 15 s search window. The
				// error message names the factor whenever it is not 1.0.
				var timeoutFactor = Configuration.Current.Adapter.TimeoutFactor;
				timeout = timeout * timeoutFactor;
				PathDiagnostics bestDiagnostics = null;
				var pauseResumeService = PauseResumeServiceFactory.GetPauseResumeService();

				var totalPaused = TimeSpan.Zero;
				// endTime is pushed back by every pause the pause/resume service reports, so time
				// spent paused never counts against the search window.
				var endTime = BaseServices.Time.UtcNow + Duration.ToTimeSpan(timeout);
				using (var skipScope = SkipScope.Create())
				{
					TimeSpan currentTimeout;
					//as long as situation allows to search and endTime isn't reached, loop through iterations.
					while (!skipScope.SkipRequested
						&& (currentTimeout = singleIteration ? TimeSpan.MaxValue : endTime - BaseServices.Time.UtcNow) > TimeSpan.Zero)
					{
						iterations++;
						var iterationStartTime = Stopwatch.StartNew();
						var pauseTime = pauseResumeService.EnterPauseSection();//pause, while enter pause section
						endTime += pauseTime;
						totalPaused += pauseTime;

						IList<Element> found = null;
						PathDiagnostics diagnostics = null;
						// The robust path is used only in ExtendedStepCostReduce mode, and only
						// once at most half of the scaled timeout remains. For example, with 10 s
						// it takes over when 5 s or less are left. useRobustPath forces it at
						// once. In single-attempt mode the remaining time is MaxValue, so only
						// useRobustPath can select it.
						if (Configuration.Current.RxPath.BuildMode == PathBuildMode.ExtendedStepCostReduce
						&& ((robustPath != null && robustPath.Length > 0
						&& currentTimeout <= Duration.ToTimeSpan((timeout.Milliseconds / 2))) || useRobustPath))
						{
							// This flag is set as soon as the robust branch is taken, whether or
							// not it finds anything. A null robustPath leaves found null, and the
							// loop simply retries.
							foundWithRobustPath = true;
							found = robustPath?.Apply(this, Duration.FromTimeSpan(currentTimeout), findSingle,
								out usedCacheSession, out diagnostics);
						}
						else
						{
							found = path.Apply(this, Duration.FromTimeSpan(currentTimeout), findSingle,
								out usedCacheSession, out diagnostics);
						}

						if (diagnostics != null)
							bestDiagnostics = diagnostics;

						if (found != null && found.Count > 0)
						{
							// Only the current attempt is timed, and only the pause entered at its
							// start is subtracted.
							elementSearchTime = new Duration((int)(iterationStartTime.ElapsedMilliseconds - pauseTime.TotalMilliseconds));
							foundElements = found;
							return null;
						}

						//ELEMENT NOT FOUND AT THIS POINT --> end of single loop

						if (singleIteration || skipScope.SkipRequested)
						{
							//skip if timeout == 0 or skipScope.SkipRequested
							elementSearchTime = new Duration((int)(iterationStartTime.ElapsedMilliseconds - pauseTime.TotalMilliseconds));
							break;
						}

						// A second pause check sits before the sleep, so a pause that begins
						// between attempts also extends the deadline.
						pauseTime = pauseResumeService.EnterPauseSection();
						endTime += pauseTime;
						totalPaused += pauseTime;
						ThreadOps.TracedSleep(ElementEngine.Instance.timeoutEpsilon);
					}
				}
				// A failed search still sets foundElements to an empty list. bestDiagnostics keeps
				// the last non-null diagnostics, which supply the failed step named in the
				// message.
				foundElements = new List<Element>(0);
				return new ElementNotFoundException("No element found for path '" + path.ToResolvedString() + "' at step '"
					+ bestDiagnostics?.FailedStep.ToStringInternal(true) + "' after " + iterations + " attempts"
					+ (timeout.TimeSpan == TimeSpan.Zero ? string.Empty : " within " + timeout) + (timeoutFactor != 1.0 ? " (timeout factor = "
					+ timeoutFactor + ")" : string.Empty) + ".", path, bestDiagnostics);
			}
		}

		/// <summary>
		/// Retrieves the element which matches the specified <see cref="RxPath"/>.
		/// </summary>
		/// <param name="path">Path to search.</param>
		/// <returns>The elements matching the specified path.</returns>
		/// <exception cref="ArgumentNullException">The path is null.</exception>
		/// <exception cref="ElementNotFoundException">No element could not be found.</exception>
		public IList<Element> Find(RxPath path)
		{
			return Find(path, (Duration)null);
		}

		/// <summary>
		/// Retrieves the element which matches the specified <see cref="RxPath"/>.
		/// </summary>
		/// <param name="path">Path to search.</param>
		/// <param name="timeout">Maximum duration.</param>
		/// <returns>The elements matching the specified path.</returns>
		/// <exception cref="ArgumentNullException">The path is null.</exception>
		/// <exception cref="ElementNotFoundException">No element could not be found.</exception>
		public IList<Element> Find(RxPath path, Duration timeout)
		{
			IList<Element> foundElements;
			var error = TryFindInternal(path, timeout, false, out foundElements);

			if (foundElements != null)
				return foundElements;

			throw error;
		}

		/// <summary>
		/// Tries to retrieve the element which matches the specified <see cref="Uid"/>.
		/// </summary>
		/// <param name="uidValue">The uid to search.</param>
		/// <param name="result">The resulting element on success; null otherwise.</param>
		/// <returns>true whether the element could be found, false otherwise.</returns>
		public bool FindFromUid(string uidValue, out Element result)
		{
			// Results are cached per element and uid under "#uid:" plus the uid. A found element
			// is stored as-is. A NotFound status stores the sentinel, which stops further searches
			// for the rest of the session.
			CacheSession session = Cache;
			string uidKey = uidPrefixCacheName + uidValue;

			object cachedResult = session[cacheId, uidKey];
			if (cachedResult == NegativeUidFindResult)
			{
				result = null;
				return false;
			}
			// A stored null, or a cache miss, fails the "as Element" cast, so both lead to a fresh
			// search. Only the sentinel is remembered as a negative answer.
			result = cachedResult as Element;

			if (result == null)
			{
				//try uid search
				if (flavorElement != null)
				{
					Element uidDomainRoot = null;

					// The walk goes up through ancestors of the same flavor only, stopping at the
					// first live element that reports itself as a uid domain root. If no such
					// ancestor exists within the flavor, the method returns false without caching
					// anything.
					Element cur = this;
					var curFlavor = flavorName;
					do
					{
						if (cur.flavorElement != null && cur.flavorElement.IsUidDomainRoot)
						{
							uidDomainRoot = cur;
							break;
						}
						cur = cur.parent;
					} while (cur != null && cur.flavorName == curFlavor);

					if (uidDomainRoot != null)
					{
						UidFindResult findStatus = UidFindResult.NotSupported;
						LinkedList<FlavorElement> curLineageList = null;
						try
						{
							// A plugin exception leaves findStatus at NotSupported. That result is
							// neither positive nor NotFound, so nothing is cached and a later call
							// tries again.
							curLineageList = uidDomainRoot.flavorElement.GetChildLineageFromUid(uidValue, out findStatus);
						}
						catch (Exception ex)
						{
							Report.DebugException(Report.Categories.Plugins, string.Format("GetChildLineageFromUid " +
								"failed on FlavorElement with flavor '{0}'.", uidDomainRoot.FlavorName), ex);
						}

						if (findStatus == UidFindResult.Found && curLineageList != null && curLineageList.Count > 0)
						{//try to find the uid lineage starting from current element or above (to find the root flavor element)
							List<FlavorElement> checkedLineage = new List<FlavorElement>();
							var lineageNode = curLineageList.Last;
							bool startPointFound = false;
							// The lineage runs from the domain root (First) to the target (Last).
							// Walking backwards collects the entries below this element. For
							// example, [R, A, this, B, C] collects C and B, then stops at this.
							for (; lineageNode != null; lineageNode = lineageNode.Previous)
							{
								if (lineageNode.Value.IsEqual(this.flavorElement))
								{
									//we found this -> create checked lineage
									startPointFound = true;
									break;
								}
								else
								{
									//flavorElement not found, add to lineage (from last to first)
									checkedLineage.Add(lineageNode.Value);
								}
							}
							//did we found the start point (this)?
							if (startPointFound)
							{ //startPoint (this) is found -> uidLineage is uptream.
								//create checked element chain.
								checkedLineage.Reverse();//(from first to last)
								Element parent = this;
								foreach (var lineageEntry in checkedLineage)
								{
									parent = lineageEntry.CreateElement(parent);
								}
								result = parent;
								// Glue rules may replace the built element. The first element they
								// produce, if any, becomes the result.
								var stateInfo = new GlueRuleExecutionStateImpl(result, LineageGlueRule.Action.Replace);
								ElementEngine.Instance.ApplyGlueRules(result, stateInfo, true);
								if (stateInfo.InternalBucket.Count > 0)
									result = stateInfo.InternalBucket[0];
							}

							// If this element is not part of the returned lineage, result stays
							// null. Storing that null does not prevent a later search.
							session[cacheId, uidKey] = result;
							return result != null;
						}

						if (findStatus == UidFindResult.NotFound)
						{
							session[cacheId, uidKey] = NegativeUidFindResult;
						}
						return false;
					}
				}
				return false;
			}

			return result != null;
		}

		// Attempts to get elements with RxPath
		internal IList<Element> FindFromPath(RxPath path, int startIndex, bool findSingle, out int consumedSteps)
		{
			consumedSteps = 0;
			if (this.flavorElement == null)
			{
				return null;
			}

			if (!this.flavorElement.SupportsNativePathSearch)
				return null;

			IList<LinkedList<FlavorElement>> curLineageLists = null;

			try
			{
				curLineageLists = this.flavorElement.GetChildLineagesFromPath(path, startIndex, findSingle, out consumedSteps);
			}
			catch (Exception ex)
			{
				Report.DebugException(Report.Categories.Plugins, string.Format("GetChildLineageFromPath failed on " +
					"FlavorElement with flavor '{0}'.", FlavorName), ex);
			}

			if (curLineageLists == null)
				return null;

			List<Element> result = new List<Element>();
			foreach (LinkedList<FlavorElement> curLineageList in curLineageLists)
			{
				// Lineages are skipped when they are empty, or when the plugin consumed no path
				// steps, in which case every lineage is ignored.
				if (curLineageList == null || curLineageList.Count == 0 || consumedSteps == 0)
					continue;

				bool foundChild = false;
				var curLineageNode = curLineageList.Last;
				// If the lineage already starts at this element, the backwards walk stops just
				// before First. Otherwise it stops when it meets this element, and lineages that
				// never contain it are dropped.
				bool startAtFirst = curLineageList.First.Value.IsEqual(flavorElement);

				List<FlavorElement> tmpElements = new List<FlavorElement>();
				for (; curLineageNode != null; curLineageNode = curLineageNode.Previous)
				{
					if (!startAtFirst && curLineageNode.Value.IsEqual(flavorElement))
					{
						foundChild = true;
						break;
					}
					else if (startAtFirst && curLineageNode == curLineageList.First)
					{
						break;
					}
					tmpElements.Add(curLineageNode.Value);
				}

				foundChild |= startAtFirst;
				if (foundChild)
				{
					tmpElements.Reverse();
					Element parent = this;
					foreach (FlavorElement curTmpElement in tmpElements)
					{
						parent = curTmpElement.CreateElement(parent);
					}

					Element element = parent;
					// Elements built from a lineage can come back with ChildIndex -1. The index is
					// resolved against the parent's child list before the glue rules run.
					FixupChildIndexIfNeeded(element);
					var stateInfo = new GlueRuleExecutionStateImpl(element, LineageGlueRule.Action.Replace);
					ElementEngine.Instance.ApplyGlueRules(element, stateInfo, true);
					if (stateInfo.InternalBucket.Count > 0)
						element = stateInfo.InternalBucket[0];

					result.Add(element);
					// With findSingle, only the first usable lineage produces a result.
					if (findSingle)
						break;
				}
			}
			return result;
		}

		void FixupChildIndexIfNeeded(Element elem)
		{
			// This only acts when the index is unknown and a parent exists. The index becomes that
			// of the first sibling with the same preferred capability that IsEqual accepts, and
			// stays -1 if none matches. It loads the parent's children, which may run glue rules.
			if (elem.ChildIndex == -1 && elem.Parent != null)
			{
				IList<Element> children = elem.Parent.Children;
				for (int i = 0; i < children.Count; i++)
				{
					if (elem.PreferredCapability.Equals(children[i].PreferredCapability)
						&& elem.IsEqual(children[i]))
					{
						elem.ChildIndex = i;
						break;
					}
				}
			}
		}

		internal Element FindFromPoint(Point screenLocation, out RxPath resultPath, Element.ElementFoundCallback callback)
		{
			// The whole lookup, including the callback and path building, runs in its own cache
			// session context. The callback sees the element before its path is built.
			using (new CacheSessionContext())
			{
				Element result = FindFromPoint(screenLocation);

				if (result != null && callback != null)
					callback(result);

				resultPath = null;
				if (result != null)
					resultPath = selectorContext.BuildElementPath(this, result, PathBuildMode.Default);

				return result;
			}
		}

		/// <summary>
		/// Gets the element from the specified screen location.
		/// </summary>
		/// <param name="screenLocation">Location on the screen which will be used to get the element from.</param>
		/// <param name="resultPath">Returs the path of the found element.</param>
		/// <returns>Returns the element at the specified location.</returns>
		///
		public Element FindFromPoint(Point screenLocation, out RxPath resultPath)
		{
			return FindFromPoint(screenLocation, out resultPath, null);
		}

		/// <summary>
		/// Gets the element from the specified screen location.
		/// </summary>
		/// <param name="screenLocation">Location on the screen from which to look for the element.</param>
		/// <returns>Returns the element at the specified location.</returns>
		///
		public Element FindFromPoint(Point screenLocation)
		{
			Type t = typeof(ElementEngine);
			PropertyInfo pi = t.GetProperty("SepChar", BindingFlags.NonPublic | BindingFlags.Static);
			pi.SetValue(null, 'X', null);

			using (Performance.ThreadScope(20, "Element.FindFromPoint", null))
			using (new CacheSessionContext())
			{
				// A snapshot has no plugin to ask, so it is searched purely by rectangles across
				// the whole subtree.
				if (flavorElement == null)
					return FindChildFromPointByRectangle(screenLocation, true);

				Element curElem, candidate;
				curElem = this;
				candidate = null;

				FindRefineMode refineMode;
				bool moreRefine;

				do
				{
					// A null candidate means refinement continues from curElem. The candidate is
					// cleared once a lineage is obtained, so only the front-most-child check below
					// can set a new one.
					if (candidate == null)
						candidate = curElem;
					moreRefine = false;

					//First try to find given point with an underlying GetChildLineageFromPoint function on the FlavorElement instance
					Flavor lineageFlavor = candidate.FlavorElement.Flavor;
					refineMode = FindRefineMode.None;
					LinkedList<FlavorElement> curLineageList = null;
					try
					{
						Element tmpCanditate = candidate;
						using (Performance.ThreadScope(40, "FlavorElement.GetChildLineage", _ => tmpCanditate.FlavorElement.GetType().Name))
						{
							curLineageList = candidate.FlavorElement.GetChildLineageFromPoint(screenLocation, out refineMode);
						}
					}
					catch (Exception ex)
					{
						Report.DebugException(Report.Categories.Plugins, string.Format("GetChildLineageFromPoint " +
							"failed on FlavorElement with flavor '{0}'.", flavorElement.FlavorName), ex);
					}

					//if lineage returned by FlavorElement is null --> quick search failed
					if (curLineageList == null)
						break;

					curElem = candidate;
					candidate = null;

					//if lineage could be found by first approach (only a single result-element in lineage list), then the temporary element
					//(containing the lineage-result) must be validated and replaced with the real child element (or searched for)
					//EditField in Combobox - Must also be refined if lineage list just contains one element.
					//Otherwise, the calling element is returned.
					if (refineMode != FindRefineMode.SearchForElement || curLineageList.Count != 1)
					{
						using (Performance.ThreadScope(70, "Element.FindFromPoint#validate-lineage"))
						{
							bool isChild = false;
							// Lineage entries are consumed from the top, and each is matched
							// against the existing children of curElem. Until the first match,
							// non-matching entries are treated as ancestors and skipped. After a
							// match, the first entry without a match stops validation, and the
							// remaining entries stay in the list.
							while (curLineageList.Count > 0)
							{
								Element child = curLineageList.First.Value.CreateElement(curElem);

								bool found = IsChild(curElem, ref child);

								if (!isChild)
									isChild = found;//we are an ancestor -> we are a child now

								if (isChild)
								{
									if (!found)
										break;//we are no longer a child -> element not found
									curElem = child;//we are a child -> continue
								}
								curLineageList.RemoveFirst();
							}
						}
					}

					//now check if we are on the right path (if the glue rules accepted our path)
					if (curLineageList.Count > 0 && refineMode == FindRefineMode.SearchForElement)
					{
						// Entries the glue rules did not accept are searched for by flavor-element
						// identity under the element reached so far, starting from the deepest
						// remaining entry.
						Element result = SearchForFlavorElement(curLineageList.Last.Value, lineageFlavor, curElem);

						if (result != null)
							curElem = result;
					}

					//check, if at the same level, another element type is in front of the screen location (e.g. frames in firefox)
					if (curElem.FlavorElement.Flavor != lineageFlavor)
					{
						moreRefine = true;
						continue;
					}

					//if there is an other child of different flavor in front of us loop again.
					foreach (Element child in curElem.Children)
					{
						if ((child.FlavorName != curElem.FlavorName) && child.Visible)
						{
							if (child.ScreenRectangle.Contains(screenLocation))
							{
								moreRefine = true;
								candidate = child;
								break;
							}
						}
					}
				}
				while (moreRefine == true);

				//if we have a valid clr plugin, then we check the children
				if (curElem != null && curElem.Role != Role.Host)
				{
					if (refineMode == FindRefineMode.SearchAll ||
						refineMode == FindRefineMode.SearchHierarchy ||
						refineMode == FindRefineMode.SearchForElement)
					{
						curElem = curElem.FindChildOrSelfFromPointByRectangle(screenLocation,
							refineMode == FindRefineMode.SearchAll) ?? curElem;
					}
				}

				//check, if there is an other Flavor in front of us
				if (refineMode == FindRefineMode.ContinueForeignChildren)
				{
					foreach (Element child in curElem.Children)
					{
						// Visible children of another flavor are searched recursively, and the
						// first non-null hit is returned as-is. This skips the self check below.
						if (child.Visible && (child.FlavorName != curElem.FlavorName))
						{
							Element next = child.FindFromPoint(screenLocation);

							if (next != null)
								return next;
						}
					}
				}

				// If the result is this element itself, it is returned only when this element is
				// visible and its rectangle contains the point. Otherwise the result is null.
				if (CanReplace(curElem))
				{
					if (this.Visible == false || this.ScreenRectangle.Contains(screenLocation) == false)
						curElem = null;
				}

				return curElem;
			}
		}

		/// <summary>
		/// Checks if this <see cref="Element"/> is ancestor of the passed <see cref="Element"/>.
		/// </summary>
		/// <param name="child">The queried child element.</param>
		/// <returns><c>true</c> this element is an ancestor, <c>false</c> otherwise.</returns>
		///
		public bool IsAncestor(Element child)
		{
			Element cur = child.parent;
			while (cur != null)
			{
				if (this.Equals(cur))
					return true;
				cur = cur.parent;
			}
			return false;
		}

		static Element SearchForFlavorElement(FlavorElement fromPointElement, Flavor lineageFlavor, Element element)
		{
			Queue<Element> elementQueue = new Queue<Element>();
			elementQueue.Enqueue(element);
			while (elementQueue.Count > 0)
			{
				Element curSearched = elementQueue.Dequeue();
				// The search is breadth-first, so the shallowest replaceable element wins. It
				// descends only through elements of the lineage's flavor.
				if (curSearched.FlavorElement.CanReplace(fromPointElement))
				{
					return curSearched;
				}
				else if (curSearched.FlavorElement.Flavor == lineageFlavor)
				{
					foreach (Element child in curSearched.Children)
						elementQueue.Enqueue(child);
				}
			}
			return null;
		}

		internal Element FindChildFromPointByRectangle(Point screenLocation, bool searchAll)
		{
			using (Performance.ThreadScope(30, "Element.FindChildFromPointByRectangle"))
			{
				// The search is depth-first, and a deeper hit is preferred over the child itself.
				// Descendants are searched even when the child is invisible or outside the point.
				if (searchAll)
				{
					foreach (Element child in this.Children)
					{
						bool retEl = child.Visible && child.ScreenRectangle.Contains(screenLocation);
						Element result = child.FindChildFromPointByRectangle(screenLocation, true);

						if (result != null)
							return result;
						if (retEl)
							return child;
					}

					return null;
				}
				else
				{
					foreach (Element child in Children)
					{
						if (!child.Visible)
							continue;

						Rectangle rectChild = child.ScreenRectangle;

						if (!rectChild.Contains(screenLocation))
							continue;

						// The hit test receives the point relative to the child's origin. For
						// example, (130, 70) in a child at (100, 50) becomes (30, 20).
						Point posInSquare = new Point(screenLocation.X - rectChild.X, screenLocation.Y - rectChild.Y);

						if (!child.FlavorElement.HitTest(posInSquare))
							continue;
						
						if(child.flavorElement != null)
							searchAll = child.flavorElement.ForceGeometricSearchAll;

						Element result = child.FindChildFromPointByRectangle(screenLocation, searchAll);

						if (result == null)
						{
							if (child.Role == Role.Container && child.FlavorName != "chromeweb" )
							{
								// If a container has no hit inside it, later siblings with a
								// greater child index are checked before the container itself is
								// returned.
								Element foreignElements = FindFromRemainingElementsFromPoint(screenLocation, child.ChildIndex);
								if (foreignElements != null)
									return foreignElements;
							}

							return child;
						}
						return result;
					}

					//If we stil havn't found our element we're going to check the remaining child elements
					if (this.Role == Role.Container && FlavorName != "chromeweb" )
					{
							Element foreignElements = parent.FindFromRemainingElementsFromPoint(screenLocation, this.ChildIndex);
							if (foreignElements != null)
								return foreignElements;
					}
					
					return null;
				}
			}	
		}

		internal Element FindFromRemainingElementsFromPoint(Point screenLocation, int childIndex)
		{
			using (Performance.ThreadScope(30, "Element.FindLeftItemsFromPointByRectangle"))
			{
				foreach (var child in this.Children)
				{
					var rectChild = child.ScreenRectangle;
					var posInSquare = new Point(screenLocation.X - rectChild.X, screenLocation.Y - rectChild.Y);
					// Only siblings with a greater index than the given one qualify, and the first
					// match in child order wins.
					if (child.childIndex > childIndex
						&& child.Visible
						&& rectChild.Contains(screenLocation)
						&& child.FlavorElement.HitTest(posInSquare))
					{
						if (child.Role == Role.Container)
						{
							Element result = child.FindChildFromPointByRectangle(screenLocation, true);
							if (result != null)
								return result;
						}
						return child;
					}
				}
				return null;
			}
		}

		internal Element FindChildOrSelfFromPointByRectangle(Point screenLocation, bool searchAll)
		{
			Element result = FindChildFromPointByRectangle(screenLocation, searchAll);

			if (result == null)
			{
				// Self is returned only if its rectangle contains the point. Visibility is not
				// checked here.
				if (!ScreenRectangle.Contains(screenLocation))
					return null;

				return this;
			}

			return result;
		}

		/// <summary>
		/// Returns an <see cref="RxPath"/> for this element.
		/// </summary>
		/// <param name="buildMode">The path building mode.</param>
		/// <param name="relativeToElement">The path should be relative to this element. The path is generated as if this element would be
		/// the starting point for the element search. If the value is null, the path is not relative to any element.</param>
		/// <returns>An <see cref="RxPath"/> for this element.</returns>
		public RxPath GetPath(PathBuildMode buildMode, Element relativeToElement)
		{
			return selectorContext.BuildElementPath(relativeToElement, this, buildMode);
		}
		/// <summary>
		/// Returns an <see cref="RxPath"/> for this element.
		/// </summary>
		/// <param name="buildMode">The path building mode.</param>
		/// <returns>An <see cref="RxPath"/> for this element.</returns>
		public RxPath GetPath(PathBuildMode buildMode)
		{
			return selectorContext.BuildElementPath(null, this, buildMode);
		}

		/// <summary>
		/// Returns a robust <see cref="RxPath"/> for this element.
		/// </summary>
		/// <returns>The robust path, or null if the configured build mode is not
		/// <see cref="PathBuildMode.ExtendedStepCostReduce"/>.</returns>
		public RxPath GetRobustPath()
        {
			// In any other build mode there is no robust path, and callers get null.
			if (Configuration.Current.RxPath.BuildMode != PathBuildMode.ExtendedStepCostReduce)
				return null;

			return selectorContext.BuildElementPath(null, this, PathBuildMode.ExtendedStepCostReduce,true);
        }

		/// <summary>
		/// Check if this element has the passed capability.
		/// </summary>
		/// <param name="capName">The name of the capability that will be check.</param>
		/// <returns><b>true</b> if this element has the passed capability, otherwise <b>false</b>.</returns>
		public bool HasCapability(string capName)
		{
			// Only the role and the static capabilities are checked, and names are compared
			// case-sensitively.
			if (capName == role.Name) return true;
			foreach (Capability cap in capabilities)
				if (cap.Name == capName) return true;
			return false;
		}

		/// <summary>
		/// Checks whether the elements are equal.
		/// </summary>
		/// <param name="a">First element.</param>
		/// <param name="b">Element to compare with.</param>
		/// <returns>True, if both elements are (virtually) equal, otherwise false.</returns>
		public static bool Equals(Element a, Element b)
		{
			return (a == null) ? b == null : a.Equals(b);
		}

		/// <summary>
		/// Checks whether this element is equal to another element.
		/// </summary>
		/// <param name="elem">The element to compare with.</param>
		/// <returns>True, if both elements are (virtually) equal, otherwise false.</returns>
		public bool IsEqual(Element elem)
		{
			if (elem == null)
				return false;

			if (ReferenceEquals(this, elem))
				return true;

			// Results are cached in this element's entries, keyed by the other element's cache id.
			// The reverse comparison is cached separately.
			bool? result = Cache[cacheId, elem.cacheId] as bool?;
			if (result.HasValue)
				return result.Value;

			using (Performance.ThreadScope(30, "Element.IsEqual"))
			{
				try
				{
					if (flavorElement != null && elem.flavorElement != null)
					{
						result = flavorElement.IsEqual(elem.flavorElement);
					}
					else
					{
						// Comparing a snapshot relies on role, preferred capability and flavor
						// name, then index, rectangle, visibility, enabled state, and every static
						// attribute value. A mismatch in the first three returns without caching.
						if (elem.role != this.role
							|| elem.preferredCapability != preferredCapability
							|| elem.flavorName != flavorName)
							return false;

						result = childIndex == elem.childIndex
							&& ScreenRectangle == elem.ScreenRectangle
							&& Visible == elem.Visible
							&& Enabled == elem.Enabled;

						if (result.Value)
						{
							foreach (var curAttr in this.Attributes)
							{
								object thisVal = GetAttributeValue(curAttr.Name);
								object otherVal = elem.GetAttributeValue(curAttr.Name);

								if (thisVal != otherVal
									&& (thisVal == null || !thisVal.Equals(otherVal)))
								{
									result = false;
									break;
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					Report.DebugException(Report.Categories.Plugins, string.Format("IsEqual caused an exception with " +
						"flavor '{0}'.", FlavorName), ex);
					// An exception counts as "not equal" and is cached like any other result.
					result = false;
				}
				Cache[cacheId, elem.cacheId] = result;

				return result.Value;
			}
		}

		/// <summary>
		/// Checks whether this element is equal to another element.
		/// </summary>
		/// <param name="obj">The element to compare with.</param>
		public override bool Equals(object obj)
		{
			Element e = obj as Element;
			return (e != null) && IsEqual(e);
		}

		/// <summary>
		/// Gets an auto-generated hash code for this element.
		/// </summary>
		public override int GetHashCode()
		{
			if (this.flavorElement != null)
			{
				using (Performance.ThreadScope(40, "Element.GetHashCode"))
					return flavorElement.Token.GetHashCode();
			}

			// Live elements hash by their plugin token. Snapshots combine the same fields IsEqual
			// compares first. unchecked lets the product wrap around instead of throwing.
			return unchecked(17 * (23 + role.GetHashCode()) * (23 + preferredCapability.GetHashCode())
				* (23 + flavorName.GetHashCode()) * (23 + childIndex.GetHashCode())
				* (23 + ScreenRectangle.GetHashCode()));
		}

		/// <summary>
		/// Makes sure the element is visible and not hidden behind some other elements.
		/// </summary>
		/// <returns>True, if the call was successful. False if an exception was thrown or the action is not supported by the plug-in.</returns>
		public bool EnsureVisible()
		{
			List<Element> elements = new List<Element>();
			Element tmpElem = this;
			// Live elements are collected from this one up to, but not including, the Host.
			// Reversing the list makes the outermost element come first, so containers are brought
			// into view before the elements inside them.
			do
			{
				if (tmpElem.flavorElement != null)
					elements.Add(tmpElem);

				tmpElem = tmpElem.Parent;
			}
			while (tmpElem != null && tmpElem.Role != Role.Host);

			elements.Reverse();

			bool res = false;
			bool? takeOverResult = null;
			foreach (Element tmp in elements)
			{
				try
				{
					EnsureVisibleBehaviorType behavior = tmp.flavorElement.EnsureVisibleBehavior;
					// TargetOnly elements act only when they are this element itself.
					if (behavior == EnsureVisibleBehaviorType.Always || (behavior == EnsureVisibleBehaviorType.TargetOnly && ReferenceEquals(tmp, this)))
					{
						res = tmp.flavorElement.EnsureVisible();
						// takeOverResult keeps the result of the first call actually made, which
						// belongs to the outermost element. res ends up with the last call's
						// result, or false if the last attempted call threw.
						if (takeOverResult == null)
							takeOverResult = res;
					}
				}
				catch (Exception ex)
				{
					Report.DebugException(Report.Categories.Plugins, string.Format("EnsureVisible failed on FlavorElement " +
						"with flavor '{0}'.", tmp.flavorElement.FlavorName), ex);
					res = false;
				}
			}

			if (elements.Count > 0)
			{
				Element rootElement = elements[0];
				// The window to reposition is the outermost element, either as a form or through
				// its "browser" attribute. Maximized and full-screen windows are not moved.
				Form form = rootElement.As<Form>();

				if (form == null)
				{
					form = rootElement.GetAttributeValue("browser") as Form;
				}

				if (form != null)
				{
					if (form.State != System.Windows.Forms.FormWindowState.Maximized && !Geometry.IsFullScreenWindow(form.Element))
					{
						Rectangle screenRect = Geometry.GetScreenRectangleWithoutBorder(form.Element);
						Point moveOffset = Geometry.CalculateEnsureVisibleScrollPixelsOnScreen(screenRect, false);
						if (!moveOffset.IsEmpty)
						{
							form.Move(screenRect.X - moveOffset.X, screenRect.Y - moveOffset.Y);
						}
					}
					//report a graphics limitation if the first EnsureVisible call failed
					if (takeOverResult == false)
					{
						Limitations.Add(TechnologyLimitation.Build(DWM_LIMITATION_NAME, DWM_LIMITATION_TECHNOLOGY,
						CoreResourcesLimitationWarnings.DWMLimitation)
							.Help(HelpKeywords.LimitationDWM)
							.LogToReport(TechnologyLimitation.LogToReportOption.Always)
							.Create());

					}
				}
			}
			return res;
		}

		/// <summary>
		/// Creates an <see cref="CompressedImage"/> with the content of the element
		/// using lossless image compression.
		/// </summary>
		/// <returns>The captured image.</returns>
		public CompressedImage CaptureCompressedImage()
		{
			return Ranorex.Imaging.CaptureCompressedImage(this);
		}

		/// <summary>
		/// Converts the Element into an Adapter object of the specified type.
		/// </summary>
		/// <typeparam name="T">Type of the Adapter to convert to.</typeparam>
		/// <returns>The converted Adapter.</returns>
		public T As<T>() where T : Adapter
		{
			T result;
			return Adapter.TryCreate<T>(this, out result) ? result : null;
		}

		/// <summary>
		/// Both dynamic flags default to true.
		/// </summary>
		internal Element CreateSnapshot(CacheSession session, int depth, Element parentElement, Action<Element> elementCallback = null)
		{
			return CreateSnapshot(session, depth, parentElement, true, true, elementCallback);
		}

		internal Element CreateSnapshot(CacheSession session, int depth, Element parentElement,
			bool includeDynamicAttributeValues, bool includeDynamicCapability, Action<Element> elementCallback = null)
		{
			using (Performance.ThreadScope(20, "Element.CreateSnapshot",
				_ => _.Configuration.Verbosity >= 40 ? flavorElement?.GetType().Name : null))
			{
				// The attribute values are written into the target session first, so the
				// snapshot's getters find them and never need the live element.
				FillAttributeCache(session, false, includeDynamicCapability && includeDynamicAttributeValues);

				// The empty list is handed to the constructor, which stores it as the children
				// entry. Filling it afterwards fills the snapshot's children.
				var children = new List<Element>();

				Element result = new Element(this.cacheId, parentElement, role, capabilities, preferredCapability, flavorName,
					ScreenRectangle, Visible, Enabled, HasFocus, Valid, DontCache, MinPathAttributes, IsUidDomainRoot, children,
					session, childIndex, this.limitations,
					includeDynamicCapability ? DynamicCapability : null);

				// The callback runs before the children are built, so it sees elements in
				// parent-first order.
				if (elementCallback != null)
					elementCallback(result);

				// Each level passes depth - 1, so depth 0 copies only this element. Int32.MaxValue
				// is decremented, never incremented, so it cannot overflow.
				if (depth > 0)
				{
					foreach (var child in this.Children)
						children.Add(child.CreateSnapshot(session, depth - 1, result, includeDynamicAttributeValues, includeDynamicCapability, elementCallback));
				}

				return result;
			}
		}

		internal Element CreateSnapshot(CacheSession session, bool includeParents, out Element root,
			Action<Element> elementCallback = null)
		{
			Element element = this;
			var chain = new Stack<Element>();

			do
			{
				chain.Push(element);
			}
			while (includeParents && (element = element.Parent) != null);

			Element newElement;
			Element newParent = null;

			root = null;

			do
			{
				// The stack pops the top-most ancestor first. Ancestors are snapshotted with depth
				// 0 and the target with unlimited depth. For example, Host > Form > Button yields
				// Host [Form], Form [Button], and Button with its full subtree. The method returns
				// Button and sets root to Host.
				newElement = chain.Pop().CreateSnapshot(session, chain.Count > 0 ? 0 : Int32.MaxValue,
					newParent, elementCallback);

				if (root == null)
					root = newElement;

				if (newParent != null)
				{
					// The ancestor's snapshot child list is the very list stored in its session,
					// so replacing its contents leaves the chain with exactly one child per level.
					IList<Element> parentChildren = newParent.Children;
					parentChildren.Clear();
					parentChildren.Add(newElement);
				}

				newParent = newElement;
			}
			while (chain.Count > 0);

			return newElement;
		}

		/// <summary>
		/// Indicates if this element is a snapshot (i.e. no live element).
		/// </summary>
		[Browsable(false)]
		[Category("General")]
		[Description("True if the element is a snapshot (i.e. no live-element).")]
		public bool IsSnapshot
		{
			get
			{
				return flavorElement == null;
			}
		}

		/// <summary>
		/// Indicates if this element is from a remote machine.
		/// </summary>
		[Browsable(false)]
		[Category("General")]
		[Description("True if the element resides on a remote device.")]
		public bool IsRemote
		{
			get
			{
				return flavorElement is IRemoteElement;
			}
		}

		/// <summary>
		/// List of technology specify limitations that are associated with this element.
		/// </summary>
		[Browsable(false)]
		[Category("General")]
		[Description("A list of technology specify limitations that are associated with this element.")]
		[TypeConverter(typeof(CollectionConverter))]
		[Editor(typeof(CollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public IList<TechnologyLimitation> Limitations
		{
			get
			{
				return limitations;
			}
		}

		/// <summary>
		/// Path resolver for this element.
		/// </summary>
		private readonly SelectorContext selectorContext = SelectorContext.Create();

		/// <inheritdoc cref="FromPath"/>
		public static implicit operator Element(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Loads the element specified by the given path.
		/// </summary>
		/// <param name="path">The element path to search the element for.</param>
		/// <returns></returns>
		public static Element FromPath(string path)
		{
			// The search starts from the engine root with the adapter's default timeout. A failed
			// search throws, including when the search comes through the implicit string
			// conversion.
			return ElementEngine.Instance.RootElement.FindSingle(RxPath.Parse(path), Adapter.DefaultSearchTimeout);
		}

		void EnsureDynamicTypeCachesCreated()
		{
			// Reading the property is enough. Its creation code adds the dynamic types to the
			// caches.
			var caps = this.DynamicCapability; // Forces dynamic attributes creation
		}

		void EnsureTypeCachesCreated()
		{
			lock (typeCacheLockObject)
			{
				if (attributeTypeCache == null)
				{
					attributeTypeCache = new Dictionary<string, List<Type>>();
					actionArgTypeCache = new Dictionary<string, List<Type[]>>();

					// The role is added before the capabilities, so its types are tried first in
					// conversion.
					AddCapabilityToTypeCaches(role);

					foreach (var curCapability in capabilities)
						AddCapabilityToTypeCaches(curCapability);
				}
			}
		}

		private void AddCapabilityToTypeCaches(Capability cap)
		{
			AddAttributesAndActionsToTypeCaches(cap.Attributes.Values, cap.Actions.Values);
		}

		private void AddAttributesAndActionsToTypeCaches(ICollection<AttributeDescriptor> attributes,
			ICollection<ActionDescriptor> actions)
		{
			foreach (var curDesc in attributes)
			{
				string name = curDesc.Name;
				Type valueType = curDesc.ValueType;

				List<Type> types;
				if (!attributeTypeCache.TryGetValue(name, out types))
					types = new List<Type>();

				if (!types.Contains(valueType))
					types.Add(valueType);
				attributeTypeCache[name] = types;
			}
			foreach (var curDesc in actions)
			{
				Type[] argTypes = new Type[curDesc.Arguments.Count];
				for (int i = 0; i < argTypes.Length; ++i)
					argTypes[i] = curDesc.Arguments[i].Type;
				// The key is the name plus argument count. Signatures with the same key are kept
				// once each, compared type by type.
				string key = curDesc.Name + "," + argTypes.Length;

				List<Type[]> types;
				if (!actionArgTypeCache.TryGetValue(key, out types) || types == null)
					types = new List<Type[]>();

				if (types.Find(i => i.SequenceEqual(argTypes)) == null)
					types.Add(argTypes);
				actionArgTypeCache[key] = types;
			}
		}

		void RefreshDescriptorCache()
		{
			List<AttributeDescriptor> attrList = new List<AttributeDescriptor>();
			List<ActionDescriptor> actList = new List<ActionDescriptor>();

			// Only the role and static capabilities are listed, with the role first. Names are not
			// deduplicated, and dynamic descriptors are not included.
			AddDescriptors(role, attrList, actList);
			foreach (Capability cap in capabilities)
				AddDescriptors(cap, attrList, actList);

			actions = new ReadOnlyListWrapper<ActionDescriptor>(actList);
			attributes = new ReadOnlyListWrapper<AttributeDescriptor>(attrList);
		}

		static void AddDescriptors(Capability capability, List<AttributeDescriptor> attributes,
			List<ActionDescriptor> actions)
		{
			attributes.AddRange(capability.Attributes.Values);
			actions.AddRange(capability.Actions.Values);
		}

		#region Attribute Cache Access
		bool GetFromAttributeCache(string name, out object value)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			value = Cache[cacheId, name];
			if (!CacheSession.CacheMiss.Equals(value))
				return true;
			value = null;
			return false;
		}

		internal void SetInAttributeCache(string name, object value)
		{
			Cache[cacheId, name] = value;
		}

		internal object GetRawAttributeValue(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			object value;
			// This reads only the cache under "<lower-case name>_raw", for example "appicon_raw"
			// for "AppIcon". It never asks the plugin.
			if (GetFromAttributeCache(name.ToLowerInvariant() + "_raw", out value))
				return value;
			return null;
		}
		#endregion
		static bool IsChild(Element parentElement, ref Element element)
		{
			foreach (var child in parentElement.Children)
			{
				// On a match, the caller's element is swapped for the existing child instance.
				if (child.CanReplace(element))
				{
					element = child;
					return true;
				}
			}
			return false;
		}

		bool CanReplace(Element element)
		{
			if (element == null)
				return false;

			// Two live elements are compared by the plugin. Otherwise IsEqual decides.
			if (flavorElement != null && element.flavorElement != null)
				return flavorElement.CanReplace(element.flavorElement);
			else
				return IsEqual(element);
		}

		Rectangle CalcFlavorElementRect()
		{
			if (flavorElement != null)
			{
				try
				{
					Rectangle rect;
					using (var logScope = Performance.ThreadScope(30, "Element.CalcFlavorElementRect",
						_ => _.Configuration.Verbosity >= 40 ? flavorElement.GetType().Name : null))
					{
						rect = flavorElement.ElementRectangle;
						if (logScope != null && logScope.Verbosity >= 60)
							logScope.Label = rect;
					}

					//convert to screen coordinates when required
					if (flavorElement.IsClientRectangle)
					{
						rect.Offset(Parent == null ? new Point() : Parent.ScreenLocation);
					}
					return Geometry.Normalize(rect);
				}
				catch (Exception ex) when (!ElementEngine.IsThreadAbort(ex))
				{
					Report.DebugException(Report.Categories.Plugins, string.Format("Failed to " +
						"get ElementRectangle property from FlavorElement with flavor '{0}'.", flavorElement.FlavorName), ex);
					// An empty rectangle on failure is cached like any value, so the read is not
					// retried within the session.
					return Rectangle.Empty;
				}
			}
			else
			{
				return new Rectangle();
			}
		}

		public override string ToString()
		{
			var text = new System.Text.StringBuilder();

			text.Append("{");
			text.Append(this.PreferredCapability.DisplayName);
			text.Append(":");
			try
			{
				text.Append(StringTools.BuildElementLabel(this, false));
			}
			catch (Exception)
			{
				text.Append("?");
			}
			text.Append("}");

			return text.ToString();
		}
	}
}
