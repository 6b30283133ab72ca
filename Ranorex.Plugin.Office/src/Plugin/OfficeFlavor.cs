/*
 * Defines the singleton Office flavor, built with the Win32 flavor's name as its third base
 * argument and exposed with its name through static fields.
 */
using System.Reflection;
using Microsoft.Win32;
using Excel = Microsoft.Office.Interop.Excel;
using NLog;
using Ranorex.Core;
using static Ranorex.Core.Util;
namespace Ranorex.Plugin {
    /// <summary>
    /// A Office plugin flavor for interop access.
    /// </summary>
    [Obfuscation]
    public class OfficeFlavor : Flavor {
        internal const uint VBA_E_IGNORE = 0x800AC472;

        internal static readonly string Display_Name = "Office";
        /// <summary>
        /// Static fields initialize in textual order, so Display_Name must stay above Instance and
        /// FlavorName below it; otherwise the constructor would get a null name, or FlavorName
        /// would read from a null Instance.
        /// </summary>
        internal static readonly OfficeFlavor Instance = new OfficeFlavor();
        internal static readonly string FlavorName = Instance.Name;
        
        private OfficeFlavor() : base(Display_Name, 
                                      "The Microsoft Office flavor.", 
                                      Win32Flavor.Instance.Name) {
        }
    }
}
