/*
 * Identifies a .NET type across processes by full type name, assembly full name and a hash of the
 * assembly file path. The IsDepoGroup flag travels along but takes no part in equality. A WpfType
 * is built either from a live Type or, through the JSON constructor, from those parts, and it
 * caches both its hash and its assembly-qualified display string. A default instance has neither
 * cached value and computes both on first use. The display string rewrites the core library
 * identity to the one used by the runtime that formats it.
 */
using System;
using System.Collections.Concurrent;
using Newtonsoft.Json;

namespace Ranorex.Plugin.Wpf
{
    /// <summary>
    /// Defines information for a native WPF class type
    /// </summary>
    [Serializable]
    public struct WpfType : IEquatable<WpfType>
    {
        public static WpfType Empty => empty;

        public WpfType(Type type, bool isDepoGroup)
        {
            // Location is empty for assemblies without a file, and HashCodeBase maps that to 0.
            var codeBaseHash = HashCodeBase(type.Assembly.Location);
            TypeName = type.FullName;
            AssemblyFullName = type.Assembly.FullName;
            CodeBaseHash = codeBaseHash;
            IsDepoGroup = isDepoGroup;

            hashCode = CalculateHashCode(type.FullName, type.Assembly.FullName, codeBaseHash);
            typeString = GetTypeString(TypeName, AssemblyFullName);
        }

        /// <summary>
        /// Json.NET calls this when reading a WpfType, matching parameters to the properties by
        /// name; the cached hash and display string are recomputed, not read.
        /// </summary>
        [JsonConstructor]
        public WpfType(string typeName, string assemblyFullName, int codeBaseHash, bool isDepoGroup)
        {
            TypeName = typeName;
            AssemblyFullName = assemblyFullName;
            CodeBaseHash = codeBaseHash;
            IsDepoGroup = isDepoGroup;

            hashCode = CalculateHashCode(TypeName, AssemblyFullName, codeBaseHash);
            typeString = GetTypeString(TypeName, AssemblyFullName);
        }

        public string TypeName { readonly get; set; }

        public string AssemblyFullName { readonly get; set; }

        public int CodeBaseHash { readonly get; set; }

        public bool IsDepoGroup { readonly get; set; }

        public override string ToString()
        {
            if (typeString == null)
            {
                typeString = GetTypeString(TypeName, AssemblyFullName);
            }

            return typeString;
        }

        public override int GetHashCode()
        {
            // The lazy fill happens for default instances, whose cache fields start empty.
            if (!hashCode.HasValue)
            {
                hashCode = CalculateHashCode(TypeName, AssemblyFullName, CodeBaseHash);
            }

            return hashCode.Value;
        }

        /// <summary>
        /// Equality is decided by the type name, assembly name and code base hash, so IsDepoGroup never affects it.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (obj is WpfType wpf) && Equals(wpf);
        }

        public bool Equals(WpfType other)
        {
            // The hash test rejects most unequal types cheaply. Null names count as empty strings,
            // so null and empty match.
            return GetHashCode() == other.GetHashCode() &&
                   string.Equals(TypeName ?? string.Empty, other.TypeName ?? string.Empty, StringComparison.Ordinal) &&
                   string.Equals(AssemblyFullName ?? string.Empty, other.AssemblyFullName ?? string.Empty, StringComparison.Ordinal) &&
                   CodeBaseHash == other.CodeBaseHash;
        }

        public static bool operator ==(WpfType type1, WpfType type2)
        {
            return type1.Equals(type2);
        }

        public static bool operator !=(WpfType type1, WpfType type2)
        {
            return !type1.Equals(type2);
        }

        /// <summary>
        /// Unlike string.GetHashCode, which can vary between processes, this loop gives one number
        /// per path everywhere. Example for ab: 23 * 31 + 97 = 810, then 810 * 31 + 98 = 25208.
        /// </summary>
        internal static int HashCodeBase(string codeBase)
        {
            if (string.IsNullOrEmpty(codeBase))
            {
                return 0;
            }

            int hash = 23;

            foreach (var stringPart in codeBase)
                hash = (hash * 31) + stringPart;

            return hash;
        }

        internal static int CalculateHashCode(Type type)
        {
            return CalculateHashCode(type.FullName, type.Assembly.FullName, HashCodeBase(type.Assembly.Location));
        }

        internal static int CalculateHashCode(string typeName, string assemblyFullName, int codeBaseHash)
        {
            return ((unchecked(23 * 31) + StringComparer.Ordinal.GetHashCode(typeName ?? string.Empty)) * 31 +
                    StringComparer.Ordinal.GetHashCode(assemblyFullName ?? string.Empty)) * 31 + codeBaseHash;
        }

        private static string GetTypeString(string typeName, string assemblyFullName)
        {
            if (string.IsNullOrEmpty(assemblyFullName))
            {
                return typeName;
            }

            //Special-case WpfProxy
            if (assemblyFullName.StartsWith("Ranorex.Plugin.WpfProxy"))
            {
                // Any assembly whose name starts like the proxy's is replaced by this contract
                // assembly's own full name.
                return typeName + ", " + typeof(WpfType).Assembly.FullName;
            }

            if (!conversionCache.TryGetValue(assemblyFullName, out string conversion))
            {
                // If bool comes from the mscorlib identity, the runtime is .NET Framework and a
                // CoreLib identity is rewritten to mscorlib; otherwise mscorlib is rewritten to
                // CoreLib. Names containing neither identity pass through unchanged.
                conversion = typeof(bool).Assembly.FullName == "mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" ?
                    assemblyFullName.Replace("System.Private.CoreLib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7cec85d7bea7798e", "mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089") :
                    assemblyFullName.Replace("mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", "System.Private.CoreLib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7cec85d7bea7798e");

                // When two threads miss at the same time, both compute the same text and TryAdd
                // keeps the first one.
                conversionCache.TryAdd(assemblyFullName, conversion);
            }

            return typeName + ", " + conversion;
        }

        private int? hashCode;
        private string typeString;

        /// <summary>
        /// Never assigned, so Empty is the all-default value.
        /// </summary>
        private static readonly WpfType empty;
        private static readonly ConcurrentDictionary<string, string> conversionCache = new ConcurrentDictionary<string, string>();
    }
}
