using System;
using System.Collections.Generic;
using NLog;
using Ranorex.Libs;

namespace Ranorex.Core
{
	/// <summary>
	/// Represents a technology's unique combination of roles, actions, attributes and events.
	/// </summary>
	public abstract class Flavor : MarshalByRefObject
	{
		/// <summary>
		/// Event handler for the GlueRuleRegistered event of a Flavor instance.
		/// Raised whenever a glue rule has been registered for this flavor (also
		/// those that indirectly apply, because of the base-flavor mechanism).
		/// </summary>
		public event GlueRuleRegisteredEventHandler GlueRuleRegistered;

		/// <param name="displayName">The displayName must not be null nor an empty string.</param>
		/// <param name="description">The description must not be null.</param>
		protected Flavor(string displayName, string description)
			: this(displayName, description, null) {}

        /// <param name="displayName">The displayName must not be null nor an empty string.</param>
        /// <param name="description">The description must not be null.</param>
        /// <param name="baseFlavorName">
        /// The name of the base flavor, or null if this flavor inherits from no base flavor.
        /// </param>
        protected Flavor(string displayName, string description, string baseFlavorName)
        {
	        if (string.IsNullOrEmpty(displayName))
	        {
		        throw new RanorexCoreException("'name' must not be null or empty.");
	        }
	        
	        DisplayName = displayName;
	        Name = Descriptor.CreateCaseInsensitiveIdentifier(displayName);
	        this.description = description;
	        BaseFlavorName = baseFlavorName;
	        rules = new List<LineageGlueRule>();
	        GlueRules = new ReadOnlyListWrapper<LineageGlueRule>(rules);
        }

        private readonly IList<LineageGlueRule> rules;
		private bool rulesSorted = true;
		private Flavor baseFlavor;
	    private string description;

		static readonly NLog.Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Gets the name of the flavor
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the display name of the flavor
        /// </summary>
        public string DisplayName { get; private set; }

		/// <summary>
		/// Gets the name of the base flavor, or null if this flavor inherits from no flavor.
		/// </summary>
		public string BaseFlavorName { get; private set; }

		/// <summary>
		/// Retrieves (binds) the <see cref="Flavor"/> instance of the base flavor from
		/// the element engine (if we have a <see cref="BaseFlavorName"/>).
		/// </summary>
		/// <value>The flavor.</value>
		public Flavor BaseFlavor
		{
			get
			{
				BindBaseFlavorName();
				return baseFlavor;
			}
		}

        /// <summary>
        /// Gets or sets the description
        /// </summary>
        public string Description
        {
	        get
	        {
		        return description;
	        }
	        protected set
	        {
		        if (value == null)
		        {
			        throw new ArgumentNullException("value");
		        }
		        description = value;
	        }
        }

        /// <summary>
        /// Gets lineage glue rules which are applied for this flavor.
        /// </summary>
        public IList<LineageGlueRule> GlueRules { get; private set; }
        
		/// <summary>
		/// Gets a value indicating whether to use desktop image capture or element image capture for the flavor.
		/// </summary>
		/// <value>
		/// True to desktop image capture, false to element image capture
		/// </value>
		public virtual bool UseDesktopImageCapture
		{ get { return false; } }
		
	    /// <summary>
		/// The attribute that uniquely identifies the element (Name, Handle etc).
		/// <para>null if not supported.</para>
		/// </summary>
        /// <value>
        /// The name of the uid.
        /// </value>
		public virtual string UidAttributeName
		{ get { return null; } }


	    /// <summary>
        /// Gets or sets a value indicating whether this flavor is enabled.
        /// </summary>
        public bool Enabled { get; set; } = true;
        
        /// <summary>
        /// Determines whether this flavor inherits from some other flavor, as specified
        /// by its name.
        /// </summary>
        /// <param name="flavorName">Name of the flavor.</param>
        public bool InheritsFrom(string flavorName)
        {
	        if (Name == flavorName)
	        {
		        return true;
	        }
	        if (BaseFlavorName == null)
	        {
		        return false;
	        }
	        BindBaseFlavorName();
	        return baseFlavor.InheritsFrom(flavorName);
        }

		/// <summary>
		/// Returns the display name of the flavor.
		/// </summary>
		public override string ToString()
		{
			return DisplayName;
		}

		internal void BindBaseFlavorName()
		{
			if (baseFlavor == null && BaseFlavorName != null)
			{
				baseFlavor = ElementEngine.Instance.Flavors[BaseFlavorName];
				// subscribe to the GlueRuleRegistered event of the baseFlavor
				baseFlavor.GlueRuleRegistered += baseFlavor_GlueRuleRegistered;
				// copy all present glue rules of the baseFlavor
				foreach (LineageGlueRule baseRule in baseFlavor.GlueRules)
				{
					Register(baseRule);
				}
			}
		}

