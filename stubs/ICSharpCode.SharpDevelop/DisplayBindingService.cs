// Stand-in of the IDE framework's display binding service (ICSharpCode.SharpDevelop, not served): the manifest's
// display bindings (path /SharpDevelop/Workbench/DisplayBindings, attribute fileNamePattern), the first that accepts
// a file name makes its view (a binding whose class cannot be created is left out with a warning); SetDefaultCodon
// is taken and not kept (nothing here asks which binding an extension opens with).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop
{
    public static class DisplayBindingService
    {
        public const string DisplayBindingPath = "/SharpDevelop/Workbench/DisplayBindings";

        static List<KeyValuePair<Codon, IDisplayBinding>> bindings;

        static List<KeyValuePair<Codon, IDisplayBinding>> Bindings
        {
            get
            {
                if (bindings == null)
                {
                    bindings = new List<KeyValuePair<Codon, IDisplayBinding>>();
                    foreach (var codon in AddInTree.BuildCodons(DisplayBindingPath, null).Where(c => c["class"] != ""))
                    {
                        try
                        {
                            bindings.Add(new KeyValuePair<Codon, IDisplayBinding>(codon, (IDisplayBinding)codon.BuildItem(null)));
                        }
                        catch (TypeLoadException e)
                        {
                            LoggingService.Warn("Display binding " + codon.Id + " not created: " + e.Message);
                        }
                    }
                }
                return bindings;
            }
        }

        public static void SetDefaultCodon(string extension, string codonId)
        {
        }

        public static IDisplayBinding GetBindingPerFileName(string fileName)
        {
            foreach (var binding in Bindings)
            {
                var pattern = binding.Key["fileNamePattern"];
                if (pattern != "" && !Regex.IsMatch(fileName, pattern, RegexOptions.IgnoreCase))
                {
                    continue;
                }
                if (binding.Value.CanCreateContentForFile(fileName))
                {
                    return binding.Value;
                }
            }
            return null;
        }
    }
}
