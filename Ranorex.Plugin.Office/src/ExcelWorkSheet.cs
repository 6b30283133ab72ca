using System;
using System.Linq;
using Ranorex.Core;
using Ranorex.Core.Repository;

// ReSharper disable once CheckNamespace
namespace Ranorex {
	/// <summary>
	/// Adapter class for element identifier type <b>excelworksheet</b>.
	/// </summary>
	public class ExcelWorkSheet : Adapter {
		/// <summary>Creates no binding</summary>
		protected ExcelWorkSheet() { }
		
		/// <summary>Creates a new typed object from a generic <see cref="Element"/>.</summary>
		/// <param name="element">The Ranorex <see cref="Element"/> the adapter is created from</param>
		public ExcelWorkSheet(Element element) : base(element) {}

		/// <summary>
		/// Attribute path 'index' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		public virtual Int32 Index {
			get {
				return GetAttributeValue<Int32>("index");
			}
		}
		
		/// <summary>
		/// Attribute path 'name' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		public virtual String Name {
			get {
				return GetAttributeValue<String>("name");
			}
		}

		/// <summary>
		/// Action 'getexcelworksheetobject'<br/>
		/// </summary>
		[CLSCompliant(false)]
		public virtual global::Microsoft.Office.Interop.Excel.Worksheet GetExcelWorkSheetObject() {
			return (Microsoft.Office.Interop.Excel.Worksheet)Element.InvokeAction("getexcelworksheetobject");
		}

		/// <summary>The capability string this adapter binds to.</summary>
		protected override String[] RequiredCapabilities {
			get {
				return new[] { "excelworksheet" };
			}
		}
		
		/// <summary>
		/// Implicit conversion operator to create a new <see cref="ExcelWorkSheet"/> instance from a valid element path string. 
		/// </summary>
		/// <param name="path">The path that contained elements are searched in.</param>
		/// <returns>An instance representing a matching Ranorex <see cref="Element"/>. This method never returns null. If no valid path is given an exception will be thrown.</returns>
		/// <exception cref="T:Ranorex.ElementNotFoundException" />
		public static implicit operator ExcelWorkSheet(string path) {
			return FromPath(path);
		}
		
		/// <summary>
		/// Fluent conversion operator to create a new <see cref="ExcelWorkSheet"/> instance from a valid element path string. 
		/// </summary>
		/// <param name="path">The path that contained elements are searched in.</param>
		/// <returns>An instance representing a matching Ranorex <see cref="Element"/>. This method never returns null. If no valid path is given an exception will be thrown.</returns>
		/// <exception cref="T:Ranorex.ElementNotFoundException" />
		public static ExcelWorkSheet FromPath(string path) {
			return new ExcelWorkSheet(Element.FromPath(path));
		}
		
		/// <summary>
		/// Implicit conversion operator to create a new <see cref="ExcelWorkSheet"/> instance from a <see cref="Element"/>. 
		/// </summary>
		/// <param name="element">The Ranorex element that will be treated as a ExcelWorkSheet.</param>
		/// <returns>A instance representing the Ranorex <see cref="Element"/>.</returns>
		/// <exception cref="T:Ranorex.AdapterCreationException" />
		public static implicit operator ExcelWorkSheet(Ranorex.Core.Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Fluent conversion operator to create a new <see cref="ExcelWorkSheet"/> instance from a <see cref="Element"/>. 
		/// </summary>
		/// <param name="element">The Ranorex element that will be treated as a ExcelWorkSheet.</param>
		/// <returns>A instance representing the Ranorex <see cref="Element"/>.</returns>
		/// <exception cref="T:Ranorex.AdapterCreationException" />
		public static ExcelWorkSheet FromElement(Ranorex.Core.Element element) {
			return new ExcelWorkSheet(element);
		}
	} // ExcelWorkSheet
} // Ranorex
