// Stand-in of the IDE host's add-in tree (ICSharpCode.Core, the IDE framework the add-ins plug into; no registry serves
// it): reads an .addin manifest (<Runtime><Import assembly="..."/></Runtime>, <Path name="..."> with <Class id="..."
// class="..."/> items and <ConditionEvaluator name="..." class="..."/>), loads the imported assemblies from the
// manifest's folder and creates the classes of a path (and condition evaluators, on first use) by name (each item a codon: element name and attributes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace ICSharpCode.Core
{
    public static class AddInTree
    {
        static readonly List<Assembly> assemblies = new List<Assembly>();
        static readonly Dictionary<string, List<XElement>> paths = new Dictionary<string, List<XElement>>();
        static readonly Dictionary<string, string> conditionEvaluatorClasses = new Dictionary<string, string>();
        static readonly Dictionary<string, IConditionEvaluator> conditionEvaluators = new Dictionary<string, IConditionEvaluator>();

        public static void Load(string addInFileName)
        {
            var root = XDocument.Load(addInFileName).Root;
            var folder = Path.GetDirectoryName(Path.GetFullPath(addInFileName));
            foreach (var import in root.Elements("Runtime").Elements("Import"))
            {
                var assembly = Assembly.LoadFrom(Path.Combine(folder, (string)import.Attribute("assembly")));
                assemblies.Add(assembly);
                foreach (var evaluator in import.Elements("ConditionEvaluator"))
                {
                    conditionEvaluatorClasses[(string)evaluator.Attribute("name")] = (string)evaluator.Attribute("class");
                }
            }
            foreach (var path in root.Elements("Path"))
            {
                var name = (string)path.Attribute("name");
                if (!paths.TryGetValue(name, out var items))
                {
                    paths[name] = items = new List<XElement>();
                }
                items.AddRange(path.Elements());
            }
        }

        public static object CreateObject(string className)
        {
            foreach (var assembly in assemblies)
            {
                var type = assembly.GetType(className);
                if (type != null)
                {
                    return Activator.CreateInstance(type, true);
                }
            }
            throw new TypeLoadException("Class " + className + " is in no imported assembly of the add-in tree");
        }

        public static List<T> BuildItems<T>(string path, object caller)
        {
            return BuildCodons(path, caller).Select(codon => (T)codon.BuildItem(caller)).ToList();
        }

        public static List<Codon> BuildCodons(string path, object caller)
        {
            var result = new List<Codon>();
            if (paths.TryGetValue(path, out var items))
            {
                foreach (var item in items)
                {
                    Build(item, caller, result, new List<Condition>());
                }
            }
            return result;
        }

        static void Build(XElement item, object caller, List<Codon> result, List<Condition> conditions)
        {
            var attributes = item.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value);
            if (item.Name == "Condition")
            {
                var name = (string)item.Attribute("name");
                if (!conditionEvaluators.TryGetValue(name, out var evaluator))
                {
                    if (!conditionEvaluatorClasses.TryGetValue(name, out var className))
                    {
                        throw new InvalidOperationException("No condition evaluator " + name);
                    }
                    conditionEvaluators[name] = evaluator = (IConditionEvaluator)CreateObject(className);
                }
                var condition = new Condition(name, attributes);
                if (evaluator.IsValid(caller, condition))
                {
                    var inner = new List<Condition>(conditions) { condition };
                    foreach (var child in item.Elements())
                    {
                        Build(child, caller, result, inner);
                    }
                }
                return;
            }
            result.Add(new Codon(item.Name.LocalName, attributes) { Conditions = conditions });
        }
    }
}
