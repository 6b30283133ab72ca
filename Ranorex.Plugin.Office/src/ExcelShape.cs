using System;
using System.Linq;
using Ranorex.Core;
using Ranorex.Core.Repository;

// ReSharper disable once CheckNamespace
namespace Ranorex {
	/// <summary>
	/// Adapter class for element identifier type <b>excelshape</b>.
	/// </summary>
	public class ExcelShape : Adapter {
		/// <summary>Creates no binding</summary>
		protected ExcelShape() { }
		
		/// <summary>Creates a new typed object from a generic <see cref="Element"/>.</summary>
		/// <param name="element">The Ranorex <see cref="Element"/> the adapter is created from</param>
		public ExcelShape(Element element) : base(element) {}

		/// <summary>
		/// Attribute path 'alternativetext' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		public virtual String AlternativeText {
			get {
				return GetAttributeValue<String>("alternativetext");
			}
		}
		
		/// <summary>
		/// Attribute path 'autoshapetype' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		[CLSCompliant(false)]
		public virtual global::Microsoft.Office.Core.MsoAutoShapeType AutoShapeType {
			get {
				return GetAttributeValue<global::Microsoft.Office.Core.MsoAutoShapeType>("autoshapetype");
			}
		}
		
		/// <summary>
		/// Attribute path 'controlformatvalue' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		public virtual String ControlFormatValue {
			get {
				return GetAttributeValue<String>("controlformatvalue");
			}
		}
		
		/// <summary>
		/// Attribute path 'formcontroltype' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		[CLSCompliant(false)]
		public virtual global::Microsoft.Office.Interop.Excel.XlFormControl FormControlType {
			get {
				return GetAttributeValue<global::Microsoft.Office.Interop.Excel.XlFormControl>("formcontroltype");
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
		/// Attribute path 'objectprogid' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		public virtual String ObjectProgId {
			get {
				return GetAttributeValue<String>("objectprogid");
			}
		}
		
		/// <summary>
		/// Attribute path 'placement' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		[CLSCompliant(false)]
		public virtual global::Microsoft.Office.Interop.Excel.XlPlacement Placement {
			get {
				return GetAttributeValue<global::Microsoft.Office.Interop.Excel.XlPlacement>("placement");
			}
		}
		
		/// <summary>
		/// Attribute path 'type' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		[CLSCompliant(false)]
		public virtual global::Microsoft.Office.Core.MsoShapeType Type {
			get {
				return GetAttributeValue<global::Microsoft.Office.Core.MsoShapeType>("type");
			}
		}
		
		/// <summary>
		/// Attribute path 'zorderposition' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		public virtual Int32 ZOrderPosition {
			get {
				return GetAttributeValue<Int32>("zorderposition");
			}
		}

		/// <summary>
		/// Action 'getexcelshapeobject'<br/>
		/// </summary>
		[CLSCompliant(false)]
		public virtual global::Microsoft.Office.Interop.Excel.Shape GetExcelShapeObject() {
			return (Microsoft.Office.Interop.Excel.Shape)Element.InvokeAction("getexcelshapeobject");
		}

		/// <summary>The capability string this adapter binds to.</summary>
		protected override String[] RequiredCapabilities {
			get {
				return new[] { "excelshape" };
			}
		}
		
		/// <summary>
		/// Implicit conversion operator to create a new <see cref="ExcelShape"/> instance from a valid element path string. 
		/// </summary>
		/// <param name="path">The path that contained elements are searched in.</param>
		/// <returns>An instance representing a matching Ranorex <see cref="Element"/>. This method never returns null. If no valid path is given an exception will be thrown.</returns>
		/// <exception cref="T:Ranorex.ElementNotFoundException" />
		public static implicit operator ExcelShape(string path) {
			return FromPath(path);
		}
		
		/// <summary>
		/// Fluent conversion operator to create a new <see cref="ExcelShape"/> instance from a valid element path string. 
		/// </summary>
		/// <param name="path">The path that contained elements are searched in.</param>
		/// <returns>An instance representing a matching Ranorex <see cref="Element"/>. This method never returns null. If no valid path is given an exception will be thrown.</returns>
		/// <exception cref="T:Ranorex.ElementNotFoundException" />
		public static ExcelShape FromPath(string path) {
			return new ExcelShape(Element.FromPath(path));
		}
		
		/// <summary>
		/// Implicit conversion operator to create a new <see cref="ExcelShape"/> instance from a <see cref="Element"/>. 
		/// </summary>
		/// <param name="element">The Ranorex element that will be treated as a ExcelShape.</param>
		/// <returns>A instance representing the Ranorex <see cref="Element"/>.</returns>
		/// <exception cref="T:Ranorex.AdapterCreationException" />
		public static implicit operator ExcelShape(Ranorex.Core.Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Fluent conversion operator to create a new <see cref="ExcelShape"/> instance from a <see cref="Element"/>. 
		/// </summary>
		/// <param name="element">The Ranorex element that will be treated as a ExcelShape.</param>
		/// <returns>A instance representing the Ranorex <see cref="Element"/>.</returns>
		/// <exception cref="T:Ranorex.AdapterCreationException" />
		public static ExcelShape FromElement(Ranorex.Core.Element element) {
			return new ExcelShape(element);
		}
	} // ExcelShape
} // Ranorex
