using Newtonsoft.Json.Linq;
using System.Linq;

namespace RanorexDriver.Utils
{
    /// <summary>
    /// Reads the arguments of scripts sent to execute/sync: the element reference and the plain
    /// argument, and recognises the get-attribute script that WebDriver clients send.
    /// </summary>
    public class ExecuteScriptUtil
    {
        private const string W3CElementKey = "element-6066-11e4-a52e-4f735466cecf";
        private const string CompatElementKey = "ELEMENT";

        public string GetElementId(object[] args)
        {
            var element = args?.OfType<JObject>().FirstOrDefault(o => o[W3CElementKey] != null || o[CompatElementKey] != null);
            return element == null ? null : (string)(element[W3CElementKey] ?? element[CompatElementKey]);
        }

        public string GetArgument(object[] args)
        {
            return args?.OfType<string>().FirstOrDefault()
                ?? args?.OfType<JValue>().Where(v => v.Type == JTokenType.String).Select(v => (string)v).FirstOrDefault();
        }

        public bool IsKnownGetAttributeScript(string script)
        {
            return script != null && script.Contains("getAttribute");
        }
    }
}
