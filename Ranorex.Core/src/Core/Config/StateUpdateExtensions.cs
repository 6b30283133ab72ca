/*
 * Extension methods on Locked<ConfigState> that read and change a configuration's parameters, its
 * late-bound XML nodes and its weakly held child configurations. Each method works inside a using
 * block on Access(), so the state stays locked until the block ends. Methods that take two states
 * lock the receiver first and the other state second. Values come in from another state, from a
 * name-to-text dictionary, or from an XML node filtered by ConfigSections, and leave through
 * ToXmlNode. An XML child that names no known parameter is kept as a late-bound node until
 * AddParam registers a parameter of that name, which then takes its value from that node.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Ranorex.Common.Threading;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;

using static Ranorex.Core.Configuration;

namespace Ranorex.Core.Config
{
    [SuppressMessage("Ranorex", "RX1031:WrapMethodExceptionDetector", Justification = "Known benign issue.")]
    internal static class StateUpdateExtensions
    {
        /// <summary>
        /// Copies each parameter value of newState into the same-named parameter of currentState. A
        /// parameter that is already dirty in currentState is kept unless overrideDirtyValues is
        /// true. setDirty decides whether the copied values mark their targets as changed.
        /// Late-bound nodes of newState are copied over and replace entries with the same key.
        /// </summary>
        public static void Update(
                this Locked<ConfigState> currentState,
                Locked<ConfigState> newState,
                bool overrideDirtyValues,
                bool setDirty)
        {
            using (var current = currentState.Access())
            {
                using (var newValue = newState.Access())
                {
                    foreach (var config in newValue.Value.configParams.Values)
                    {
                        // The dictionary indexer throws KeyNotFoundException when newState holds a
                        // parameter that currentState lacks, so both states must share the same
                        // parameter names.
                        var currentConfig = current.Value.configParams[config.Name];
                        if (overrideDirtyValues || !currentConfig.Dirty)
                        {
                            currentConfig.SetValue(config.Value, setDirty);
                        }
                    }

                    foreach (var node in newValue.Value.lateBoundValues)
                        current.Value.lateBoundValues[node.Key] = node.Value;
                }
            }
        }

        /// <summary>
        /// Applies name/text pairs through SetFromString, which parses the text to the parameter's
        /// type and marks the parameter dirty when its value changes. An unknown name throws, but
        /// the entries handled before it keep their new values.
        /// </summary>
        public static void Update(this Locked<ConfigState> state, Dictionary<string, string> dict)
        {
            using (var current = state.Access())
            {
                foreach (var entry in dict)
                {
                    var name = (CaseInsensitiveString)entry.Key;
                    if (current.Value.configParams.TryGetValue(name, out var cfg))
                    {
                        cfg.SetFromString(entry.Value);
                    }
                    else
                    {
                        throw new RanorexException("Configuration parameter '" + name + "' does not exist.");
                    }
                }
            }
        }

        /// <summary>
        /// Loads parameter values from the child elements of node; each element name is a parameter
        /// name. With Solution, local parameters are skipped and unknown names become late-bound
        /// nodes. With Local, only existing local parameters are updated and unknown names are
        /// dropped. With All, every child is applied. SetFromXml does not set the dirty flag.
        /// </summary>
        public static void Update(this Locked<ConfigState> state, XmlNode node, ConfigSections sectionsToUpdate)
        {
            using (var current = state.Access())
            {
                foreach (var child in node.Children)
                {
                    ConfigurationParam param = null;
                    current.Value.configParams.TryGetValue(child.Name, out param);

                    // Example: a child named after a parameter with Local true is ignored under
                    // Solution but applied under Local and All.
                    if ((sectionsToUpdate == ConfigSections.Solution) && param != null && param.Local)
                        continue;

                    if ((sectionsToUpdate == ConfigSections.Local) && (param == null || !param.Local))
                        continue;

                    if (param != null)
                    {
                        param.SetFromXml(child);
                    }
                    else
                    {
                        // A later element with the same name replaces the earlier stored node.
                        current.Value.lateBoundValues[child.Name] = child;
                    }
                }
            }
        }

        /// <summary>
        /// Merges the config parameters of two existing <see cref="Configuration"/> objects. If the same
        /// parameters already exists, do nothing.
        /// </summary>
        public static void AddNonExisting(this Locked<ConfigState> currentState, Locked<ConfigState> newState)
        {
            using (var current = currentState.Access())
            {
                using (var newValue = newState.Access())
                {
                    foreach (var pair in newValue.Value.configParams)
                    {
                        if (!current.Value.configParams.ContainsKey(pair.Key))
                        {
                            // The clone carries the value, dirty flag and dirtyIfEqualValue, so
                            // the two configurations do not share parameter objects.
                            current.Value.configParams[pair.Key] = pair.Value.Clone();
                        }
                    }
                }
            }
        }

        public static void ClearDirty(this Locked<ConfigState> state)
        {
            using (var current = state.Access())
            {
                // Only the flags are reset; the values stay as they are.
                var dirtyParams = current.Value.configParams.Values.Where(p => p.Dirty).ToList();
                foreach (var config in dirtyParams)
                    config.ClearDirty();
            }
        }

        /// <summary>
        /// Replaces or adds in self a clone of every parameter that is dirty in other, keeping its
        /// value and dirty flag. Parameters that are not dirty in other are left untouched.
        /// </summary>
        public static void CopyDirtyFrom(this Locked<ConfigState> self, Locked<ConfigState> other)
        {
            using (var current = self.Access())
            {
                using (var newValue = other.Access())
                {
                    var dirtyParams = newValue.Value.configParams.Values.Where(param => param.Dirty);
                    foreach (var param in dirtyParams)
                    {
                        current.Value.configParams[param.Name] = param.Clone();
                    }
                }
            }
        }

        public static bool Get(this Locked<ConfigState> state, CaseInsensitiveString name, out Object value)
        {
            using (var current = state.Access())
            {
                if (current.Value.configParams.TryGetValue(name, out var cfg))
                {
                    value = cfg.Value;
                    return true;
                }
                else
                {
                    value = null;
                    return false;
                }
            }
        }

        /// <summary>
        /// Setting through Value converts and checks the value and marks the parameter dirty when
        /// it changes. A missing name returns false instead of throwing.
        /// </summary>
        public static bool Set(this Locked<ConfigState> state, CaseInsensitiveString name, Object val)
        {
            using (var current = state.Access())
            {
                if (current.Value.configParams.TryGetValue(name, out var param))
                {
                    param.Value = val;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Pruning takes the lock separately before this method takes it again. Dictionary.Add
        /// throws ArgumentException on a duplicate name.
        /// </summary>
        public static void AddParam(this Locked<ConfigState> state, ConfigurationParam newParam)
        {
            RemoveDisposedChildren(state);

            using (var current = state.Access())
            {
                current.Value.configParams.Add(newParam.Name, newParam);
                if (current.Value.lateBoundValues.TryGetValue(newParam.Name, out var node))
                {
                    // Update param from late binded node
                    newParam.SetFromXml(node);
                    // Removing the node keeps ToXmlNode from writing the name twice, once for the
                    // parameter and once as a late-bound node.
                    current.Value.lateBoundValues.Remove(newParam.Name);
                }

                // update child configs
                foreach (var c in current.Value.children)
                {
                    var child = (Configuration)c.Target;
                    if (child != null)
                    {
                        // Each live child gets its own clone, already holding any late-bound value
                        // just applied here. The child's AddConfigParam repeats this step with the
                        // child's own late-bound node and children, while this lock is still held.
                        child.AddConfigParam(newParam.Clone());
                    }
                }
            }
        }

        /// <summary>
        /// Creates an xml node with the settings of the specified configuration.
        /// </summary>
        /// <param name="state">The encapsulated configuration state.</param>
        /// <param name="parentNode">The xml node used to create the element.</param>
        [SuppressMessage("Ranorex", "RX1031:WrapMethodExceptionDetector", Justification = "Known benign issue.")]
        public static XmlNode ToXmlNode(
                                this Locked<ConfigState> state,
                                XmlNode parentNode,
                                Func<XmlNode> getCurrentSavedXML,
                                ConfigSections sectionsToSave)
        {
            // Builds a config element. All writes every parameter. Solution writes only non-local
            // parameters. Local writes local parameters from memory and copies each non-local
            // parameter's node from the saved user settings. Late-bound nodes are appended in
            // every mode.
            XmlNode savedConfig = null;
            var configNode = parentNode.CreateElement(Configuration.ConfigTagName);
            configNode.AddRxVersionAttribute();

            // The saved file is read only in Local mode, so the callback is not invoked for All or
            // Solution.
            if (sectionsToSave == ConfigSections.Local)
                savedConfig = getCurrentSavedXML();

            using (var current = state.Access())
            {
                foreach (var cfgParam in current.Value.configParams)
                {
                    if ((sectionsToSave == ConfigSections.Solution) && cfgParam.Value.Local)
                        continue;

                    if ((sectionsToSave == ConfigSections.Local) && (!cfgParam.Value.Local))
                    {
                        // If the saved XML is null or has no element of that name, the non-local
                        // parameter is left out; otherwise its first match is copied unchanged.
                        var paramNode = savedConfig?.GetChildren(cfgParam.Key.ToString()).FirstOrDefault();
                        if (paramNode != null)
                        {
                            configNode.AddChild(paramNode);
                        }
                        continue;
                    }

                    configNode.AddChild(cfgParam.Value.ToXmlNode());
                }

                foreach (var node in current.Value.lateBoundValues)
                {
                    configNode.AddChild(node.Value);
                }
            }

            return configNode;
        }

        private static void RemoveDisposedChildren(this Locked<ConfigState> state)
        {
            using (var current = state.Access())
            {
                // Drops the weak references whose configuration has been garbage collected.
                current.Value.children.RemoveAll(c => c.Target == null);
            }
        }
    }
}
