/*
 * Keeps a test suite's run configurations in sorted order, tracks which one is selected, and
 * writes them to and reads them from XML. Configs enter through AddRunConfig, which rejects a name
 * already in use, or through AddRunConfigUnsafe, which skips that check. DeserializeFromXml adds
 * one config per child node and then chooses the selected one. RefreshRunConfigStates rebuilds the
 * selected config's containers from the entries' check states, while
 * UpdateInactiveRunConfigurations adds ancestor ids to the other configs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
    partial class TestSuite
    {
        internal class RunConfigurationManager : ISerializableToXmlNode
        {
            /// <summary>
            /// Each config is its own key, so order comes from TestSuiteRunConfig's comparison, and
            /// index-based access follows that order. Adding a key that compares equal to an
            /// existing one makes SortedList.Add throw ArgumentException.
            /// </summary>
            readonly SortedList<TestSuiteRunConfig, TestSuiteRunConfig> runConfigurations
                = new SortedList<TestSuiteRunConfig, TestSuiteRunConfig>();

            [System.ComponentModel.Browsable(false)]
            public IEnumerable<TestSuiteRunConfig>
                RunConfigurations { get { return runConfigurations.Values; } }

            [System.ComponentModel.Browsable(false)]
            public TestSuiteRunConfig SelectedRunConfig { get; set; }

            public static void RefreshRunConfigStates(TestSuite testSuite)
            {
                // With nothing selected there is nothing to rebuild; the internal method's loop
                // also dereferences SelectedRunConfig.
                if (testSuite.rcm.SelectedRunConfig == null) return;

                testSuite.rcm.RefreshRunConfigStatesInternal(testSuite.GetAllTestSuiteEntries());
            }

            public static void UpdateInactiveRunConfigurations(TestSuite testSuite, TestSuiteEntry addedEntry, IEnumerable<TestSuiteEntry> ancestors)
            {
                // The selected config is skipped because it is rebuilt from check states instead.
                // A config that already holds the added entry's id also gets each ancestor's id.
                foreach (var runConfiguration in testSuite.rcm.RunConfigurations.Where(rc => !rc.Equals(testSuite.rcm.SelectedRunConfig)))
                {
                    if (runConfiguration.TestContainers.ContainsKey(addedEntry.Id))
                        foreach (var ancestor in ancestors) runConfiguration.AddTestContainer(ancestor.Id);
                }
            }

            public static string GetRunConfigNameUsedString(string name, IList<TestSuiteRunConfig> runConfigs)
            {
                // A message means the name is taken and null means it is free;
                // MakeUniqueRunConfigName loops on exactly this.
                return GetRunConfig(name, runConfigs) != null ? $"The name '{name}' is already used." : null;
            }

            public static string MakeUniqueRunConfigName(string name, IList<TestSuiteRunConfig> runConfigs)
            {
                var tmp = name;
                var counter = 1;
                // The counter is appended to the original name and not stacked. For example, with
                // "Run" and "Run1" taken, "Run" and then "Run1" fail and "Run2" is returned.
                while (GetRunConfigNameUsedString(tmp, runConfigs) != null)
                {
                    tmp = name + counter;
                    counter++;
                }
                return tmp;
            }

            static TestSuiteRunConfig GetRunConfig(string name, IList<TestSuiteRunConfig> runConfigs)
            {
                // The name is normalized with FixName and then compared exactly.
                // GetRunConfigByName instead compares ignoring case and without normalizing.
                name = StringTools2.FixName(name);
                return runConfigs.FirstOrDefault(c => c.Name == name);
            }

            void RefreshRunConfigStatesInternal(IEnumerable<TestSuiteEntry> allTestSuiteEntries)
            {
                // The list is cleared and then refilled. Every entry whose state is not Unchecked,
                // including indeterminate ones, is re-added.
                SelectedRunConfig?.TestContainers.Clear();

                allTestSuiteEntries.OfType<ICheckableEntryHost>()
                    .Where(h => h.CheckableEntry.CheckState != System.Windows.Forms.CheckState.Unchecked)
                    .ForAll
                        ( h =>
                            {
                                SelectedRunConfig.AddTestContainer(h.Id);
                            }
                        );
            }

            private string GetRunConfigNameUsedString(string name)
            {
                return GetRunConfigNameUsedString(name, runConfigurations.Values);
            }

            public void AddRunConfig(TestSuiteRunConfig config)
            {
                // The name check runs first, so a taken name throws RanorexException before the
                // list is touched.
                var reason = GetRunConfigNameUsedString(config.Name);
                if (reason != null)
                    throw new RanorexException(reason);
                runConfigurations.Add(config, config);
            }

            public void RemoveRunConfigAt(int index)
            {
                runConfigurations.RemoveAt(index);
            }

            public TestSuiteRunConfig GetConfigAt(int index)
            {
                // The index follows sorted order, not insertion order.
                return runConfigurations.Values[index];
            }

            public void ClearRunConfigs() { runConfigurations.Clear(); }

            public TestSuiteRunConfig GetRunConfigByName(string runConfigName)
            {
                // A null name returns null instead of throwing.
                return runConfigName == null ? null : RunConfigurations.FirstOrDefault(rc => rc.Name.Equals(runConfigName, StringComparison.OrdinalIgnoreCase));
            }

            /// <summary>
            /// Writes this object to an node in the Xml tree.
            /// </summary>
            /// <param name="configNode">The configuration node.</param>
            /// <remarks>Supported as of version 5.2</remarks>
            public void SerializeToXml(XmlNode configNode)
            {
                // The "default" attribute stores the selected config's name, which
                // DeserializeFromXml matches on load.
                if (SelectedRunConfig != null)
                    configNode.Set("default", SelectedRunConfig.Name);

                foreach (var runConfig in RunConfigurations)
                    configNode.AddChild(runConfig.GetXMLNode(configNode));
            }

            internal void AddRunConfigUnsafe(TestSuiteRunConfig config)
            {
                // This skips the name check, though the SortedList still throws on an equal key.
                runConfigurations.Add(config, config);
            }

            internal void EnsureRunConfigsNotEmpty(TestSuite testSuite)
            {
                if (RunConfigurations.Any()) return;

                // This runs only when no config exists, and the new "Default" config becomes the
                // selected one.
                var runConfig = new TestSuiteRunConfig("Default", testSuite);
                AddRunConfig(runConfig);
                SelectedRunConfig = runConfig;
            }

            /// <summary>
            /// Reads this object from an node of the Xml tree
            /// </summary>
            /// <param name="node">The node describing this object</param>
            /// <param name="testSuite">parent test suite</param>
            /// <remarks>Supported as of version 5.2</remarks>
            internal void DeserializeFromXml(XmlNode node, TestSuite testSuite)
            {
                var runConfigsNode = node.Child(Libs.Domain.XmlNodeNames.TestSuite.TestConfigurations);
                if (runConfigsNode != null)
                {
                    foreach (var runConfigNode in runConfigsNode.Children)
                    {
                        var runConfig = new TestSuiteRunConfig(runConfigNode, testSuite);
                        // Two nodes with the same name make AddRunConfig throw, which stops the
                        // load.
                        AddRunConfig(runConfig);
                    }
                }

                if (runConfigsNode == null || !runConfigsNode.HasAttribute("default"))
                {
                    EnsureRunConfigsNotEmpty(testSuite);
                }
                else
                {
                    // The name must match exactly. If nothing matches, the selection is left
                    // unchanged and the fallback below applies.
                    var config = RunConfigurations.FirstOrDefault(rc => rc.Name == runConfigsNode["default"]);
                    if (config != null)
                    {
                        SelectedRunConfig = config;
                    }
                }

                if (SelectedRunConfig == null)
                {
                    // The fallback is the first config in sorted order, so at least one config
                    // must exist here.
                    SelectedRunConfig = runConfigurations.Values[0];
                }
            }
        }
    }
}