	    internal void Register(LineageGlueRule rule)
	    {
		    foreach (LineageGlueRule r in rules)
		    {
			    if (rule.Name == r.Name)
			    {
				    throw new RanorexCoreException("A rule named '" + rule.Name + "' is " +
				                                   "already registered for flavor '" + Name + "'.");
			    }
		    }
		    rules.Add(rule);
		    rulesSorted = false;

		    OnGlueRuleRegistered(new GlueRuleRegisteredEventArgs(rule));
	    }

	    internal void SortGlueRules()
	    {
		    if (!rulesSorted)
		    {
			    var nameNodeDict = new Dictionary<string, TopoNode>();
			    foreach (LineageGlueRule glr in rules)
			    {
				    var node = new TopoNode(glr);
				    nameNodeDict.Add(node.RuleName, node);
			    }
			    foreach (TopoNode node in nameNodeDict.Values)
			    {
				    for (int i = node.Incoming.Count - 1; i >= 0; i--)
				    {
					    string ruleName = node.Incoming[i];
					    TopoNode other;
					    if (nameNodeDict.TryGetValue(ruleName, out other))
					    {
						    if (!other.Outgoing.Contains(node.RuleName))
						    {
							    other.Outgoing.Add(node.RuleName);
						    }
					    }
					    else
					    {
						    string ruleNameLocal = ruleName;
						    logger.Error(() => string.Format("Incoming rule '{0}' does not exist in flavor '{1}'.", 
						                                     ruleNameLocal, DisplayName));
						    node.Incoming.RemoveAt(i);
					    }
				    }
				    for (int i = node.Outgoing.Count - 1; i >= 0; i--)
				    {
					    string ruleName = node.Outgoing[i];
					    TopoNode other;
					    if (nameNodeDict.TryGetValue(ruleName, out other))
					    {
						    if (!other.Incoming.Contains(node.RuleName))
						    {
							    other.Incoming.Add(node.RuleName);
						    }
					    }
					    else
					    {
						    string ruleNameLocal = ruleName;
						    logger.Error(() => string.Format("Outgoing rule '{0}' does not exist in flavor '{1}'.",
						                                     ruleNameLocal, DisplayName));
						    node.Outgoing.RemoveAt(i);
					    }
				    }
			    }

			    // perform the Kahn algorithm

			    var result = new LinkedList<TopoNode>();
			    var toProcess = new LinkedList<TopoNode>();

			    // first, scan for nodes without incoming nodes
			    foreach (TopoNode node in nameNodeDict.Values)
			    {
				    if (node.Incoming.Count == 0)
				    {
					    toProcess.AddLast(node);
				    }
			    }
			    while (toProcess.Count > 0)
			    {
				    TopoNode node = toProcess.First.Value;
				    toProcess.RemoveFirst();
				    result.AddLast(node);
				    foreach (string ruleName in node.Outgoing)
				    {
					    TopoNode other = nameNodeDict[ruleName];
					    other.Incoming.Remove(node.RuleName);
					    if (other.Incoming.Count == 0)
					    {
						    toProcess.AddLast(other);
					    }
				    }
				    node.Outgoing.Clear();
			    }
			    // if there are still nodes left, there's a cycle
			    foreach (TopoNode node in nameNodeDict.Values)
			    {
				    if (node.Incoming.Count + node.Outgoing.Count > 0)
				    {
					    throw new RanorexCoreException("A dependency cycle has been detected in glue rules for flavor "
					                                   + "'" + Name + "' while processing rule '" +
					                                   node.RuleName + "'.");
				    }
			    }

			    rules.Clear();
			    foreach (TopoNode node in result)
			    {
				    rules.Add(node.Rule);
			    }
			    rulesSorted = true;
		    }
	    }


		/// <summary>
		/// Called when [glue rule registered].
		/// </summary>
		/// <param name="args">The <see cref="Ranorex.Core.GlueRuleRegisteredEventArgs"/> instance containing the event data.</param>
		protected virtual void OnGlueRuleRegistered(GlueRuleRegisteredEventArgs args)
		{
			var handler = GlueRuleRegistered;
			if (handler != null) {
				handler(this, args);
			}
		}

		private void baseFlavor_GlueRuleRegistered(object sender, GlueRuleRegisteredEventArgs args)
		{
			Register(args.GlueRule);
		}

		sealed class TopoNode
		{
			public TopoNode(LineageGlueRule rule)
			{
				this.Rule = rule;
				this.RuleName = rule.Name;
				Incoming.AddRange(rule.After);
				Outgoing.AddRange(rule.Before);
			}

			public readonly LineageGlueRule Rule;
			public readonly string RuleName;
			public readonly List<string> Incoming = new List<string>();

			public readonly List<string> Outgoing = new List<string>();
		}


    }
}
