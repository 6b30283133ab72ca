using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ranorex.Plugin.Mobile.Tools.Android.Instrumentation
{
    /// <summary>
    /// One decompiled class (a .smali file of apktool's output): its class and super class, its methods and fields,
    /// edited as text lines and saved back to its file.
    /// </summary>
    internal sealed class SmaliClass
    {
        private const string ClassPlaceholder = "$CLASS$";
        private static readonly Regex localsRegex = new Regex(@"^(\s*)\.(locals|registers)\s+(\d+)");

        private readonly string fileName;
        private readonly List<string> lines;

        public enum SmaliMethodQualifiers
        {
            Final
        }

        public SmaliClass(string content, string fileName)
        {
            this.fileName = fileName;
            lines = content.Replace("\r\n", "\n").Split('\n').ToList();
        }

        public string GetFileName()
        {
            return fileName;
        }

        /// <summary>
        /// The class as smali names it, e.g. "Lcom/example/MainActivity;".
        /// </summary>
        public string GetClass()
        {
            return LastTokenOf(".class ");
        }

        public string GetSuperClass()
        {
            return LastTokenOf(".super ");
        }

        /// <summary>
        /// The class name without package, as the manifest's activities are compared: "MainActivity".
        /// </summary>
        public string GetSimpleClassName()
        {
            var name = GetClass().TrimEnd(';');
            return name.Substring(name.LastIndexOf('/') + 1);
        }

        public bool MethodExists(string methodName, bool isStatic)
        {
            return FindMethod(methodName, isStatic) >= 0;
        }

        public bool MethodHasQualifier(string methodName, SmaliMethodQualifiers qualifier, bool isStatic)
        {
            int index = FindMethod(methodName, isStatic);
            return index >= 0 && Qualifiers(lines[index]).Contains(qualifier.ToString().ToLowerInvariant());
        }

        /// <summary>
        /// Adds the method block unless the class has the method; false if it has.
        /// </summary>
        public bool CreateMethod(string methodName, string block)
        {
            return CreateMethod(methodName, block, false);
        }

        public bool CreateStaticMethod(string methodName, string block)
        {
            return CreateMethod(methodName, block, true);
        }

        public void InsertInMethod(string methodName, string code)
        {
            InsertInMethod(methodName, code, false);
        }

        public void InsertInStaticMethod(string methodName, string code)
        {
            InsertInMethod(methodName, code, true);
        }

        /// <summary>
        /// Gives the static method at least one register (v0) for the inserted code; with resultInPrologueBlock the
        /// method gets a .prologue after its register count if it has none.
        /// </summary>
        public void SetLocalsCountToOne(string methodName, bool resultInPrologueBlock)
        {
            int start = FindMethod(methodName, true);
            if (start < 0)
                return;
            int end = EndOfMethod(start);
            for (int i = start + 1; i < end; i++)
            {
                var match = localsRegex.Match(lines[i]);
                if (!match.Success)
                    continue;
                if (int.Parse(match.Groups[3].Value) < 1)
                    lines[i] = match.Groups[1].Value + "." + match.Groups[2].Value + " 1";
                if (resultInPrologueBlock && !lines.Skip(start).Take(end - start).Any(l => l.Trim() == ".prologue"))
                    lines.Insert(i + 1, match.Groups[1].Value + ".prologue");
                return;
            }
        }

        /// <summary>
        /// Adds a field line before the first method, unless the class has it.
        /// </summary>
        public void InsertMember(string memberLine)
        {
            if (lines.Any(l => l.Trim() == memberLine.Trim()))
                return;
            int index = lines.FindIndex(l => l.StartsWith(".method ", StringComparison.Ordinal));
            lines.Insert(index < 0 ? lines.Count : index, memberLine);
        }

        public void SaveToFile()
        {
            File.WriteAllText(fileName, string.Join("\n", lines));
        }

        private bool CreateMethod(string methodName, string block, bool isStatic)
        {
            if (FindMethod(methodName, isStatic) >= 0)
                return false;
            lines.AddRange(Resolve(block).Replace("\r\n", "\n").Split('\n'));
            return true;
        }

        /// <summary>
        /// The code goes first in the method: after .prologue, else after the register count, else after .method.
        /// </summary>
        private void InsertInMethod(string methodName, string code, bool isStatic)
        {
            int start = FindMethod(methodName, isStatic);
            if (start < 0)
                throw new InvalidOperationException(string.Format("Method '{0}' not found in {1}.", methodName, fileName));
            int end = EndOfMethod(start);
            int prologue = lines.FindIndex(start, end - start, l => l.Trim() == ".prologue");
            int locals = lines.FindIndex(start, end - start, l => localsRegex.IsMatch(l));
            int at = (prologue >= 0 ? prologue : locals >= 0 ? locals : start) + 1;
            lines.InsertRange(at, Resolve(code).Replace("\r\n", "\n").Split('\n').Where(l => l.Trim().Length > 0));
        }

        private string Resolve(string code)
        {
            return code.Replace(ClassPlaceholder, GetClass());
        }

        private int FindMethod(string methodName, bool isStatic)
        {
            return lines.FindIndex(l => l.StartsWith(".method ", StringComparison.Ordinal)
                                        && l.TrimEnd().EndsWith(" " + methodName, StringComparison.Ordinal)
                                        && Qualifiers(l).Contains("static") == isStatic);
        }

        private int EndOfMethod(int start)
        {
            int end = lines.FindIndex(start, l => l.Trim() == ".end method");
            return end < 0 ? lines.Count : end;
        }

        private static string[] Qualifiers(string methodLine)
        {
            return methodLine.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private string LastTokenOf(string directive)
        {
            var line = lines.FirstOrDefault(l => l.StartsWith(directive, StringComparison.Ordinal));
            return line == null ? string.Empty : Qualifiers(line).Last();
        }
    }
}
