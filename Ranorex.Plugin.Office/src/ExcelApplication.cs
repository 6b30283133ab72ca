using System;
using System.Linq;
using Ranorex.Core;

// ReSharper disable once CheckNamespace
namespace Ranorex {
	/// <summary>
	/// Adapter class for element identifier type <b>excelapplication</b>.
	/// </summary>
	public class ExcelApplication : Adapter {
		/// <summary>Creates no binding</summary>
		protected ExcelApplication() { }
		
		/// <summary>Creates a new typed object from a generic <see cref="Element"/>.</summary>
		/// <param name="element">The Ranorex <see cref="Element"/> the adapter is created from</param>
		public ExcelApplication(Element element) : base(element) {}

		/// <summary>
		/// Attribute path 'caption' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		public virtual String Caption {
			get {
				return GetAttributeValue<String>("caption");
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
		/// Attribute path 'ready' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		public virtual Boolean Ready {
			get {
				return GetAttributeValue<Boolean>("ready");
			}
		}
		
		/// <summary>
		/// Attribute path 'version' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		public virtual String Version {
			get {
				return GetAttributeValue<String>("version");
			}
		}

		/// <summary>
		/// Action 'getexcelapplicationobject'<br/>
		/// </summary>
		[CLSCompliant(false)]
		public virtual global::Microsoft.Office.Interop.Excel.Application GetExcelApplicationObject() {
			return (Microsoft.Office.Interop.Excel.Application)Element.InvokeAction("getexcelapplicationobject");
		}

		/// <summary>The capability string this adapter binds to.</summary>
		protected override String[] RequiredCapabilities {
			get {
				return new[] { "excelapplication" };
			}
		}
		
		/// <summary>
		/// Implicit conversion operator to create a new <see cref="ExcelApplication"/> instance from a valid element path string. 
		/// </summary>
		/// <param name="path">The path that contained elements are searched in.</param>
		/// <returns>An instance representing a matching Ranorex <see cref="Element"/>. This method never returns null. If no valid path is given an exception will be thrown.</returns>
		/// <exception cref="T:Ranorex.ElementNotFoundException" />
		public static implicit operator ExcelApplication(string path) {
			return FromPath(path);
		}
		
		/// <summary>
		/// Fluent conversion operator to create a new <see cref="ExcelApplication"/> instance from a valid element path string. 
		/// </summary>
		/// <param name="path">The path that contained elements are searched in.</param>
		/// <returns>An instance representing a matching Ranorex <see cref="Element"/>. This method never returns null. If no valid path is given an exception will be thrown.</returns>
		/// <exception cref="T:Ranorex.ElementNotFoundException" />
		public static ExcelApplication FromPath(string path) {
			return new ExcelApplication(Element.FromPath(path));
		}
		
		/// <summary>
		/// Implicit conversion operator to create a new <see cref="ExcelApplication"/> instance from a <see cref="Element"/>. 
		/// </summary>
		/// <param name="element">The Ranorex element that will be treated as a ExcelApplication.</param>
		/// <returns>A instance representing the Ranorex <see cref="Element"/>.</returns>
		/// <exception cref="T:Ranorex.AdapterCreationException" />
		public static implicit operator ExcelApplication(Ranorex.Core.Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Fluent conversion operator to create a new <see cref="ExcelApplication"/> instance from a <see cref="Element"/>. 
		/// </summary>
		/// <param name="element">The Ranorex element that will be treated as a ExcelApplication.</param>
		/// <returns>A instance representing the Ranorex <see cref="Element"/>.</returns>
		/// <exception cref="T:Ranorex.AdapterCreationException" />
		public static ExcelApplication FromElement(Ranorex.Core.Element element) {
			return new ExcelApplication(element);
		}
	} // ExcelApplication
} // Ranorex
