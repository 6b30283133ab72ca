// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): the classes of a referenced assembly, read with reflection when first asked for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ICSharpCode.SharpDevelop.Dom.ReflectionLayer;

namespace ICSharpCode.SharpDevelop.Dom
{
    public class ReflectionProjectContent : DefaultProjectContent
    {
        List<IClass> classes;

        public ReflectionProjectContent(string assemblyFullName, string realAssemblyLocation) : base(null)
        {
            AssemblyFullName = assemblyFullName;
            RealAssemblyLocation = realAssemblyLocation;
        }

        public string AssemblyFullName { get; }

        public override string AssemblyName => new AssemblyName(AssemblyFullName).Name;

        public string RealAssemblyLocation { get; }

        public override ICollection<IClass> Classes
        {
            get
            {
                if (classes == null)
                {
                    var unit = new DefaultCompilationUnit(this) { FileName = RealAssemblyLocation };
                    try
                    {
                        var types = Assembly.ReflectionOnlyLoadFrom(RealAssemblyLocation).GetExportedTypes();
                        classes = types.Where(t => !t.IsNested).Select(t => (IClass)new ReflectionClass(unit, null, t)).ToList();
                    }
                    catch (Exception ex) when (ex is BadImageFormatException || ex is System.IO.IOException || ex is ReflectionTypeLoadException || ex is TypeLoadException)
                    {
                        ICSharpCode.Core.LoggingService.Warn("Cannot read " + RealAssemblyLocation + ": " + ex.Message);
                        classes = new List<IClass>();
                    }
                }
                return classes;
            }
        }

        /// <summary>
        /// Every other reflection content the parser service knows is added as a reference here,
        /// unlike the framework, which adds only the assemblies this one references.
        /// </summary>
        public void InitializeReferences()
        {
            foreach (var content in ParserService.AllProjectContents.OfType<ReflectionProjectContent>())
            {
                if (content != this)
                    AddReferencedContent(content);
            }
        }
    }
}
