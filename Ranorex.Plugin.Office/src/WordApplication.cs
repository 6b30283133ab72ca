using System;
using System.Linq;
using Ranorex.Core;
using Ranorex.Core.Repository;

// ReSharper disable once CheckNamespace
namespace Ranorex {
	/// <summary>
	/// Adapter class for element identifier type <b>wordapplication</b>.
	/// </summary>
	public class WordApplication : Adapter {
		/// <summary>Creates no binding</summary>
		protected WordApplication() { }
		
		/// <summary>Creates a new typed object from a generic <see cref="Element"/>.</summary>
		/// <param name="element">The Ranorex <see cref="Element"/> the adapter is created from</param>
		public WordApplication(Element element) : base(element) {}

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
		/// Attribute path 'version' (getter only)<br/>
		/// <see cref="Adapter.GetAttributeValue{TValue}(string)"/>
		/// </summary>
		public virtual String Version {
			get {
				return GetAttributeValue<String>("version");
			}
		}

		/// <summary>
		/// Action 'getwordapplicationobject'<br/>
		/// </summary>
		[CLSCompliant(false)]
		public virtual global::Microsoft.Office.Interop.Word.Application GetWordApplicationObject() {
			return (Microsoft.Office.Interop.Word.Application)Element.InvokeAction("getwordapplicationobject");
		}

		/// <summary>The capability string this adapter binds to.</summary>
		protected override String[] RequiredCapabilities {
			get {
				return new[] { "wordapplication" };
			}
		}
		
		/// <summary>
		/// Implicit conversion operator to create a new <see cref="WordApplication"/> instance from a valid element path string. 
		/// </summary>
		/// <param name="path">The path that contained elements are searched in.</param>
		/// <returns>An instance representing a matching Ranorex <see cref="Element"/>. This method never returns null. If no valid path is given an exception will be thrown.</returns>
		/// <exception cref="T:Ranorex.ElementNotFoundException" />
		public static implicit operator WordApplication(string path) {
			return FromPath(path);
		}
		
		/// <summary>
		/// Fluent conversion operator to create a new <see cref="WordApplication"/> instance from a valid element path string. 
		/// </summary>
		/// <param name="path">The path that contained elements are searched in.</param>
		/// <returns>An instance representing a matching Ranorex <see cref="Element"/>. This method never returns null. If no valid path is given an exception will be thrown.</returns>
		/// <exception cref="T:Ranorex.ElementNotFoundException" />
		public static WordApplication FromPath(string path) {
			return new WordApplication(Element.FromPath(path));
		}
		
		/// <summary>
		/// Implicit conversion operator to create a new <see cref="WordApplication"/> instance from a <see cref="Element"/>. 
		/// </summary>
		/// <param name="element">The Ranorex element that will be treated as a WordApplication.</param>
		/// <returns>A instance representing the Ranorex <see cref="Element"/>.</returns>
		/// <exception cref="T:Ranorex.AdapterCreationException" />
		public static implicit operator WordApplication(Ranorex.Core.Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Fluent conversion operator to create a new <see cref="WordApplication"/> instance from a <see cref="Element"/>. 
		/// </summary>
		/// <param name="element">The Ranorex element that will be treated as a WordApplication.</param>
		/// <returns>A instance representing the Ranorex <see cref="Element"/>.</returns>
		/// <exception cref="T:Ranorex.AdapterCreationException" />
		public static WordApplication FromElement(Ranorex.Core.Element element) {
			return new WordApplication(element);
		}
	} // WordApplication
} // Ranorex
