/*
 * Holds per-language code generation settings (C# or VB.NET, a CodeDom provider and the root
 * namespace) and memoizes two name transformations. FixNameCached wraps StringTools2.FixName;
 * EscapeNameCached escapes identifiers through the CodeDom provider and, for dotted names, escapes
 * each segment separately, reusing the same cache. IsNamespaceEmpty is computed once in the
 * constructor through EscapeNameCached, so the caches are already in use after construction.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Libs;

namespace Ranorex.Core {
/// <summary>
/// Holds all language relevant information used during code generation.
/// </summary>
internal sealed class CodeGenerator
{
    public CodeGenLanguage Language { get; }
    public CodeDomProvider CodeProvider { get; }
    public string RootNamespace { get; }

    internal bool IsNamespaceEmpty { get; }

    readonly Dictionary<string, string> fixNameCache = new(StringComparer.Ordinal);
    readonly Dictionary<string, string> escapedNameCache = new(StringComparer.Ordinal);

    internal string IndentString { get; } = "    ";

    /// <summary>
    /// This class holds all language relevant information.
    /// </summary>
    /// <param name="language">Language used.</param>
    /// <param name="rootNamespace">Root namespace that the project is using.</param>
    /// <param name="generatedCodeNamespace">The namespace of the active mapper class that is currently being updated.</param>
    /// <exception cref="Ranorex.RanorexException">Invalid language.</exception>
    public CodeGenerator(CodeGenLanguage language, string rootNamespace, string generatedCodeNamespace) {
        // Any language other than these two throws before a code provider is requested.
        if (language != CodeGenLanguage.CSharp
            && language != CodeGenLanguage.VBNet) {
            throw new RanorexException("Invalid language: " + language);
        }

        RootNamespace = rootNamespace;
        Language = language;
        CodeProvider = StringTools.GetCodeProvider(language);
        // For VB.NET with root namespace generation off, a namespace equal to RootNamespace, e.g.
        // "Proj" with root "Proj", is stripped to an empty name before escaping.
        IsNamespaceEmpty = this.EscapeNameCached(generatedCodeNamespace, true).IsNullOrEmpty();
    }

    /// <summary>
    /// The cache key is the name alone, so a later call with the same name returns the first result
    /// whatever allowedChars it passes.
    /// </summary>
    public string FixNameCached(string name, string allowedChars) {
        if (!fixNameCache.TryGetValue(name, out var fixedName)) {
            fixedName = StringTools2.FixName(name, false, allowedChars, false);
            fixNameCache[name] = fixedName;
        }
        return fixedName;
    }

    public string EscapeNameCached(string name, bool splitByDots = false) {
        if (!escapedNameCache.TryGetValue(name, out var escapedName)) {
            if (splitByDots) {
                if (!RootNamespace.IsNullOrEmpty()) {
                    if (Language == CodeGenLanguage.VBNet && !Configuration.Current.VbCodeGen.GenRootNamespace) {
                        // Matching RootNamespace plus "." keeps a namespace such as "ProjX" from
                        // being stripped when the root is "Proj".
                        if (name.StartsWith(RootNamespace + ".") || name.Equals(RootNamespace)) {
                            name = name.Substring(RootNamespace.Length).TrimStart('.');
                        }
                    }
                }

                StringBuilder sb = new StringBuilder(name.Length * 2);
                int k = 0;

                // For "A.B.C", segments "A", "B" and "C" are each escaped by a recursive
                // non-dotted call, which also caches them, and are rejoined with dots.
                while (true) {
                    int i = name.IndexOf(
                        '.', k
                    );
                    bool isLast = i <= -1;

                    sb.Append(
                        EscapeNameCached(
                            name.Substring(k, (isLast ? name.Length : i) - k), false
                        )
                    );
                    if (isLast) break;
                    sb.Append('.');
                    k = i + 1;
                }
                escapedName = sb.ToString();
            }
            else {
                escapedName = CodeProvider.CreateEscapedIdentifier(name);
            }

            // The key is the possibly stripped name, so "Proj.A" is stored as "A" and is
            // recomputed on its next call.
            escapedNameCache[name] = escapedName;
        }
        return escapedName;
    }
}
}
