using System;
using System.Linq;
using Ranorex.Core;
using Ranorex.Core.Repository;

// ReSharper disable once CheckNamespace
namespace Ranorex {
	/// <summary>
	/// Adapter class for element identifier type <b>worddocument</b>.
	/// </summary>
	public class WordDocument : Adapter {
		/// <summary>Creates no binding</summary>
		protected WordDocument() { }
		
		/// <summary>Creates a new typed object from a generic <see cref="Element"/>.</summary>
		/// <param name="element">The Ranorex <see cref="Element"/> the adapter is created from</param>
		public WordDocument(Element element) : base(element) {}

		/// <summary>
		/// Attribute path 'codename' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		public virtual String CodeName {
			get {
				return GetAttributeValue<String>("codename");
			}
		}
		
		/// <summary>
		/// Attribute path 'fullname' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		public virtual String FullName {
			get {
				return GetAttributeValue<String>("fullname");
			}
		}
		
		/// <summary>
		/// Attribute path 'isreadonly' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		public virtual Boolean IsReadOnly {
			get {
				return GetAttributeValue<Boolean>("isreadonly");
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
		/// Attribute path 'path' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		public virtual String Path {
			get {
				return GetAttributeValue<String>("path");
			}
		}
		
		/// <summary>
		/// Attribute path 'saved' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		public virtual Boolean Saved {
			get {
				return GetAttributeValue<Boolean>("saved");
			}
		}

		/// <summary>
		/// Action 'getworddocumentobject'<br/>
		/// </summary>
		[CLSCompliant(false)]
		public virtual global::Microsoft.Office.Interop.Word.Document GetWordDocumentObject() {
			return (Microsoft.Office.Interop.Word.Document)Element.InvokeAction("getworddocumentobject");
		}

		/// <summary>The capability string this adapter binds to.</summary>
		protected override String[] RequiredCapabilities {
			get {
				return new[] { "worddocument" };
			}
		}
		
		/// <summary>
		/// Implicit conversion operator to create a new <see cref="WordDocument"/> instance from a valid element path string. 
		/// </summary>
		/// <param name="path">The path that contained elements are searched in.</param>
		/// <returns>An instance representing a matching Ranorex <see cref="Element"/>. This method never returns null. If no valid path is given an exception will be thrown.</returns>
		/// <exception cref="T:Ranorex.ElementNotFoundException" />
		public static implicit operator WordDocument(string path) {
			return FromPath(path);
		}
		
		/// <summary>
		/// Fluent conversion operator to create a new <see cref="WordDocument"/> instance from a valid element path string. 
		/// </summary>
		/// <param name="path">The path that contained elements are searched in.</param>
		/// <returns>An instance representing a matching Ranorex <see cref="Element"/>. This method never returns null. If no valid path is given an exception will be thrown.</returns>
		/// <exception cref="T:Ranorex.ElementNotFoundException" />
		public static WordDocument FromPath(string path) {
			return new WordDocument(Element.FromPath(path));
		}
		
		/// <summary>
		/// Implicit conversion operator to create a new <see cref="WordDocument"/> instance from a <see cref="Element"/>. 
		/// </summary>
		/// <param name="element">The Ranorex element that will be treated as a WordDocument.</param>
		/// <returns>A instance representing the Ranorex <see cref="Element"/>.</returns>
		/// <exception cref="T:Ranorex.AdapterCreationException" />
		public static implicit operator WordDocument(Ranorex.Core.Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Fluent conversion operator to create a new <see cref="WordDocument"/> instance from a <see cref="Element"/>. 
		/// </summary>
		/// <param name="element">The Ranorex element that will be treated as a WordDocument.</param>
		/// <returns>A instance representing the Ranorex <see cref="Element"/>.</returns>
		/// <exception cref="T:Ranorex.AdapterCreationException" />
		public static WordDocument FromElement(Ranorex.Core.Element element) {
			return new WordDocument(element);
		}
	} // WordDocument
} // Ranorex
