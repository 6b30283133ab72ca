// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): an assembly name as written (short name, version,
// culture, public key token).
using System;
using System.Linq;

namespace ICSharpCode.SharpDevelop.Dom
{
    public class DomAssemblyName
    {
        public DomAssemblyName(string fullAssemblyName)
        {
            FullName = fullAssemblyName ?? string.Empty;
            var parts = FullName.Split(',').Select(p => p.Trim()).ToArray();
            ShortName = parts[0];
            Version = Part(parts, "Version") is string version && System.Version.TryParse(version, out var parsed) ? parsed : null;
            Culture = Part(parts, "Culture");
            PublicKeyToken = Part(parts, "PublicKeyToken");
        }

        static string Part(string[] parts, string name)
        {
            return parts.Skip(1).Where(p => p.StartsWith(name + "=", StringComparison.OrdinalIgnoreCase)).Select(p => p.Substring(name.Length + 1)).FirstOrDefault();
        }

        public string FullName { get; }

        public string ShortName { get; }

        public Version Version { get; }

        public string Culture { get; }

        public string PublicKeyToken { get; }

        public override string ToString() => FullName;
    }
}
