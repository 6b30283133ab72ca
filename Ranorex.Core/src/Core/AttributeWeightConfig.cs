using NLog;
using Ranorex.Libs.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace Ranorex.Core
{
    /// <summary>
    /// This class represents the singleton object that holds all inidvidual attribute weight rules.
    /// </summary>
    /// <seealso cref="WeightRule"/>
    /// <seealso cref="WeightRuleCondition"/>
    /// <seealso cref="AttributeDescriptor"/>
    public class AttributeWeightConfig
    {
        /// <summary>
        /// Holds the configured rules plus two lookups derived from them. The lookups must be
        /// rebuilt whenever the rules change.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Gets the singleton instance of the attribute weight config.
        /// </summary>
        public static AttributeWeightConfig Instance { get; } = new AttributeWeightConfig();

        /// <summary>
        /// These are the rules whose Capability is the dynamic capability name.
        /// DynamicAttributeWeightRulesApplyTo checks them.
        /// </summary>
        private readonly List<WeightRule> dynAttrRules = new List<WeightRule>();
        /// <summary>
        /// The key is "Capability#Attribute" and is compared ordinally and case-sensitively. Each
        /// list keeps the rules in configuration order.
        /// </summary>
        private readonly Dictionary<string, List<WeightRule>> attrRuleMap = new Dictionary<string, List<WeightRule>>();

        private AttributeWeightConfig()
        {
        }

        private IList<WeightRule> rules = new List<WeightRule>();

        /// <summary>
        /// Gets or sets the enumerable collection of weight rules that are currently configured.
        /// </summary>
        public IList<WeightRule> Rules
        {
            get { return this.rules; }
            // Assigning the list persists it and rebuilds the lookups. Changes made to the list
            // returned by the getter take effect only after CommitToConfig.
            set
            {
                this.rules = value;
                this.CommitToConfig();
            }
        }

        /// <summary>
        /// Represents a single weight rule that specifies a set of conditions which, when met, lead to a new weight for the desired attribute.
        /// </summary>
        public class WeightRule
        {
            /// <summary>
            /// Gets/Sets the name of this weight rule.
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the name of the capability this weight rule governs. The name must be provided in exactly same case as it is defined.
            /// </summary>
            public string Capability { get; set; }

            /// <summary>
            /// Gets or sets the name of the attribute of the <see cref="Capability"/> this weight rule governs. The name must be provided in exactly same case as it is defined.
            /// </summary>
            public string Attribute { get; set; }

            /// <summary>
            /// Gets or sets the weight value used for attribute when all conditions of this rule apply.
            /// </summary>
            public int SetWeight { get; set; }

            /// <summary>
            /// Gets or sets the logical operator applied when multiple conditions exist. 
            /// <see cref="BooleanOperator.And"/>  means conditions all need to be fulfilled for this rule to apply.
            /// <see cref="BooleanOperator.Or"/>   means any condition can be fulfilled for this rule to apply.
            /// </summary>
            public BooleanOperator ConditionsOperator { get; set; }

            /// <summary>
            /// Gets the collection of conditions that must be met for this rule to apply.
            /// </summary>
            public readonly List<WeightRuleCondition> Conditions;

            /// <summary>
            /// Gets/Sets whether this rule is enabled or disabled for weight resolution.
            /// </summary>
            public bool Enabled { get; set; }

            private const string DefaultName = "Unnamed Rule";

            /// <summary>
            /// Creates a weight rule from its XML representation.
            /// </summary>
            /// <param name="node">The XML node holding the rule.</param>
            public WeightRule(XmlNode node)
            {
                Capability = node["capability"];
                Attribute = node["attribute"];
                // A non-numeric "setweight" value throws FormatException.
                SetWeight = Convert.ToInt32(node["setweight"]);

                // The operator defaults to "and" and is parsed ignoring case. An unknown name
                // throws ArgumentException.
                ConditionsOperator = (BooleanOperator)
                    Enum.Parse(typeof (BooleanOperator),
                        AttrOrDefault(node, "conditionsoperator", "and"), true);
                // A missing name becomes "Unnamed Rule", and a missing "enabled" attribute means
                // enabled.
                Name = node.Get("name", DefaultName);
                Enabled = node.Get("enabled", true);

                var conditions = new List<WeightRuleCondition>();

                foreach (var conditionNode in node.GetChildren("condition"))
                {
                    conditions.Add(new WeightRuleCondition(conditionNode));
                }

                Conditions = conditions;
            }

            /// <summary>
            /// A constructor for convenience.
            /// </summary>
            /// <param name="name">The name of the rule.</param>
            /// <param name="cap">The name of the capability, must be in same case as Capability name to be defined.</param>
            /// <param name="attribute">The name of the attribute, must be in same case as Attribute name to be defined.</param>
            /// <param name="setWeight">The value for setting the attribute's weight.</param>
            /// <param name="condOperator">The logical operator which is applied.</param>
            public WeightRule(string name, string cap, string attribute, int setWeight, BooleanOperator condOperator)
            {
                Name = name;
                Capability = cap;
                Attribute = attribute;
                SetWeight = setWeight;
                ConditionsOperator = condOperator;
                // Enabled is not set here and stays false, so AppliesTo returns false until the
                // rule is enabled.
                Conditions = new List<WeightRuleCondition>();
            }

            /// <summary>
            /// Creates the XML representation of this rule.
            /// </summary>
            /// <returns>The XML node holding the rule.</returns>
            public Libs.Xml.XmlNode ToXmlNode()
            {
                var ruleNode = new Libs.Xml.XmlNode(XmlNodeType.Element, "rule", null)
                {
                    ["name"] = Name.Trim(),
                    ["enabled"] = ValueConverter.ToString(Enabled),
                    ["capability"] = Capability,
                    ["attribute"] = Attribute,
                    ["setweight"] = SetWeight.ToString(),
                    ["conditionsoperator"] = ConditionsOperator.ToString().ToLowerInvariant()
                };

                foreach (var condition in Conditions)
                {
                    ruleNode.AddChild(condition.ToXmlNode());
                }

                return ruleNode;
            }

            /// <summary>
            /// Checks whether all conditions of this rule are fulfilled for the provided element, and this rule is enabled.
            /// Sets the weight of the weight resolve event corresponding to this rule.
            /// </summary>
            public void Execute(object sender, AttributeDescriptor.WeightResolvingEventArgs e)
            {
                // A rule only ever overwrites the weight. When several rules share a key, the last
                // one that applies decides.
                if (AppliesTo(e.Element))
                {
                    e.Weight = SetWeight;
                }
            }

            /// <summary>
            /// Checks whether all conditions of this rule are fulfilled for the provided element, and rule is enabled for weight resolution.
            /// </summary>
            /// <param name="element">The element to whose attributes this rule applies.</param>
            /// <returns>true when this rule applies to em>element</em> and it's attribute weights.</returns>
            public bool AppliesTo(Element element)
            {
                return Enabled && ConditionsFulfilled(element);
            }

            /// <summary>
            /// Checks whether all conditions of this rule are fulfilled for the provided element.
            /// </summary>
            public bool ConditionsFulfilled(Element element)
            {
                // A rule without conditions applies whichever operator is set.
                if (Conditions.Count == 0) return true;

                // Or stops at the first fulfilled condition and And at the first failed one. After
                // the loop, Or means none matched and And means all matched.
                foreach (var c in Conditions)
                {
                    if (c.Execute(element))
                    {
                        if (ConditionsOperator == BooleanOperator.Or)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (ConditionsOperator == BooleanOperator.And)
                        {
                            return false;
                        }
                    }
                }

                if (ConditionsOperator == BooleanOperator.Or)
                    return false;

                return true;
            }

            /// <summary>
            /// Creates and returns an object which holds exactly the same properties as this weight rule.
            /// Used for creating a copy of an existing rule for customization.
            /// </summary>
            /// <returns>A copy of the current weight rule.</returns>
            public WeightRule Clone()
            {
                // The copy goes through XML, so the conditions are new objects and their regexes
                // are rebuilt.
                return new WeightRule(ToXmlNode());
            }

            /// <summary>
            /// Specifies the AND and OR logical operations.
            /// </summary>
            public enum BooleanOperator
            {
                And = 0,
                Or = 1
            }
        }

        /// <summary>
        /// Represents a condition that can be part of an <see cref="WeightRule"/>.
        /// </summary>
        public class WeightRuleCondition
        {
            /// <summary>
            /// Must be one of the special keywords "parent", "toplevel", "top", or "self".
            /// </summary>
            public string Source { get; set; }

            /// <summary>
            /// The name of the attribute of the element specified in <see cref="Source"/> to evaluate for this condition.
            /// </summary>
            public string Attribute { get; set; }

            /// <summary>
            /// The match object to compare the attribute value against.
            /// </summary>
            public Regex Match { get; set; }

            /// <summary>
            /// Set this to true if the evaluation result should be negated.
            /// </summary>
            public readonly bool Negate;

            /// <summary>
            /// Creates a condition from its XML representation.
            /// </summary>
            /// <param name="node">The XML node holding the condition.</param>
            public WeightRuleCondition(XmlNode node)
            {
                // The source defaults to "self".
                Source = AttrOrDefault(node, "source", "self");
                Attribute = node["attribute"];

                var matchString = AttrOrDefault(node, "match", null);
                if (matchString != null)
                {
                    // Without a "match" attribute, Match stays null and is handled as a null
                    // comparison in Execute.
                    Match = new Regex(matchString, RegexOptions.Compiled);
                }

                // The default is false. The bool converter accepts "true" and "false" in any case
                // and throws on other text.
                Negate = (bool)TypeDescriptor.GetConverter(typeof(bool))
                    .ConvertFromString(AttrOrDefault(node, "negate", "false"));
            }

            public WeightRuleCondition(string source, string attribute, Regex match, bool negate)
            {
                Source = source;
                Attribute = attribute;
                Match = match;
                Negate = negate;
            }

            public bool Execute(Element element)
            {
                bool val = false;
                Element elementToTest = null;
                // An unknown Source leaves elementToTest null, so the result is just Negate.
                if (Source == "self") elementToTest = element;
                else if (Source == "parent") elementToTest = element.Parent;
                else if (Source == "toplevel" || Source == "top")
                {
                    // This walks up from the parent and stops below the first Host ancestor, so
                    // the result is the ancestor directly under the host. It is null when the
                    // parent is missing or is the host.
                    var visitor = element.Parent;
                    while (visitor != null && visitor.Role != Role.Host)
                    {
                        elementToTest = visitor;
                        visitor = visitor.Parent;
                    }
                }

                if (elementToTest != null)
                {
                    var attr = elementToTest.GetAttributeValue(Attribute);
                    // With a null on either side, the condition holds only when both the value and
                    // Match are null.
                    if (attr == null || Match == null)
                        val = attr == Match;
                    else
                    {
                        // The value is turned into a string first. IsMatch is unanchored, so the
                        // pattern "OK" also matches "Cancel OK".
                        var lval = ValueConverter.ToString(attr);
                        val = Match.IsMatch(lval);
                    }
                }
                // Negate flips every outcome, including the case where no element to test was
                // found.
                return val ^ Negate;
            }

            internal XmlNode ToXmlNode()
            {
                var conditionNode = new Libs.Xml.XmlNode(XmlNodeType.Element, "condition", null)
                {
                    ["source"] = Source,
                    ["attribute"] = Attribute,
                    ["negate"] = ValueConverter.ToString(Negate)
                };
                if (Match != null)
                    conditionNode["match"] = Match.ToString();
                return conditionNode;
            }
        }

        /// <summary>
        /// Creates the reference node which can later be assigned to the config as
        /// an Xml tree with all defined weight rules between references as nodes.
        /// </summary>
        /// <returns>A complete reference node with all weight rules as child nodes.</returns>
        private XmlNode ToXmlNode()
        {
            var config = new Libs.Xml.XmlNode(XmlNodeType.Element, "rxpathweights", null);

            foreach (WeightRule rule in Rules)
            {
                config.AddChild(rule.ToXmlNode());
            }
            return config;
        }

        /// <summary>
        /// Commits the weight rule information to the underlying data storage.
        /// </summary>
        public void CommitToConfig()
        {
            // Storing first and rebuilding afterwards keeps the lookups in line with the persisted
            // rules.
            Configuration.Current["rxpath.weights"] = this.ToXmlNode();
            RebuildRuleLookup();
        }

        /// <summary>
        /// Loads the weight rules from the current configuration and hooks them into weight resolution.
        /// </summary>
        public void Setup()
        {
            // Unsubscribing first keeps repeated Setup calls from registering the global handler
            // twice.
            AttributeDescriptor.GlobalWeightResolving -= AttributeDescriptor_GlobalWeightResolving;

            UpdateFromXmlConfig(Configuration.Current);
            logger.Info(() => "Loaded " + rules.Count + " weight rules.");
            AttributeDescriptor.GlobalWeightResolving += AttributeDescriptor_GlobalWeightResolving;
            Configuration.ConfigurationFileChanged.Subscribe(ConfigChanged);
        }

        /// <summary>
        /// Indicates whether any rules exist that apply to dynamic attributes.
        /// </summary>
        public bool DynamicAttributeWeightRulesApplyTo(Element element)
        {
            foreach (var rule in dynAttrRules)
            {
                if (rule.AppliesTo(element)) return true;
            }
            return false;
        }

        /// <summary>
        /// Updates the object's weight rule collection with information from 
        /// the specified XML configuration object.
        /// </summary>
        /// <exception cref="ArgumentException">Invalid configuration elements in the configuration object.</exception>
        /// <param name="cfg">The XML configuration object</param>
        public void UpdateFromXmlConfig(Configuration cfg)
        {
            // The rules are cleared before reading. If a rule node throws, the list stays partly
            // filled and the lookups are not rebuilt.
            rules.Clear();
            var configSection = cfg.Get<XmlNode>("rxpath.weights");
            foreach (var ruleNode in configSection.GetChildren("rule"))
            {
                var rule = new WeightRule(ruleNode);
                rules.Add(rule);
            }
            RebuildRuleLookup();
        }

        static string AttrOrDefault(XmlNode node, string name, string def)
        {
            return node.HasAttribute(name) ? node[name] : def;
        }

        private void AttributeDescriptor_GlobalWeightResolving(object sender, AttributeDescriptor.WeightResolvingEventArgs e)
        {
            var ad = e.Descriptor;
            // The key must be built exactly as in RebuildRuleLookup, or no rule will be found.
            var capName = ad.Container.Name;
            var attrName = ad.Name;
            List<WeightRule> rules;
            // Rules run in configuration order, and each applying rule overwrites the weight set
            // by the one before it.
            if (attrRuleMap.TryGetValue(capName + "#" + attrName, out rules)) {
                foreach (var rule in rules) {
                    rule.Execute(sender, e);
                }
            }
        }

        private void ConfigChanged(object sender, EventArgs e)
        {
            UpdateFromXmlConfig(Configuration.Current);
        }

        private void RebuildRuleLookup()
        {
            dynAttrRules.Clear();
            attrRuleMap.Clear();
            foreach (var rule in rules) {
                // Dynamic-attribute rules also go into the key map, so they can change weights as
                // well as gate dynamic attributes.
                if (rule.Capability == Capability.DynamicCapabilityName)
                    dynAttrRules.Add(rule);
                var key = rule.Capability + "#" + rule.Attribute;
                List<WeightRule> list;
                if (!attrRuleMap.TryGetValue(key, out list))
                    attrRuleMap[key] = list = new List<WeightRule>();
                list.Add(rule);
            }
        }
    }
}
