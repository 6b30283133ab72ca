using System;
using System.Linq;
using Ranorex.Core;
using Ranorex.Core.Repository;

// ReSharper disable once CheckNamespace
namespace Ranorex {
	/// <summary>
	/// Adapter class for element identifier type <b>excelrange</b>.
	/// </summary>
	public class ExcelRange : Adapter {
		/// <summary>Creates no binding</summary>
		protected ExcelRange() { }
		
		/// <summary>Creates a new typed object from a generic <see cref="Element"/>.</summary>
		/// <param name="element">The Ranorex <see cref="Element"/> the adapter is created from</param>
		public ExcelRange(Element element) : base(element) {}

		/// <summary>
		/// Attribute path 'address' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		public virtual String Address {
			get {
				return GetAttributeValue<String>("address");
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
		/// Action 'getexcelrangeobject'<br/>
		/// </summary>
		[CLSCompliant(false)]
		public virtual global::Microsoft.Office.Interop.Excel.Range GetExcelRangeObject() {
			return (Microsoft.Office.Interop.Excel.Range)Element.InvokeAction("getexcelrangeobject");
		}

		/// <summary>The capability string this adapter binds to.</summary>
		protected override String[] RequiredCapabilities {
			get {
				return new[] { "excelrange" };
			}
		}
		
		/// <summary>
		/// Implicit conversion operator to create a new <see cref="ExcelRange"/> instance from a valid element path string. 
		/// </summary>
		/// <param name="path">The path that contained elements are searched in.</param>
		/// <returns>An instance representing a matching Ranorex <see cref="Element"/>. This method never returns null. If no valid path is given an exception will be thrown.</returns>
		/// <exception cref="T:Ranorex.ElementNotFoundException" />
		public static implicit operator ExcelRange(string path) {
			return FromPath(path);
		}
		
		/// <summary>
		/// Fluent conversion operator to create a new <see cref="ExcelRange"/> instance from a valid element path string. 
		/// </summary>
		/// <param name="path">The path that contained elements are searched in.</param>
		/// <returns>An instance representing a matching Ranorex <see cref="Element"/>. This method never returns null. If no valid path is given an exception will be thrown.</returns>
		/// <exception cref="T:Ranorex.ElementNotFoundException" />
		public static ExcelRange FromPath(string path) {
			return new ExcelRange(Element.FromPath(path));
		}
		
		/// <summary>
		/// Implicit conversion operator to create a new <see cref="ExcelRange"/> instance from a <see cref="Element"/>. 
		/// </summary>
		/// <param name="element">The Ranorex element that will be treated as a ExcelRange.</param>
		/// <returns>A instance representing the Ranorex <see cref="Element"/>.</returns>
		/// <exception cref="T:Ranorex.AdapterCreationException" />
		public static implicit operator ExcelRange(Ranorex.Core.Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Fluent conversion operator to create a new <see cref="ExcelRange"/> instance from a <see cref="Element"/>. 
		/// </summary>
		/// <param name="element">The Ranorex element that will be treated as a ExcelRange.</param>
		/// <returns>A instance representing the Ranorex <see cref="Element"/>.</returns>
		/// <exception cref="T:Ranorex.AdapterCreationException" />
		public static ExcelRange FromElement(Ranorex.Core.Element element) {
			return new ExcelRange(element);
		}
	} // ExcelRange
} // Ranorex
