using System;
using System.Collections.Generic;
using Ranorex.Libs;

namespace Ranorex.Core
{
	/// <summary>
	/// A <see cref="Plugin"/> that defines a set of flavors.
	/// Use this class as a base class for creating your own flavor plugin.
	/// </summary>
	public abstract class FlavorPlugin : Plugin
	{
		/// <summary>
		/// Creates a new instance of the Flavor plugin.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="description"></param>
		/// <param name="url">The online help link to this plugin.</param>
		/// <param name="capabilites"></param>
		/// <param name="flavors"></param>
		/// <param name="glueRules"></param>
		/// <param name="adapterTypes"></param>
		protected FlavorPlugin(string name, string description, string url,
		                       IList<Capability> capabilites, IList<Flavor> flavors,
		                       IList<LineageGlueRule> glueRules, 
		                       IList<KeyValuePair<string, Type>> adapterTypes)
			: this(name, description, url, capabilites, flavors, glueRules, adapterTypes, new Configuration.CustomConfigurationParam[] {})
		{ }
		
		/// <summary>
		/// Creates a new instance of the Flavor plugin.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="description"></param>
		/// <param name="url">The online help link to this plugin.</param>
		/// <param name="capabilites"></param>
		/// <param name="flavors"></param>
		/// <param name="glueRules"></param>
		/// <param name="adapterTypes"></param>
        /// <param name="configurationParams"></param>
        protected FlavorPlugin(string name, string description, string url,
		                       IList<Capability> capabilites, IList<Flavor> flavors,
		                       IList<LineageGlueRule> glueRules, 
		                       IList<KeyValuePair<string, Type>> adapterTypes,
		                       IList<Configuration.CustomConfigurationParam> configurationParams)
			: base(name, description, url)
		{
			if (capabilites == null) throw new ArgumentNullException("capabilites");
			if (flavors == null) throw new ArgumentNullException("flavors");
			if (glueRules == null) throw new ArgumentNullException("glueRules");
			if (adapterTypes == null) throw new ArgumentNullException("adapterTypes");
            if (configurationParams == null)
                throw new ArgumentNullException("configurationParams");

            this.capabilites = new ReadOnlyListWrapper<Capability>(capabilites);
			this.flavors = new ReadOnlyListWrapper<Flavor>(flavors);
			this.glueRules = new ReadOnlyListWrapper<LineageGlueRule>(glueRules);
			this.adapterTypes = new ReadOnlyListWrapper<KeyValuePair<string, Type>>(adapterTypes);
			this.configurationParams = new ReadOnlyListWrapper<Configuration.CustomConfigurationParam>(configurationParams);
		}
		
		/// <summary>
		/// The capabilties defined by this plugin.
		/// </summary>
		public IList<Capability> Capabilites { get { return capabilites; } }

		/// <summary>
		/// The flavors defined by this plugin.
		/// </summary>
		public IList<Flavor> Flavors { get { return flavors; } }

		/// <summary>
		/// The glue rules defined by this plugin.
		/// </summary>
		public IList<LineageGlueRule> GlueRules { get { return glueRules; } }
		
     	/// <summary>
     	/// Custom adapters of this plugin.
     	/// </summary>
		public IList<KeyValuePair<string, Type>> AdapterTypes { get { return adapterTypes; } }

        /// <summary>
        /// Custom conifguration params of this plugin.
        /// </summary>
        public IList<Core.Configuration.CustomConfigurationParam> ConfigurationParams { get { return configurationParams; } }

        /// <summary>
        /// Returns a list of the names of all additional flavors required by the glue rules.
        /// That is, all flavor names that are specified by the glue rules of this plugin,
        /// but that are not part of this plugin. (Note that one glue rule, a combined glue rule to be precise,
        /// may specify the same flavor as its source and as its output flavor.)
        /// </summary>
        public IList<string> RequiredFlavorNames
        {
        	get {
        		var requiredFlavorNames = new List<string>();
        		foreach (var glueRule in GlueRules) {
        			AddRequiredFlavorName(requiredFlavorNames, glueRule.SourceFlavorName);
                    AddRequiredFlavorName(requiredFlavorNames, glueRule.OutputFlavorName);
        		}
        		requiredFlavorNames.Remove(Name);
        		return requiredFlavorNames;
        	}
        }
        
        /// <summary>
        /// Optionally provides controls for the GUI interface.
        /// </summary>
        public virtual IList<IPluginControl> PluginControls
        {
        	get { return new IPluginControl[] {}; }
        }

		internal bool Enabled {
			get {
				foreach (var flav in flavors) {
					if (!flav.Enabled) {
						return false;
					}
				}
				return true;
			}
			set {
				foreach (var flav in flavors) {
					flav.Enabled = value;
				}
			}
		}

		private void AddRequiredFlavorName(IList<string> requiredFlavorNames, string name)
		{
			if (!string.IsNullOrEmpty(name) && !name.Equals(Name)) {
				if (!requiredFlavorNames.Contains(name))
					requiredFlavorNames.Add(name);
			}
		}

		/// <inheritdoc/>
		public override void Initialize()
		{
			base.Initialize();
			// register flavors first so that flavors are available for missing
			// rule requirements (that are combined 'from base-flavor' rules)
			foreach (var flavor in flavors) {
				ElementEngine.Instance.Register(flavor);
			}
			foreach (var capability in capabilites)
			{
				if (!IsAdapterTypeMapped((CaseInsensitiveString)capability.Name))
				{
					throw new RanorexException("No adapter mapping defined for capability '" + capability + "'.");
				}
				ElementEngine.Instance.Register(capability);
			}
			foreach (var rule in glueRules) {
				ElementEngine.Instance.Register(rule);
			}
			foreach (var candidate in adapterTypes) {
				ElementEngine.Instance.Register(candidate.Key, candidate.Value);
			}
			foreach (var configurationParam in configurationParams) {
				Configuration.Register(configurationParam);
			}
		}
		
        private bool IsAdapterTypeMapped(CaseInsensitiveString capName)
        {
        	foreach (var candidate in adapterTypes) {
        		if (capName == (CaseInsensitiveString)candidate.Key) {
        			return true;
        		}
        	}
        	return false;
        }
        
		readonly IList<Capability> capabilites;
		readonly IList<Flavor> flavors;
		readonly IList<LineageGlueRule> glueRules;
		readonly IList<KeyValuePair<string, Type>> adapterTypes;
		private readonly IList<Configuration.CustomConfigurationParam> configurationParams;
    }
}
