using System;
using System.Linq;
using Ranorex.Core;

// ReSharper disable once CheckNamespace
namespace Ranorex {
	/// <summary>
	/// Adapter class for element identifier type <b>exceloleobject</b>.
	/// </summary>
	public class ExcelOleObject : Adapter {
		/// <summary>Creates no binding</summary>
		protected ExcelOleObject() { }
		
		/// <summary>Creates a new typed object from a generic <see cref="Element"/>.</summary>
		/// <param name="element">The Ranorex <see cref="Element"/> the adapter is created from</param>
		public ExcelOleObject(Element element) : base(element) {}

		/// <summary>
		/// Attribute path 'objectname' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		public virtual String ObjectName {
			get {
				return GetAttributeValue<String>("objectname");
			}
		}
		
		/// <summary>
		/// Attribute path 'oletype' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		public virtual String OleType {
			get {
				return GetAttributeValue<String>("oletype");
			}
		}
		
		/// <summary>
		/// Attribute path 'progid' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		public virtual String ProgId {
			get {
				return GetAttributeValue<String>("progid");
			}
		}
		
		/// <summary>
		/// Attribute path 'sourcename' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		public virtual String SourceName {
			get {
				return GetAttributeValue<String>("sourcename");
			}
		}

		/// <summary>
		/// Action 'getoleobject'<br/>
		/// </summary>
		[CLSCompliant(false)]
		public virtual global::Microsoft.Office.Interop.Excel.OLEObject GetOleObject() {
			return (Microsoft.Office.Interop.Excel.OLEObject)Element.InvokeAction("getoleobject");
		}

		/// <summary>The capability string this adapter binds to.</summary>
		protected override String[] RequiredCapabilities {
			get {
				return new[] { "exceloleobject" };
			}
		}
		
		/// <summary>
		/// Implicit conversion operator to create a new <see cref="ExcelOleObject"/> instance from a valid element path string. 
		/// </summary>
		/// <param name="path">The path that contained elements are searched in.</param>
		/// <returns>An instance representing a matching Ranorex <see cref="Element"/>. This method never returns null. If no valid path is given an exception will be thrown.</returns>
		/// <exception cref="T:Ranorex.ElementNotFoundException" />
		public static implicit operator ExcelOleObject(string path) {
			return FromPath(path);
		}
		
		/// <summary>
		/// Fluent conversion operator to create a new <see cref="ExcelOleObject"/> instance from a valid element path string. 
		/// </summary>
		/// <param name="path">The path that contained elements are searched in.</param>
		/// <returns>An instance representing a matching Ranorex <see cref="Element"/>. This method never returns null. If no valid path is given an exception will be thrown.</returns>
		/// <exception cref="T:Ranorex.ElementNotFoundException" />
		public static ExcelOleObject FromPath(string path) {
			return new ExcelOleObject(Element.FromPath(path));
		}
		
		/// <summary>
		/// Implicit conversion operator to create a new <see cref="ExcelOleObject"/> instance from a <see cref="Element"/>. 
		/// </summary>
		/// <param name="element">The Ranorex element that will be treated as a ExcelOleObject.</param>
		/// <returns>A instance representing the Ranorex <see cref="Element"/>.</returns>
		/// <exception cref="T:Ranorex.AdapterCreationException" />
		public static implicit operator ExcelOleObject(Ranorex.Core.Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Fluent conversion operator to create a new <see cref="ExcelOleObject"/> instance from a <see cref="Element"/>. 
		/// </summary>
		/// <param name="element">The Ranorex element that will be treated as a ExcelOleObject.</param>
		/// <returns>A instance representing the Ranorex <see cref="Element"/>.</returns>
		/// <exception cref="T:Ranorex.AdapterCreationException" />
		public static ExcelOleObject FromElement(Ranorex.Core.Element element) {
			return new ExcelOleObject(element);
		}
	} // ExcelOleObject
} // Ranorex
