using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ranorex.Libs;
using Ranorex.Libs.PerformanceLogger;

namespace Ranorex.Core
{
    /// <summary>
    /// API for accessing an element's attributes, roles and actions for a certain flavor (technology).
    /// </summary>
    [Serializable]
    public abstract class FlavorElement : MarshalByRefObject
    {
        /// <summary>
        /// Indicates whether or not this flavor element is valid.
        /// </summary>
        /// <value>Returns true if the element is valid, otherwise false.</value>
        public abstract bool Valid { get; }

        /// <summary>
		/// Gets the element's rectangle. Elements may draw outside their client area area (e.g. HTML input elements).
        /// </summary>
        /// <remarks>
        /// If Validate returns false, throws an InvalidElementException.
        /// </remarks>
        public abstract Rectangle ElementRectangle { get; }

        /// <summary>
        /// Gets a value indicating whether the element rectangle is in client coordinates.
        /// </summary>
        /// <value><c>true</c> if rectangle in client coordinates; otherwise, <c>false</c>.</value>
        public abstract bool IsClientRectangle { get; }

        /// <summary>
        /// Indicates if the element is visible.
        /// </summary>
        /// <remarks>
        /// If Validate returns false, throws an InvalidElementException.
        /// </remarks>
        /// <value>Returns true if the element is visible, otherwise false.</value>
        public abstract bool Visible { get; }

        /// <summary>
        /// Indicates if the element currently has the keyboard focus.
        /// </summary>
        /// <remarks>
        /// If Validate returns false, throws an InvalidElementException.
        /// </remarks>
        /// <value>Returns true if the element has the focus, otherwise false.</value>
        public abstract bool HasFocus { get; }

        /// <summary>
        /// Indicates if the element is enabled.
        /// </summary>
        /// <remarks>
        /// If Validate returns false, throws an InvalidElementException.
        /// </remarks>
        /// <value>Returns true if the element is enabled, otherwise false.</value>
        public abstract bool Enabled { get; }

        /// <summary>
        /// Gets the sub-element lineages that are found when searching for elements flavored by this flavor at a specified point.
        /// </summary>
        /// <remarks>
        /// If Validate returns false, throws an InvalidElementException.
        /// </remarks>
        /// <param name="screenLocation">The screen location.</param>
        /// <param name="refineMode">The refine mode.</param>
        /// <returns></returns>
        public abstract LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation,out FindRefineMode refineMode);


