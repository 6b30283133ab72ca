using System;
using System.Collections.Generic;
using Ranorex.Common.Validation;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Path
{
    /// <summary>
    /// Defines the options for path building from configuration
    /// </summary>
    public class PathBuildOptions
    {
        #region Factory Methods for Configuration Handling

        public PathBuildOptions()
        {
        }
        private Dictionary<string, int> capCost = new Dictionary<string, int>();
        public Dictionary<string, int> CapCost { get { return capCost; } set { capCost = value ?? throw new ArgumentNullException(nameof(value)); } }

        /// <summary>
        /// Returns the defaults for path build options available in the configuration
        /// </summary>
        /// <param name="cfg">The configuration containing the path build options</param>
        /// <returns>An object that contains all the saved path build options</returns>
        public static PathBuildOptions CreateFromConfig(Configuration cfg)
        {
            return CreateFromXmlNode(cfg.Get<XmlNode>(cfg.RxPath.PathBuildOptionsKey));
        }



        /// <summary>
        /// Creates PathBuildOptions with the default values
        /// </summary>
        /// <returns>Default PathBuildOptions</returns>
        public static PathBuildOptions CreateFromDefaults()
        {
            return CreateFromXmlNode((XmlNode)Configuration.GlobalDefaults[Configuration.GlobalDefaults.RxPath.PathBuildOptionsKey]);
        }

        /// <summary>
        /// Writes the options to a configuration object.
        /// The configuration object itself must be saved afterwards to persist the new values (Configuration.Current.Save())
        /// </summary>
        /// <param name="cfg">The configuration to store the options in.</param>
        public void SetToConfig(Configuration cfg)
        {
            XmlNode node = ToXmlNode();
            cfg[cfg.RxPath.PathBuildOptionsKey] = node;
        }

        /// <summary>
        /// Validates a node. Should be called before node is cached in configuration.
        /// </summary>
        /// <param name="value">must be <see cref="XmlNode"/>.</param>
        internal static object CheckXml(object value)
        {
            value.CheckNotNull(nameof(value));
            var node = (XmlNode)value;
            var key = Configuration.GlobalDefaults.RxPath.PathBuildOptionsKey;
            void checkKey(string attrKey, Action check)
            {
                try
                {
                    check();
                }
                catch (KeyNotFoundException ex)
                {
                    throw new KeyNotFoundException(String.Format(CoreResources.PathBuildOptionsKeyNotFound, key, attrKey), ex);
                }
            }
            // check quantile
            void checkNumAttrib(string attrKey, double min, double max = double.MaxValue)
            {
                checkKey(attrKey, () => node.Get<double>(attrKey).CheckInRange(min, max, $"{key}.{attrKey}"));
            }
            checkNumAttrib("q", 0, 1);
            checkNumAttrib("kcap", 0, 1);
            checkNumAttrib("ksib", 0);
            checkNumAttrib("kattr", 0, 1);
            checkKey("defcapcost", () => node.Get<int>("defcapcost"));

            foreach (XmlNode cn in node.Children)
            {
                if (cn.Name == "cap")
                    checkKey(cn.Name + ".cost", () => cn.Get<int>("cost"));
                else
                    throw new FormatException($"Unrecognized element {cn.Name} in {key}.");
            }
            return value;
        }
        #endregion

        internal int CostQuantileAsPercent { get { return (int)((1 - CostQuantile) * 100); } }

        static PathBuildOptions CreateFromXmlNode(XmlNode node)
        {
            var result = new PathBuildOptions()
            {
                CostQuantile = node.Get<double>("q"),
                CapCostFactor = node.Get<double>("kcap"),
                SiblingCostFactor = node.Get<double>("ksib"),
                AttributeCostFactor = node.Get<double>("kattr"),
                DefaultCapCost = node.Get<int>("defcapcost")
            };
            result.capCost.Clear();
            foreach (XmlNode cn in node.Children)
                if (cn.Name == "cap")
                {
                    result.capCost[cn["name"]] = cn.Get<int>("cost");
                }

            return result;
        }

        XmlNode ToXmlNode()
        {
            var result = new XmlNode("pathbuildoptions")
            {
                ["q"] = ValueConverter.ToString(CostQuantile),
                ["kcap"] = ValueConverter.ToString(CapCostFactor),
                ["ksib"] = ValueConverter.ToString(SiblingCostFactor),
                ["kattr"] = ValueConverter.ToString(AttributeCostFactor),
                ["defcapcost"] = ValueConverter.ToString(DefaultCapCost)
            };
            foreach (var costKvp in capCost)
            {
                var capNode = result.AddElement("cap");
                capNode["name"] = costKvp.Key;
                capNode["cost"] = ValueConverter.ToString(costKvp.Value);
            }
            return result;
        }

        /// <summary>
        /// Gets or sets the percentile value, where <c>1 - value</c> is the probability that the
        /// longest meaningful path depth is reached. <c>1.0</c> gives the longest path regardless of uniqueness
        /// while <c>0.0</c> gives you the deepest unique path, that does not contain unnecessary nodes.
        /// </summary>
        /// <value>The between 0.0 - 1.0</value>
        public double CostQuantile { get; set; } = 0.5;

        /// <summary>
        /// Gets or sets the cost factor used for boosting the number of capabilities.
        /// </summary>
        public double CapCostFactor { get; set; } = 1.0;

        /// <summary>
        /// Gets or sets the sibling cost factor.
        /// </summary>
        public double SiblingCostFactor { get; set; } = 10.0;

        /// <summary>
        /// Gets or sets the attribute cost factor.
        /// </summary>
        public double AttributeCostFactor { get; set; } = 0.5;

        /// <summary>
        /// Gets or sets the default capability cost.
        /// </summary>
        public int DefaultCapCost { get; set; } = 20;

    }
}
