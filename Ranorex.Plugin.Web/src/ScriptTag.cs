using System;
using System.Xml.Serialization;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>The wrapper class that represents the html element &lt;script&gt;.</summary>
	public class ScriptTag : WebElement
	{
		/// <summary>For internal use only. Creates an uninitialized
		/// instance of this class.</summary>
		protected ScriptTag()
			: base()
		{
		} 
		
		/// <summary>For internal use only. Creates a new wrapper class, which is based
		/// on the given <see cref="Ranorex.Core.Element"/>.</summary>
		public ScriptTag(Ranorex.Core.Element element)
			: base(element)
		{
		} 
		
		/// <summary>Gets or sets the value of attribute 'async'.</summary>
		public virtual string Async
		{
			get { return GetAttributeValue<string>("async"); }
			set { Element.SetAttributeValue("async", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'event'.</summary>
		public virtual string Event
		{
			get { return GetAttributeValue<string>("event"); }
			set { Element.SetAttributeValue("event", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'for'.</summary>
		public virtual string For
		{
			get { return GetAttributeValue<string>("for"); }
			set { Element.SetAttributeValue("for", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'language'.</summary>
		public virtual string Language
		{
			get { return GetAttributeValue<string>("language"); }
			set { Element.SetAttributeValue("language", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'src'.</summary>
		public virtual string Src
		{
			get { return GetAttributeValue<string>("src"); }
			set { Element.SetAttributeValue("src", value); }
		} 
		
		/// <summary>Gets or sets the value of attribute 'type'.</summary>
		public virtual string Type
		{
			get { return GetAttributeValue<string>("type"); }
			set { Element.SetAttributeValue("type", value); }
		} 
		
		/// <summary>
		///  Gets the required capabilities for this type cast.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] {"scripttag"}; }
		}
 
		/// <summary>Returns the underlying <see cref="ScriptTag"/> type for
		/// the given path string.</summary> 
		public static implicit operator ScriptTag(string path) 
		{
			return ScriptTag.FromPath(path);
		} 

		/// <summary>Returns the underlying <see cref="ScriptTag"/> type for
		/// the given path.</summary>
		public static ScriptTag FromPath(string path) 
		{
			return new ScriptTag(Ranorex.Core.Element.FromPath(path));
		} 

		/// <summary>Returns the underlying <see cref="ScriptTag"/> type for
		/// the given element.</summary>
		public static implicit operator ScriptTag(Ranorex.Core.Element element) 
		{
			return ScriptTag.FromElement(element);
		} 

		/// <summary>Returns the underlying <see cref="ScriptTag"/> type for
		/// the given element.</summary>
		public static ScriptTag FromElement(Ranorex.Core.Element element) 
		{
			return new ScriptTag(element);
		} 
	}
} // namespace Ranorex