        /// <summary>
        /// Gets the default roles, mapped capabilities and the preferred capability.
        /// </summary>
        /// <remarks>
        /// If Validate returns false, throws an InvalidElementException.
        /// </remarks>
        /// <param name="parent">The parent lineage element</param>
        /// <param name="role">The role of the element.</param>
        /// <param name="capabilities">The mapped capabilities of the element.</param>
        /// <param name="preferredCap">The preferred picking capability of the element.</param>
        public abstract void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap);

        /// <summary>
        /// Focuses this element, i.e. if the element has the notion of input focus.
        /// </summary>
        /// <remarks>
        /// If Validate returns false, throws an InvalidElementException.
        /// </remarks>
        public abstract void Focus();

        /// <summary>
        /// Gets the value of an attribute by name.
        /// </summary>
        /// <param name="element">The element the attribute should be retrieved for.</param>
        /// <param name="name">The name of the attribute.</param>
        public abstract object GetAttributeValue(Element element, string name);

        /// <summary>
        /// Invokes a particular action of an accessed target.
        /// </summary>
        /// <remarks>
        /// If Validate returns false, throws an InvalidElementException.
        /// </remarks>
        /// <param name="element">The element on which the action should be invoked.</param>
        /// <param name="name">The name of the action.</param>
        /// <param name="args">The arguments passed to the action.</param>
        /// <returns>The return value of calling the action.</returns>
        public abstract object InvokeAction(Element element, string name, object[] args);

        /// <summary>
        /// Sets the value of an attribute by name.
        /// </summary>
        /// <remarks>
        /// If Validate returns false, throws an InvalidElementException.
        /// </remarks>
        /// <param name="element">The target element the attribute should be set for..</param>
        /// <param name="name">The name of the attribute.</param>
        /// <param name="value">The new value for the attribute.</param>
        public abstract void SetAttributeValue(Element element, string name, object value);

        /// <summary>
        /// Tries to scroll containing scrollcontainers until the element can be displayed on the screen.
        /// </summary>
        /// <returns>True if the element is visible, false if ensure visible failed.</returns>
        public abstract bool EnsureVisible();

        /// <summary>
        /// Gets all values of flavor element that are used for the runtime token.  
        /// </summary>
        /// <remarks>
        /// The runtime token is for example used to check if a cached flavor element is still
        /// valid or to check if a cached flavor element can be replaced with another one.
        /// </remarks>
        /// <returns>An array of values</returns>
        protected abstract object[] GetRuntimeTokenValues();

        internal FlavorElement(Flavor flavor)
        {
	        this.flavor = flavor;
        }
        
        /// <summary>
        /// Creates a new FlavorElement instance.
        /// </summary>
        protected FlavorElement(string flavorName)
        {
	        if (checkFlavorRegistration &&
	            !ElementEngine.Instance.Flavors.TryGetValue(flavorName, out flavor))
	        {
		        throw new ArgumentException("The specified flavor '" + flavorName + "' is not registered.");
	        }
        }

        /// <summary>
        /// Gets the flavor of the element.
        /// </summary>
        public Flavor Flavor
        {
	        get { return flavor; }
        }

        /// <summary>
        /// Gets the name of the element's flavor.
        /// </summary>
        public string FlavorName
        {
	        get { return flavor.Name; }
        }

        /// <summary>
        /// Gets a value indicating whether all elements of the element's flavor and all spatially top-level
        /// elements have to be searched by geometric criteria (either Screen or ExistingElement).
        /// Any instance of Self.GetChildFromPoint() should return empty.
        /// <para>
        /// Default is false.
        /// </para>
        /// </summary>
        /// <value><c>true</c> if all elements of the flavor and all spatially top-level elements must be searched by geometric criteria; otherwise, <c>false</c>.</value>
        public virtual bool ForceGeometricSearchAll
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether this element is a root of a path domain, i.e. if it represents a
        /// top-level element that knows trusted values for @uid.Value.<br/>
        /// An example is a <em>Name</em> attributed <em>Control</em> element found by <em>Screen</em>.<br/>
        /// A different <em>Name</em> attributed element on a different flavor is not the root
        /// of the same uid domain. On the other hand, a <em>Name</em> attributed child of it is - but
        /// it is not the root of its own uid domain.<br/>
        /// {Default: false}.
        /// </summary>
        /// <value><c>true</c> if this instance is uid domain root; otherwise, <c>false</c>.</value>
        public virtual bool IsUidDomainRoot
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether SetAttributeValue supports the attribute 'nativepathbex' (reading is already mandatory).
        /// <para>
        /// Default: false.
        /// </para>
        /// </summary>
        /// <value><c>true</c> if [supports native path search]; otherwise, <c>false</c>.</value>
        public virtual bool SupportsNativePathSearch
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the <see cref="Ranorex.EnsureVisibleBehaviorType"/> of this flavor. Indicates if EnsureVisible
        /// is and EnsureVisingleSingle scroll strategy should be preferred on options where the Scrolling sctrategy
        /// is set to <see cref="Ranorex.EnsureVisibleScrollType.Auto"/>.
        /// <para>
        /// Default: <see cref="Ranorex.EnsureVisibleBehaviorType.Always"/>.
        /// </para>
        /// </summary>
        /// <value>The ensure visible behavior.</value>
        public virtual EnsureVisibleBehaviorType EnsureVisibleBehavior
        {
            get { return EnsureVisibleBehaviorType.Always; }
        }

        /// <summary>
        /// Gets the screen the element was found at.
        /// </summary>
        internal virtual IScreen Screen { get { return DesktopScreen.Default; } }

        /// <summary>
        /// Represents the current state of the element. The token can be cached, and can be used
        /// to determine whether a cached element is still valid.
        /// </summary>
        internal RuntimeToken Token
        {
	        get
	        {
                using (var scope = Performance.ThreadScope(70, "FlavorElement.Token", getBucket: _ => this.GetType().Name))
                {
                    var token = new RuntimeToken(flavor, GetRuntimeTokenValues());
                    if (scope != null && (int)scope.Verbosity >= 100)
                    {
                        scope.Label = token;
                    }
                    return token;
                }
	        }
        }

        /// <summary>
        /// Do not cache at all (!).
        /// <para>
        /// This is a very important feature. If true (default: false), AlwaysFailsCachePolicy is used. E.g. FlashElement,
        /// Desktop or AndroidApp, wlhich are only sharing virtual logical data.
        /// </para>
        /// </summary>
        /// <value><c>true</c> if [dont cache]; otherwise, <c>false</c>.</value>
        protected internal virtual bool DontCache { get { return false; } }

        /// <summary>
        /// Gets the minimum number of path attributes a path must contain.
        /// If the min number is not reached, the path or options are considered invalid.
        /// <para>
        /// Default: 0 (No requirement).
        /// </para>
        /// </summary>
        /// <value>The min path attributes.</value>
        protected internal virtual int MinPathAttributes { get { return 0; } }

        /// <summary>
        /// Gets a value indicating whether to evaluate expensive attributes.
        /// Example: During templateevaluation of Android apps we can ask for 400 attributes.
        /// Requesting all strings of all listitems which is not necessary is obviously expensive.
        /// During recording we always need all attributes (even expensive ones).
        /// </summary>
        protected bool EvaluateExpensiveAttributes =>
            !RanorexEnvironment.IsRanorexApplication || !Configuration.Current.Tools.DisableAllExpensiveFlavorAttributes;

        /// <summary>
        /// Gets a the dynamic children lineage for the Uid within this invalidated element
        /// Will be called when trying to retrieve matches on an invalidated (not yet evaluated GEN-TAG).
        /// <para>
        /// It is very important to cache all values (in order to give precedence to cached 
        /// values on Attribute Get) which are known during ChildLineage evaluation of the refresh.
        /// </para>
        /// </summary>
        /// <param name="uidValue">The Uid value to match.</param>
        /// <param name="result">If it is imposssible to find the Uid or the dynmaic children lineage or if it is not 
        /// supproted, #NotSuported will be returned.
        /// </param>
        /// <returns></returns>
        public virtual LinkedList<FlavorElement> GetChildLineageFromUid(string uidValue, out UidFindResult result)
        {
            result = UidFindResult.NotSupported;
            return null;
        }

        /// <summary>
        /// Gets a list of child lineages relative to this parent (the parent is not part of the lineage).
        /// The lineages cotain all children that could possibly match the path, some might not actually match.
        /// Will be called if the element was revalidated or is invalid.
        /// The implementation must not evaluate the entire path, i.e. if the last step is a uid and the path is
        /// /b/c/d/@uid.Value, the adapter only obtains the lineage until path index 3 (first index is 0) [GetChildLineagesFromPath(path, 3, false)].
        /// When we get the lineages, we apply the other attributes/actions afterwards for each in order to
        /// imrove reliability.
        /// </summary>
        /// <param name="path">The Rx path.</param>
        /// <param name="startIndex">The index of the first unevaluated step in the path that this element
        /// lineage should be found for.</param>
        /// <param name="findSingle">Search mode. If <paramref name="findSingle"/> is true, a single matching two-step lineage for the path at index <paramref name="startIndex"/> is raturned (consumedSteps == 2), otherwise consumedSteps == 1.</param>
        /// <param name="consumedSteps">The zero-based index of the last step in the path that was consumed by lineage search, and that is removed from the path for all further searched.
        /// If last element of path is not consumed, this value returns startIndex-1. </param>
        /// <returns>
        /// A linked list with at least one entry.
        /// </returns>
        public virtual IList<LinkedList<FlavorElement>> GetChildLineagesFromPath(RxPath path, int startIndex, bool findSingle, out int consumedSteps)
        {
            consumedSteps = 0;
            return null;
        }

        /// <summary>
        /// Retrieves the complete set of dynamic attributes and actions for this element.
        /// </summary>
        /// <remarks>
        /// It is very important that the adapter returns all dynamic(!) attributes and actions here if they have been computed during 
        /// GetChildLineagesFromPath. This is because the Templates need to know all available attributes/actions.
        /// </remarks>
        /// <param name="attributes">Will contain all dynamic attributes.</param>
        /// <param name="actions">Will contain all dynamic actions.</param>
        public virtual void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
        {
	        attributes = new List<AttributeDescriptor>();
	        actions = new List<ActionDescriptor>();
        }
        
        
        /// <summary>
        /// Usually injecting instances return values caused by the injection. FlavorElement.GetInitialValue() 
        /// can be used to a initialize the value cache. The return value contains a dictionary 
        /// with all initial values.
        /// <para>
        /// This method is only called if the cache session is enabled. This is because the Adapter has control
        /// over the handling of cache.
        /// </para>
        /// </summary>
        public virtual IDictionary<string, object> GetInitialValues()
		{
			return null;
		} 

        
        /// <summary>
        /// Determines whether this element can replace another element. E.g. If the cached flavor element results in a search failure later on
        /// <para>The element to replace the elem is always a result of the lineage generation (Template validation, element trace
        /// or step search).</para>
        /// <para>The passed flavorelement is always the cached flavorelement (whose runtime token is invalid).</para>
        /// </summary>
        /// <param name="elem">The FlavorElement to be replaced.</param>
        /// <returns><c>true</c> if this element can replace the specified FlavorElement; otherwise, <c>false</c>.</returns>
        public virtual bool CanReplace(FlavorElement elem)
        {
	        return IsEqual(elem);
        }

        /// <summary>
        /// Determines whether the specified flavor element is equal to this one.
        /// </summary>
        /// <param name="flavorElem">The flavor element to compare.</param>
        /// <returns></returns>
        public virtual bool IsEqual(FlavorElement flavorElem)
        {
            using (Performance.ThreadScope(70, "FlavorElement.IsEqual"))
            {
                // quick check without object equals
                if (flavorElem == null)
                    return false;

                if (this == flavorElem)
                    return true;

                var token1 = this.Token;
                var token2 = flavorElem.Token;

                return token1.Equals(token2);
            }
        }

        private static bool checkFlavorRegistration = true;
        
        internal static IDisposable __ForTestingOnly__DisableFlavorCheck()
        {
	        return new DisableFlavorCheck();
        }
        
        sealed class DisableFlavorCheck : IDisposable
        {
	        public DisableFlavorCheck()
	        {
		        System.Threading.Monitor.Enter(EnsureOnlyOneDisableContextActive);
		        checkFlavorRegistration = false;
	        }
	        
	        public void Dispose()
	        {
		        checkFlavorRegistration = true;
		        System.Threading.Monitor.Exit(EnsureOnlyOneDisableContextActive);
	        }
	        
	        private static readonly object EnsureOnlyOneDisableContextActive = new object();
        }

        /// <summary>
        /// Creates a new element instance.
        /// </summary>
        /// <param name="parentElement">The parent element.</param>
        /// <returns></returns>
        internal Element CreateElement(Element parentElement)
        {
            Role role; string[] capabilities; string preferredCap;
            GetElementCapabilities(parentElement, out role, out capabilities, out preferredCap);

            IDictionary<string, object> initialValues = null;
            if (CacheSessionContext.CurrentCacheSession.Enabled)
            {
                // retrieve initial values from flavor element in case cache is enabled.
                // they will be used to initialize the element cache.
                initialValues = GetInitialValues();
            }

            var lastValue = ElementEngine.Instance.CreateElement(role, capabilities, preferredCap, this, parentElement, initialValues);
            var newCaps = AttachedCapabilities.Get(lastValue);
            if (newCaps.Any())
            {
	            lastValue = ElementEngine.Instance.CreateElement(role, capabilities.Union(newCaps).ToArray(), preferredCap, this, parentElement, initialValues);

            }
            return lastValue;
        }

        /// <summary>
        /// Hits the test.
        /// </summary>
        /// <param name="localPoint">The local point.</param>
        /// <returns></returns>
        protected internal virtual bool HitTest(Point localPoint)
        {
            return true;
        }

        /// <summary>
        /// Asserts that the passed action arguments have the specified types and that the argument count is correct.
        /// Use this function if no argument may be null.
        /// An invalid number of arguments raises a RanorexException, an argument with an invalid type throws an ArgumentException.
        /// </summary>
        /// <param name="types">The types.</param>
        /// <param name="args">The args.</param>
        protected static void AssertArgumentTypes(Type[] types, object[] args)
        {
	        AssertArgumentTypes(types, args, new bool[types.Length]);
        }

        /// <summary>
        /// Asserts that the passed action arguments have the specified types and that the argument count is correct.
        /// An invalid number of arguments raises a RanorexException, an argument with an invalid type throws an ArgumentException.
        /// </summary>
        /// <param name="types">The types.</param>
        /// <param name="args">The args.</param>
        /// <param name="allowNull">The allow null.</param>
        protected static void AssertArgumentTypes(Type[] types, object[] args, bool[] allowNull)
        {
            if (args == null || args.Length != types.Length)
                throw new RanorexException("An invalid number of arguments was passed to the action (should be " + types.Length + " arguments).");
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == null)
                {
                    if (!allowNull[i])
                        throw new ArgumentException("Argument " + i + " must not be null.");
                }
                else if (!types[i].IsInstanceOfType(args[i]))
                {
                    throw new ArgumentException("Argument " + i + " is not of type '" + types[i].Name + "'.");
                }
            }
        }

        /// <summary>
        /// Asserts the type of the argument. Do not use this function if the argument may be null.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="arg">The argument.</param>
        protected static void AssertArgumentType(Type type, object arg)
        {
            AssertArgumentType(type, arg, false);
        }

        /// <summary>
        /// Asserts the type of the argument.
        /// </summary>
        /// <param name="type">The type of the argument.</param>
        /// <param name="arg">The argument value.</param>
        /// <param name="allowNull">Whether or not the argument may be null.</param>
        protected static void AssertArgumentType(Type type, object arg, bool allowNull)
        {
            if (arg == null)
            {
                if (!allowNull)
                    throw new ArgumentException("Argument must not be null.");
            }
            else if (!type.IsInstanceOfType(arg))
            {
                throw new ArgumentException("Argument has invalid type, required type is '" + type.Name + "'.");
            }
        }

		[NonSerialized]
		private readonly Flavor flavor;
    }
}
