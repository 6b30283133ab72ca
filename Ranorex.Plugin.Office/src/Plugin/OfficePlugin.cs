/*
 * Registers the Office flavor with the element engine. The constructor passes eight capabilities
 * for Word and Excel objects, the single OfficeFlavor, six lineage glue rules and one adapter type
 * per capability. Capability keys are the lowercase forms of the display names, and the same keys
 * appear in the adapter table and in the capabilities that flavor elements report. Static helpers
 * read properties and call methods on COM objects late-bound through reflection, and
 * GetTypesForComObject probes which Excel interop interfaces an object implements. Initialize
 * hooks weight-resolving handlers onto three attributes so that specific Excel and native-window
 * cases get weight 100.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Accessibility;
using Ranorex.Plugin;
using Ranorex.Core;
using ReflectionEx = System.Reflection;
namespace Ranorex.Plugin {
    /// <summary>
    /// A plugin for Office UI elements.
    /// </summary>
    public class OfficePlugin : FlavorPlugin {
        internal static readonly string OfficePluginDiscription = "A plugin for Microsoft Office UI elements.";
        internal static readonly string OfficePluginUrl         = "http://www.plugin-vendor.example";
        
        internal static readonly string ExcelAppCapabilityDiscription = "Capability of an Excel Application.";

        internal static readonly string ExcelAppCapabilityDisplayName = "ExcelApplication";
        /// <summary>
        /// Each ...Name field lowercases the display name above it with invariant casing, for
        /// example ExcelApplication to excelapplication. Static fields initialize in textual order,
        /// so each display name must stay above the field derived from it.
        /// </summary>
        internal static readonly string ExcelAppCapabilityName = ExcelAppCapabilityDisplayName.ToLowerInvariant();
        internal static readonly string ExcelAppCapabilityShortName = "ExcelApp";

        internal static readonly string ExcelWorkBookCapabilityDiscription = "Capability of an Excel WorkBook.";

        internal static readonly string ExcelWorkBookCapabilityDisplayName = "ExcelWorkBook";
        internal static readonly string ExcelWorkBookCapabilityName = ExcelWorkBookCapabilityDisplayName.ToLowerInvariant();
        internal static readonly string ExcelWorkBookCapabilityShortName = "WorkBook";

        internal static readonly string ExcelWorkSheetCapabilityDiscription = "Capability of an Excel WorkSheet.";

        internal static readonly string ExcelWorkSheetCapabilityDisplayName = "ExcelWorkSheet";
        internal static readonly string ExcelWorkSheetCapabilityName = ExcelWorkSheetCapabilityDisplayName.ToLowerInvariant();
        internal static readonly string ExcelWorkSheetCapabilityShortName = "WorkSheet";

        internal static readonly string ExcelRangeCapabilityDiscription = "Capability of an Excel Range.";

        internal static readonly string ExcelRangeCapabilityDisplayName = "ExcelRange";
        internal static readonly string ExcelRangeCapabilityName = ExcelRangeCapabilityDisplayName.ToLowerInvariant();
        internal static readonly string ExcelRangeCapabilityShortName = "Range";

        internal static readonly string ExcelShapeCapabilityDiscription = "Capability of an Excel Shape.";

        internal static readonly string ExcelShapeCapabilityDisplayName = "ExcelShape";
        internal static readonly string ExcelShapeCapabilityName = ExcelShapeCapabilityDisplayName.ToLowerInvariant();
        internal static readonly string ExcelShapeCapabilityShortName = "Shape";

        internal static readonly string ExcelOleObjectCapabilityDiscription = "Capability of an Excel OleObject.";

        internal static readonly string ExcelOleObjectCapabilityDisplayName = "ExcelOleObject";
        internal static readonly string ExcelOleObjectCapabilityName = ExcelOleObjectCapabilityDisplayName.ToLowerInvariant();
        internal static readonly string ExcelOleObjectCapabilityShortName = "OleObject";

        internal static readonly string WordAppCapabilityDiscription = "Capability of an Word Application.";

        internal static readonly string WordAppCapabilityDisplayName = "WordApplication";
        internal static readonly string WordAppCapabilityName = WordAppCapabilityDisplayName.ToLowerInvariant();
        internal static readonly string WordAppCapabilityShortName = "WordApp";

        internal static readonly string WordDocumentCapabilityDiscription = "Capability of an Word Document.";

        internal static readonly string WordDocumentCapabilityDisplayName = "WordDocument";
        internal static readonly string WordDocumentCapabilityName = WordDocumentCapabilityDisplayName.ToLowerInvariant();
        internal static readonly string WordDocumentCapabilityShortName = "WordDoc";

        /// <summary>
        /// GetCapabilities, GetFlavors, GetGlueRules and GetAdapterTypes are static, so they can
        /// run while the base constructor arguments are built. The static string fields they read
        /// are already set before any instance exists.
        /// </summary>
        public OfficePlugin() :
            base("Office",
                 OfficePlugin.OfficePluginDiscription,
                 OfficePlugin.OfficePluginUrl,

                 GetCapabilities(),
                 GetFlavors(),
                 GetGlueRules(),
                 GetAdapterTypes()) {
        }

        #region Obj
        /// <summary>
        /// The late-bound value is converted with Convert.ToBoolean: a null value gives false, a
        /// value that cannot be converted throws, and so does a failure of the read itself.
        /// </summary>
        public static bool GetObjectBoolProp(object excelObjet, string propertyName) {
            return Convert.ToBoolean(GetObjectProp(excelObjet, propertyName));
        }

        /// <summary>
        /// Convert.ToString turns a null property value into an empty string, and any other value
        /// into its string form.
        /// </summary>
        public static string GetObjectStringProp(object excelObjet, string propertyName) {
            return Convert.ToString(GetObjectProp(excelObjet, propertyName));
        }

        /// <summary>
        /// Reads the named instance property through Type.InvokeMember with an empty argument list,
        /// which goes through late binding on a COM object. A missing property or a failing read
        /// throws, so callers that must not fail wrap the call, as ExcelApplicationFlavorElement
        /// does for Ready.
        /// </summary>
        public static object GetObjectProp(object excelObjet, string propertyName) {
            return excelObjet.GetType().InvokeMember(propertyName, ReflectionEx.BindingFlags.Instance | ReflectionEx.BindingFlags.GetProperty, null, excelObjet, new object[] { });
        }

        /// <summary>
        /// Invokes the method whose name arrives in propertyName and passes args as given.
        /// Exceptions from the lookup or from the call itself propagate to the caller.
        /// </summary>
        public static object CallObjectMethod(object excelObjet, string propertyName, object[] args) {
            return excelObjet.GetType().InvokeMember(propertyName, ReflectionEx.BindingFlags.InvokeMethod, null, excelObjet, args);
        }
        #endregion
        /// <summary>
        /// Returns every interface type of the Excel interop assembly that the COM object answers
        /// through QueryInterface, in the assembly's type order. It takes the object's IUnknown
        /// pointer once and then asks for each interface, treating a non-zero out pointer as
        /// support. One QueryInterface runs per interface in the assembly, and an object with no
        /// match yields an empty list.
        /// </summary>
        public static List<Type> GetTypesForComObject(object excelComObject) {
            var typeList = new List<Type>();
            var iUnkPtr = Marshal.GetIUnknownForObject(excelComObject);
            // The assembly is found through the Workbook type, so only Excel interop interfaces
            // are probed, never Word or Office core ones.
            var excelInteropTypes = ReflectionEx.Assembly.GetAssembly(typeof(Microsoft.Office.Interop.Excel.Workbook)).GetTypes();
            foreach(var type in excelInteropTypes) {
                Guid guid = type.GUID;
                // Only interface types with a non-empty GUID are probed, and every other type in
                // the assembly is skipped.
                if(type.IsInterface && guid != Guid.Empty) {
                    IntPtr castedObject = IntPtr.Zero;
                    // The HRESULT is not checked; the test below relies on QueryInterface leaving
                    // the out pointer zero when the interface is not supported.
                    Marshal.QueryInterface(iUnkPtr, ref guid, out castedObject);
                    if(castedObject != IntPtr.Zero) {
                        typeList.Add(type);
                    }
                }
            }
            return typeList;
        }

        public override void Initialize() {
            // The base setup runs first, and then the lookups below index the engine's capability
            // table by lowercase capability name and attribute name.
            base.Initialize();

            // The handlers are static and attached with +=, so each call to Initialize adds one
            // more subscription per attribute. Each handler only ever sets the weight to 100 and
            // otherwise leaves it as it arrived.
            ElementEngine.Instance.Capabilities[ExcelRangeCapabilityName].Attributes["address"].WeightResolving += ExcelRangeAddress_WeightResolving;
            ElementEngine.Instance.Capabilities["form".ToLowerInvariant()].Attributes["title"].WeightResolving += FormTitle_WeightResolving;
            ElementEngine.Instance.Capabilities["nativewindow".ToLowerInvariant()].Attributes["class"].WeightResolving += NativeWindow_WeightResolving;
        }

        /// <summary>
        /// For the range address attribute, only elements whose role is Row or Column get weight
        /// 100; every other element keeps the weight it arrived with.
        /// </summary>
        private static void ExcelRangeAddress_WeightResolving(object sender, AttributeDescriptor.WeightResolvingEventArgs e) {
            // Row and Column label are failsave...should not have an Address!
            if(e.Element.Role == Role.Row ||
               e.Element.Role == Role.Column) {
                e.Weight = 100;
            }
        }

        /// <summary>
        /// For the form title attribute, an element that can be viewed as a native window whose
        /// class is exactly XLMAIN (case-sensitive) gets weight 100. Other windows, and elements
        /// that are not native windows, are left alone.
        /// </summary>
        private static void FormTitle_WeightResolving(object sender, AttributeDescriptor.WeightResolvingEventArgs e) {
            // Excel main ...don't susbsitute with WordApp ....
            var formElement = e.Element.As<NativeWindow>();
            if (formElement != null && formElement.Class == "XLMAIN") {
                e.Weight = 100;
            }
        }

        /// <summary>
        /// For the native window class attribute, this acts only on elements whose role is Unknown.
        /// A null class counts as empty, and the class is lowercased before the prefix test, so "F3
        /// Server abc" matches and gets weight 100 while "F3Server" does not.
        /// </summary>
        private static void NativeWindow_WeightResolving (object sender, AttributeDescriptor.WeightResolvingEventArgs e) {
            // No Role means that Role wasn't found
            if(e.Element.Role != Role.Unknown)
                return;
            var form = e.Element.As<NativeWindow>();
            if(form != null && (form.Class ?? string.Empty).ToLowerInvariant().StartsWith("f3 server")) {
                e.Weight = 100;
            }
        }

        /// <summary>
        /// Builds the eight capabilities in a fixed order. Each entry gives a display name, short
        /// name, description, an icon resource or null, the hasNativeElement flag, and one action
        /// that returns the underlying Office interop object. It also gives the attribute list and
        /// two attribute names taken from that list.
        /// </summary>
        private static Capability[] GetCapabilities() {
            List<Capability> caps = new List<Capability>();

            // Word application: the action returns the Word Application interop object, and the
            // attributes match the Excel application's except that there is no Ready.
            caps.Add(new Capability(WordAppCapabilityDisplayName, WordAppCapabilityShortName, WordAppCapabilityDiscription,
                                  Properties.Resources.WordApp,
                                  true,                                                                //hasNativeElement
                                  new ActionDescriptor[] {
                                      new ActionDescriptor(
                                          "GetWordApplicationObject",
                                          "Gets the Word Application object instance for this instance of Word.",
                                          new ActionDescriptor.Argument(
                                            "returns",
                                            typeof(Microsoft.Office.Interop.Word.Application),
                                            "The Word Application object instance."),
                                          new ActionDescriptor.Argument[0])
                                  },

                                  new AttributeDescriptor[] {
                                      new AttributeDescriptor("Caption", "Gets the Caption", typeof(string), 90, true),
                                      new AttributeDescriptor("Name", "Gets the Name", typeof(string), 91, true),
                                      new AttributeDescriptor("Version", "Gets the Version", typeof(string), 9, true)
                                  },
                                  "Caption",
                                  "Version"
                                ));

            // Word document: the attribute set matches the Excel workbook's below, minus
            // FullNameURLEncoded.
            caps.Add(new Capability(WordDocumentCapabilityDisplayName, WordDocumentCapabilityShortName, WordDocumentCapabilityDiscription,
                                  Properties.Resources.WordDoc,
                                  true,                                                                //hasNativeElement
                                  new ActionDescriptor[] {
                                      new ActionDescriptor(
                                          "GetWordDocumentObject",
                                          "Gets the Word Document object instance for this instance of Word.",
                                          new ActionDescriptor.Argument(
                                            "returns",
                                            typeof(Microsoft.Office.Interop.Word.Document),
                                            "The Word Document object instance."),
                                          new ActionDescriptor.Argument[0])
                                  },

                                  new AttributeDescriptor[] {
                                      new AttributeDescriptor("CodeName", "Gets the code name", typeof(string), 90, true),
                                      new AttributeDescriptor("FullName", "Gets the full name", typeof(string), 91, true),
                                      new AttributeDescriptor("Name", "Gets the name", typeof(string), 115, true),
                                      new AttributeDescriptor("Path", "Gets the file path", typeof(string), 110, true),
                                      new AttributeDescriptor("IsReadOnly", "Gets the readonly value", typeof(bool), 9, true),
                                      new AttributeDescriptor("Saved", "Gets the Saved value", typeof(bool), 9, true)
                                  },
                                  "Name",
                                  "Name"
                                ));

            // Excel application: ExcelApplicationFlavorElement serves Caption, Name, Ready and
            // Version for form elements and answers this action only under its all-lowercase name.
            // Ready falls back to false when the late-bound read fails.
            caps.Add(new Capability(ExcelAppCapabilityDisplayName, ExcelAppCapabilityShortName, ExcelAppCapabilityDiscription,
                                  Properties.Resources.ExcelApp,
                                  true,                                                                //hasNativeElement
                                  new ActionDescriptor[] {
                                      new ActionDescriptor(
                                          "GetExcelApplicationObject",
                                          "Gets the Excel Application object instance for this instance of Excel.",
                                          new ActionDescriptor.Argument(
                                            "returns",
                                            typeof(Microsoft.Office.Interop.Excel.Application),
                                            "The Excel Application object instance."),
                                          new ActionDescriptor.Argument[0])
                                  },

                                  new AttributeDescriptor[] {
                                      new AttributeDescriptor("Caption", "Gets the Caption", typeof(string), 90, true),
                                      new AttributeDescriptor("Name", "Gets the Name", typeof(string), 91, true),
                                      new AttributeDescriptor("Ready", "Gets the Ready value", typeof(bool), 9, true),
                                      new AttributeDescriptor("Version", "Gets the Version", typeof(string), 9, true)
                                  },
                                  "Caption",
                                  "Version"
                                ));

            // Excel worksheet: it is identified by Index and Name and uses the same icon resource
            // as the workbook.
            caps.Add(new Capability(ExcelWorkSheetCapabilityDisplayName, ExcelWorkSheetCapabilityShortName, ExcelWorkSheetCapabilityDiscription,
                                  Properties.Resources.ExcelWorkBook,
                                  true,                                                                //hasNativeElement
                                  new ActionDescriptor[] {
                                      new ActionDescriptor(
                                          "GetExcelWorkSheetObject",
                                          "Gets the Worksheet object instance for this instance of Excel.",
                                          new ActionDescriptor.Argument(
                                            "returns",
                                            typeof(Microsoft.Office.Interop.Excel.Worksheet),
                                            "The Worksheet object instance."),
                                          new ActionDescriptor.Argument[0])
                                  },

                                  new AttributeDescriptor[] {
                                      new AttributeDescriptor("Index", "Gets the Index", typeof(int), 105, true),
                                      new AttributeDescriptor("Name", "Gets the Name", typeof(string), 110, true)
                                  },
                                  "Name",
                                  "Name"
                                ));

            // Excel workbook: besides the name and path strings, it exposes the read-only and
            // saved flags as bool.
            caps.Add(new Capability(ExcelWorkBookCapabilityDisplayName, ExcelWorkBookCapabilityShortName, ExcelWorkBookCapabilityDiscription,
                                  Properties.Resources.ExcelWorkBook,
                                  true,                                                                //hasNativeElement
                                  new ActionDescriptor[] {
                                      new ActionDescriptor(
                                          "GetExcelWorkBookObject",
                                          "Gets the Excel Workbook object instance for this instance of the Excel WorkBook.",
                                          new ActionDescriptor.Argument(
                                            "returns",
                                            typeof(Microsoft.Office.Interop.Excel.Workbook),
                                            "The Excel Workbook object instance."),
                                          new ActionDescriptor.Argument[0])
                                  },

                                  new AttributeDescriptor[] {
                                      new AttributeDescriptor("CodeName", "Gets the code name", typeof(string), 90, true),
                                      new AttributeDescriptor("FullName", "Gets the full name", typeof(string), 91, true),
                                      new AttributeDescriptor("FullNameURLEncoded", "Gets the FullNameURLEncoded value", typeof(string), 92, true),
                                      new AttributeDescriptor("Name", "Gets the name", typeof(string), 115, true),
                                      new AttributeDescriptor("Path", "Gets the file path", typeof(string), 110, true),
                                      new AttributeDescriptor("IsReadOnly", "Gets the readonly value", typeof(bool), 9, true),
                                      new AttributeDescriptor("Saved", "Gets the Saved value", typeof(bool), 9, true)
                                  },
                                  "Name",
                                  "Name"
                                ));

            // Excel range: no icon resource is given. Its Address attribute is the one that
            // ExcelRangeAddress_WeightResolving sets to weight 100 for rows and columns.
            caps.Add(new Capability(ExcelRangeCapabilityDisplayName, ExcelRangeCapabilityShortName, ExcelRangeCapabilityDiscription,
                                  null,
                                  true,                                                                //hasNativeElement
                                  new ActionDescriptor[] {
                                      new ActionDescriptor(
                                          "GetExcelRangeObject",
                                          "Gets the Excel Range object instance for this instance of the Cell Row or Column.",
                                          new ActionDescriptor.Argument(
                                            "returns",
                                            typeof(Microsoft.Office.Interop.Excel.Range),
                                            "The Excel Range object instance."),
                                          new ActionDescriptor.Argument[0])
                                  },

                                  new AttributeDescriptor[] {
                                      new AttributeDescriptor("Address", "Gets the Index", typeof(string), 140, true),
                                      new AttributeDescriptor("Name", "Gets the Name", typeof(string), 145, true)
                                  },
                                  "Address",
                                  "Name"
                                ));

            // Excel shape: it passes false for hasNativeElement and has no icon. Some attribute
            // types are Office and Excel enums such as MsoShapeType and XlPlacement, and the
            // descriptions of ObjectProgId and ControlFormatValue name the nested OLEFormat.ProgId
            // and ControlFormat.Value properties.
            caps.Add(new Capability(ExcelShapeCapabilityDisplayName, ExcelShapeCapabilityShortName, ExcelShapeCapabilityDiscription,
                                  null,
                                  false,                                                                //hasNativeElement
                                  new ActionDescriptor[] {
                                      new ActionDescriptor(
                                          "GetExcelShapeObject",
                                          "Gets the Excel Shape object instance for this instance of the Excel Shape.",
                                          new ActionDescriptor.Argument(
                                            "returns",
                                            typeof(Microsoft.Office.Interop.Excel.Shape),
                                            "The Excel Shape object instance."),
                                          new ActionDescriptor.Argument[0])
                                  },

                                              new AttributeDescriptor[] {
                                              new AttributeDescriptor("Name", "Gets the Name", typeof(string), 190, true),
                                                new AttributeDescriptor("AlternativeText", "Gets the AlternativeText", typeof(string), 180, true),
                                                new AttributeDescriptor("AutoShapeType", "Gets the AutoShapeType", typeof(Microsoft.Office.Core.MsoAutoShapeType), 120, true),
                                                new AttributeDescriptor("FormControlType", "Gets the FormControlType", typeof(Microsoft.Office.Interop.Excel.XlFormControl), 130, true),
                                                new AttributeDescriptor("Placement", "Gets the Placement", typeof(Microsoft.Office.Interop.Excel.XlPlacement), 160, true),
                                                new AttributeDescriptor("Type", "Gets the ShapeType", typeof(Microsoft.Office.Core.MsoShapeType), 150, true),
                                                new AttributeDescriptor("ZOrderPosition", "Gets the ZOrderPosition", typeof(int), 170, true),
                                                new AttributeDescriptor("ObjectProgId", "Gets the OLE Object Type for the OLEFormat.ProgId property ", typeof(string), 140, true),
                                                new AttributeDescriptor("ControlFormatValue", "Gets the Value for the ControlFormat.Value property", typeof(string), 110, true)
                                            },
                                  "Name",
                                  "ControlFormatValue"
                                ));

            // Excel OLE object: like the shape, it has no native element and no icon resource.
            caps.Add(new Capability(ExcelOleObjectCapabilityDisplayName, ExcelOleObjectCapabilityShortName, ExcelOleObjectCapabilityDiscription,
                                  null,
                                  false,                                                                //hasNativeElement
                                  new ActionDescriptor[] {
                                      new ActionDescriptor(
                                          "GetOleObject",
                                          "Gets the Excel OleObject object instance for this instance of the Excel OleObject.",
                                          new ActionDescriptor.Argument(
                                            "returns",
                                            typeof(Microsoft.Office.Interop.Excel.OLEObject),
                                            "The Excel OleObject object instance."),
                                          new ActionDescriptor.Argument[0])
                                  },

                                  new AttributeDescriptor[] {
                                      new AttributeDescriptor("ObjectName", "Gets the Name", typeof(string), 110, true),
                                      new AttributeDescriptor("ProgId", "Gets the ProgId", typeof(string), 95, true),
                                      new AttributeDescriptor("OleType", "Gets the OLE Object Type", typeof(string), 9, true),
                                      new AttributeDescriptor("SourceName", "Gets the Source Name", typeof(string), 8, true)
                                  },
                                  "ObjectName",
                                  "OleType"
                                ));

            return caps.ToArray();
        }

        /// <summary>
        /// Registers only the existing OfficeFlavor singleton, so no second flavor instance is
        /// created here.
        /// </summary>
        private static Flavor[] GetFlavors() {
            var flavorList = new List<Flavor>();
            flavorList.Add(OfficeFlavor.Instance);

            return flavorList.ToArray();
        }

        /// <summary>
        /// Returns a new array of six glue rule instances on each call.
        /// </summary>
        private static LineageGlueRule[] GetGlueRules() {
            return new LineageGlueRule[] {
                                          new WordApplicationRule(),
                                          new WordDocumentRule(),
                                          new ExcelApplicationRule(),
                                          new ExcelWorkBookRule(),
                                          new ExcelWorkSheetRule(),
                                          new ExcelWorkSheetElementRule()
                                      };
        }

        /// <summary>
        /// Pairs each lowercase capability name with its adapter type, one entry for each of the
        /// eight capabilities built in GetCapabilities. A name changed there must change here too,
        /// and also in the ExcelAppCapabilityName use in ExcelApplicationFlavorElement.
        /// </summary>
        static KeyValuePair<string, Type>[] GetAdapterTypes() {
            return new KeyValuePair<string, Type>[] {
                new KeyValuePair<string, Type>(WordAppCapabilityName, typeof(Ranorex.WordApplication)),
                new KeyValuePair<string, Type>(WordDocumentCapabilityName, typeof(Ranorex.WordDocument)),
                new KeyValuePair<string, Type>(ExcelAppCapabilityName, typeof(Ranorex.ExcelApplication)),
                new KeyValuePair<string, Type>(ExcelWorkBookCapabilityName, typeof(Ranorex.ExcelWorkBook)),
                new KeyValuePair<string, Type>(ExcelWorkSheetCapabilityName, typeof(Ranorex.ExcelWorkSheet)),
                new KeyValuePair<string, Type>(ExcelShapeCapabilityName, typeof(Ranorex.ExcelShape)),
                new KeyValuePair<string, Type>(ExcelOleObjectCapabilityName, typeof(Ranorex.ExcelOleObject)),
                new KeyValuePair<string, Type>(ExcelRangeCapabilityName, typeof(Ranorex.ExcelRange))
            };
        }
    }
}
