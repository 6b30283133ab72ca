/*
 * Packs selected test suite entries into a JSON payload for the clipboard or for a drag-drop. The
 * payload holds the entries' XML, the source's data connector manager XML, the source id and kind,
 * and the source parameters. On paste, PrepareCrossPaste picks a path from the target root's type
 * and returns entry XML to insert. When the target differs from the source, ids in that XML are
 * swapped for new GUIDs. A suite-to-suite paste also merges the referenced parameters and data
 * connectors into the target. The Prepare methods rewrite RootEntriesXml, SourceParameters and
 * SourceManagerXml in place, so a second call works on XML that was already rewritten.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core.Data;
using Ranorex.Core.Testing;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs.Domain;
using Ranorex.Libs.IO;
using Ranorex.Libs.Xml;

namespace Ranorex.Controls.Testing;

internal sealed class TestSuiteEntryClipboardCommand
{
    /// <summary>
    /// Private, but [JsonProperty] makes Json.NET serialize it; holds a copy of the source suite's
    /// parameters, trimmed to the referenced ones before a cross-suite paste.
    /// </summary>
    [JsonProperty]
    Dictionary<String, String> SourceParameters { get; set; }
    
    [JsonProperty]
    Guid SourceSuiteId { get; set; }
    
    [JsonProperty]
    String SourceManagerXml { get; set; }
    
    [JsonProperty]
    TestSuiteEntryType SourceType { get; set; }
    
    [JsonProperty]
    String RootEntriesXml { get; set; }

    /// <summary>
    /// Used by Json.NET on deserialization, and by the copy path for unknown roots, which yields a
    /// payload with every property unset.
    /// </summary>
    [JsonConstructor]
    TestSuiteEntryClipboardCommand()
    {
    }

    TestSuiteEntryClipboardCommand(IReadOnlyList<TestSuiteEntry> entries, DataConnectorManager manager, Guid testSuiteId, TestSuiteEntryType sourceType, Dictionary<String, String> parameters)
    {
        RootEntriesXml = CopyPasteDragDrop.SerializeNodes(entries);
        SourceManagerXml = manager.CheckNotNull("manager").ToXml();
        SourceSuiteId = testSuiteId;
        SourceParameters = parameters.CheckNotNull("parameters");
        SourceType = sourceType;
    }

    public static void CopyTestSuiteEntriesToClipboard(IReadOnlyList<TestSuiteEntry> entries)
    {
        // The first entry's root decides the source kind for the whole list; an empty list makes
        // First throw InvalidOperationException.
        var entry = entries.First();
        TestSuiteEntryClipboardCommand manager;
        switch (entry.Root)
        {
            case ModuleGroupTable mgt:
                // A module group table carries no connectors or parameters, so an empty manager
                // and dictionary are stored, and its own entry id serves as the source id.
                manager = new TestSuiteEntryClipboardCommand(entries, new DataConnectorManager(), new Guid(((TestSuiteEntry)mgt).Id.ToString()), TestSuiteEntryType.ModuleGroupTable, new Dictionary<string, string>());
                break;
            case TestSuite testSuite:
                manager = new TestSuiteEntryClipboardCommand(entries, testSuite.DataConnectorManager, GetTestSuiteId(testSuite), TestSuiteEntryType.TestSuite, new Dictionary<string, string>(testSuite.Parameters));
                break;
            default:
                manager = new TestSuiteEntryClipboardCommand();
                break;
        }
        // The class name is the clipboard format key; GetFromClipboard reads the same key back.
        ClipboardUtil.TryClipboardSetData(nameof(TestSuiteEntryClipboardCommand), manager.SerializeToJson());
    }

    public static Opt<TestSuiteEntryClipboardCommand> GetFromClipboard()
    {
        var json = ClipboardUtil.TryClipboardGetData(nameof(TestSuiteEntryClipboardCommand)) as String;
        // Missing data, or data that is not a string, gives None.
        return json == null ? Opt<TestSuiteEntryClipboardCommand>.None : FromJson(json).ToOpt();
    }

    static TestSuiteEntryClipboardCommand FromJson(String json) => JsonConvert.DeserializeObject<TestSuiteEntryClipboardCommand>(json);

    public static String PrepareCrossTestSuiteDrop(TestSuite sourceTestSuite, TestSuite targetTestSuite, IReadOnlyList<TestSuiteEntry> entries)
    {
        var manager = new TestSuiteEntryClipboardCommand(entries, sourceTestSuite.DataConnectorManager, GetSuiteId(sourceTestSuite), TestSuiteEntryType.TestSuite, new Dictionary<string, string>(sourceTestSuite.Parameters));
        return manager.PrepareCrossTestSuitePaste(targetTestSuite);
    }

    /// <summary>
    /// Unlike GetTestSuiteId, this accepts a null suite and returns Guid.Empty.
    /// </summary>
    static Guid GetSuiteId(TestSuite suite) => suite == null ? Guid.Empty : new Guid(suite.TestCaseNodeEntry.Id.ToString());

    public static String PrepareCrossModuleGroupDrop(ModuleGroupTable smgt, ModuleGroupTable tmgt, IReadOnlyList<TestSuiteEntry> dropEntries)
    {
        var manager = new TestSuiteEntryClipboardCommand(dropEntries, new DataConnectorManager(), new Guid(((TestSuiteEntry)smgt).Id.ToString()), TestSuiteEntryType.ModuleGroupTable, new Dictionary<string, string>());
        return manager.PrepareCrossModuleGroupTablePaste(tmgt);
    }
    
    public String PrepareCrossPaste(ITestSuiteEntryRoot targetRoot)
    {
        switch (targetRoot)
        {
            case ModuleGroupTable moduleGroupTable:
                return PrepareCrossModuleGroupTablePaste(moduleGroupTable);
            case TestSuite testSuite:
                return PrepareCrossTestSuitePaste(testSuite);
            default:
                return LegacyPasteCheck(targetRoot);
        }
    }

    public String PrepareCrossModuleGroupTablePaste(ModuleGroupTable targetTable)
    {
        targetTable.CheckNotNull("targetTable");
        // Pasting back into the same table keeps the original ids; only a different table gets
        // fresh ones.
        if (new Guid(((TestSuiteEntry)targetTable).Id.ToString()) != SourceSuiteId)
        {
            RegenerateNewIdsForMGT();
        }
        return RootEntriesXml;
    }
    
    public String PrepareCrossTestSuitePaste(TestSuite targetSuite)
    {
        targetSuite.CheckNotNull("targetSuite");
        bool IsCopyFromModuleGroupTable() => SourceType == TestSuiteEntryType.ModuleGroupTable;

        // The XML comes back unchanged when the target is the source suite, or when the entries
        // came from a module group table.
        if (GetTestSuiteId(targetSuite) != SourceSuiteId && !IsCopyFromModuleGroupTable())
        {
            // Must run before RegenerateNewIds, because it matches variable data source ids
            // against SourceSuiteId, and the rewrite replaces that id with the target's.
            FilterUnusedGlobalParameters(RootEntriesXml);
            RegenerateNewIds(targetSuite);
            var manager = XmlDoc.CreateFromString(SourceManagerXml, false).To<DataConnectorManager>();
            // Keeps only connectors referenced by name in the entries; the next step then points
            // entry references at same-named connectors that already exist in the target.
            manager = FilterUnusedDataConnectors(RootEntriesXml, manager);
            CheckForExistingDataConnectors(targetSuite, manager);
            targetSuite.AddParameters(SourceParameters);
            targetSuite.AddDataConnectors(manager.DataConnectorCaches);
        }
        return RootEntriesXml;
    }

    public String LegacyPasteCheck(ITestSuiteEntryRoot targetRoot)
    {
        targetRoot.CheckNotNull("targetRoot");
        // Tables take the XML as is; any other root is cast to TestSuite.
        if (targetRoot is ModuleGroupTable)
        {
            return RootEntriesXml;
        }
        var targetSuite = (TestSuite)targetRoot;
        if (GetTestSuiteId(targetSuite) != SourceSuiteId)
        {
            RegenerateNewIds(targetSuite);
        }
        return RootEntriesXml;
    }

    static DataConnectorManager FilterUnusedDataConnectors(String rootEntriesXml, DataConnectorManager sourceManager)
    {
        var result = new DataConnectorManager();
        // Gathers the data source attribute values of testcase and smartfoldernode elements.
        // Example: one testcase with data source "Users" keeps only the connector named "Users".
        var usedInNodes = XDocument.Load(new StringReader(rootEntriesXml))
            .Descendants()
            .Where(e => e.Name.LocalName is "testcase" or "smartfoldernode")
            .Where(tc => tc.Attribute(XmlAttributeNames.TestCaseNode.DataSource) != null)
            .Select(n => n.Attribute(XmlAttributeNames.TestCaseNode.DataSource).Value)
            .ToList();
        foreach (var dataConnectorCache in sourceManager.DataConnectorCaches)
        {
            if (usedInNodes.Contains(dataConnectorCache.Connector.Name))
            {
                result.AddDataConnectorCacheInternal(dataConnectorCache);
            }
        }
        return result;
    }

    void CheckForExistingDataConnectors(TestSuite targetSuite, DataConnectorManager sourceManager)
    {
        // Maps each source connector id to the id of the target connector with the same name;
        // AssignNewIds then rewrites those ids in the entry XML.
        var dataConnectorDuples = new Dictionary<Guid, Guid>();
        foreach (var dataConnectorCache in sourceManager.DataConnectorCaches)
        {
            if (targetSuite.DataConnectorManager.IsDataConnectorUsed(dataConnectorCache))
            {
                var existingDataConnector = targetSuite.DataConnectorManager.GetDataCacheByConnectorName(dataConnectorCache.Connector.Name);
                dataConnectorDuples.Add(dataConnectorCache.Connector.Id, existingDataConnector.Connector.Id);
            }
        }
        RootEntriesXml = AssignNewIds(RootEntriesXml, dataConnectorDuples);
    }

    void FilterUnusedGlobalParameters(String rootEntriesXml)
    {
        var doc = XDocument.Load(new StringReader(rootEntriesXml));
        // Variables whose data source id equals the source suite id are bound to suite parameters;
        // their data names are the parameters worth carrying over.
        var usedParamNames = doc.Descendants()
                                .Where(e => e.Name.LocalName == XmlNodeNames.TestModuleLeaf.Variable)
                                .Where(n => n.Attribute(XmlAttributeNames.TestModuleLeaf.DataSourceId).Value == SourceSuiteId.ToString())
                                .Select(n => n.Attribute(XmlAttributeNames.ValueSources.DataNameAttr).Value)
                                .ToList();

        SourceParameters = SourceParameters.Where(param => usedParamNames.Contains(param.Key)).ToDictionary(k => k.Key, v => v.Value);
    }

    static String AssignNewIds(String sourceXml, IReadOnlyDictionary<Guid, Guid> oldToNewIdsMap)
    {
        var replacedSourceXml = sourceXml;
        // Plain text replacement of each old GUID's default string form anywhere in the XML, not
        // only in id attributes. Example: with {A→B}, every occurrence of A's text in attributes
        // or values becomes B.
        oldToNewIdsMap.ForAll(duple => replacedSourceXml = replacedSourceXml.Replace(duple.Key.ToString(), duple.Value.ToString()));
        return replacedSourceXml;
    }

    void RegenerateNewIds(TestSuite targetSuite)
    {
        // Seeded so the source suite id maps to the target suite id; ChangeNodeIds adds a fresh
        // GUID for every other entry node id. The filled map is then applied as text, so
        // references to those ids outside id attributes follow too.
        var oldToNewIdMap = new Dictionary<Guid, Guid>
        {
            { SourceSuiteId, GetTestSuiteId(targetSuite) },
        };
        SourceManagerXml = IdentityGenerator.ChangeNodeIds(SourceManagerXml, oldToNewIdMap);
        RootEntriesXml = IdentityGenerator.ChangeNodeIds(RootEntriesXml, oldToNewIdMap, IdentityGenerator.NodeTypes);
        RootEntriesXml = AssignNewIds(RootEntriesXml, oldToNewIdMap);
    }

    void RegenerateNewIdsForMGT()
    {
        // Starts empty; ChangeNodeIds fills it with a new GUID for each entry node, and the text
        // pass then updates any other references to those ids.
        var oldToNewIdMap = new Dictionary<Guid, Guid>();
        RootEntriesXml = IdentityGenerator.ChangeNodeIds(RootEntriesXml, oldToNewIdMap, IdentityGenerator.NodeTypes);
        RootEntriesXml = AssignNewIds(RootEntriesXml, oldToNewIdMap);
    }

    static Guid GetTestSuiteId(TestSuite s) => new Guid(s.TestCaseNodeEntry.Id.ToString());

    String SerializeToJson() => JsonConvert.SerializeObject(this);

    public static class IdentityGenerator
    {
        public static IEnumerable<String> NodeTypes => XmlNodeNames.ValidTestSuiteEntryNames;

        public static String ChangeNodeIds(String sourceXml, IDictionary<Guid, Guid> oldToNewIdMap)
        {
            return ChangeNodeIds(sourceXml, oldToNewIdMap, Enumerable.Empty<String>());
        }

        public static String ChangeNodeIds(String sourceXml,
                                           IDictionary<Guid, Guid> oldToNewIdMap,
                                           IEnumerable<String> nodeTypes)
        {
            var rootNode = XDocument.Load(new StringReader(sourceXml));

            oldToNewIdMap.CheckNotNull("oldToNewIdMap");

            var allNodes = rootNode.Descendants()
                .Where(e => nodeTypes.Any(type => type.Equals(e.Name.LocalName)));

            foreach (var node in allNodes)
            {
                // Every matched node must have an id attribute holding a GUID string, or the Guid
                // constructor throws.
                var currentId = new Guid(node.Attribute("id").Value);
                Guid newId;
                // A repeated old id reuses the mapped value, so one node id always becomes the
                // same new id, including across calls that share the map.
                if (!oldToNewIdMap.TryGetValue(currentId, out newId))
                {
                    oldToNewIdMap[currentId] = newId = Guid.NewGuid();
                }

                node.Attribute("id").Value = newId.ToString();
            }

            return rootNode.ToString();
        }
    }

    enum TestSuiteEntryType
    {
        TestSuite,
        ModuleGroupTable,
    }
}
