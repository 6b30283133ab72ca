namespace Ranorex
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	
	/// <summary>
	/// Provides access to properties, methods and events of a Java element.
	/// </summary>
	public class JavaElement : Ranorex.Adapter
	{
		// -------------------------------------
		// Adapter actions
		// -------------------------------------
		/// <summary>
		/// Invoke a Java method without waiting for return value.
		/// </summary>
		/// <remarks>
		/// You have access to public methods only.
		/// </remarks>
		/// <param name="methodName">Method to invoke.</param>
		/// <param name="args">Values of method's arguments.</param>
		/// <returns>Object returned from invoked method.</returns>
		public object InvokeMethod(string methodName, params object[] args)
		{
			// The method name goes first and the caller's arguments follow, so the host sees one
			// flat array such as [name, a, b].
			var p = new List<object>() { methodName };
			// A null args array (passing null explicitly for params) makes AddRange throw before
			// anything is sent.
			p.AddRange(args);
			// Uses the same action name as the single-argument overload below; only the argument
			// count tells them apart.
			return Element.InvokeAction("invokemethod", p.ToArray());
		}
		// -------------------------------------
		/// <summary>
		/// Creates a new JavaElement instance, but does not set a valid AdapterHost.
		/// </summary>
		protected JavaElement()
		{
		}
		
		/// <summary>
		/// Creates a new JavaElement instance and sets the AdapterHost of this instance to the specified value. 
		/// </summary>
		/// <param name="element">An AdapterHost through which all calls to the represented target resource are made.</param>
		public JavaElement(Ranorex.Core.Element element) : base(element)
		{
		}
		// -------------------------------------
		// Properties
		// -------------------------------------
		
		/// <summary>
		/// Gets the AccessibleDescription of the current JavaElement instance.
		/// </summary>
		public virtual string AccessibleDescription
		{
			get
			{
				// Each property reads a host attribute by its lowercase key; the key must match
				// the host's attribute name exactly.
				return GetAttributeValue<string>("accessibledescription");
			}
		}
		
		/// <summary>
		/// Gets the AccessibleName of the current JavaElement instance.
		/// </summary>
		public virtual string AccessibleName
		{
			get
			{
				return GetAttributeValue<string>("accessiblename");
			}
		}
		
		/// <summary>
		/// Gets the BaseType of the current JavaElement instance.
		/// </summary>
		public virtual string BaseType
		{
			get
			{
				return GetAttributeValue<string>("basetype");
			}
		}
		
		/// <summary>
		/// Gets the FullType of the current JavaElement instance.
		/// </summary>
		public virtual string FullType
		{
			get
			{
				return GetAttributeValue<string>("fulltype");
			}
		}
		
		/// <summary>
		/// Gets the Name of the current JavaElement instance.
		/// </summary>
		public virtual string Name
		{
			get
			{
				return GetAttributeValue<string>("name");
			}
		}
		
		/// <summary>
		/// Gets the RanorexLibVersion of the current JavaElement instance.
		/// </summary>
		public virtual string RanorexLibVersion
		{
			get
			{
				return GetAttributeValue<string>("ranorexlibversion");
			}
		}
		
		/// <summary>
		/// Gets the StyleClass of the current JavaElement instance.
		/// </summary>
		public virtual string StyleClass
		{
			get
			{
				return GetAttributeValue<string>("styleclass");
			}
		}
		
		/// <summary>
		/// Gets the Type of the current JavaElement instance.
		/// </summary>
		public virtual string Type
		{
			get
			{
				return GetAttributeValue<string>("type");
			}
		}
		// -------------------------------------
		// Methods
		// -------------------------------------
		
		/// <summary>
		/// Get the value of the specified property of the current JavaElement instance.
		/// </summary>
		/// <param name="name">Property of Java object whose value should be returned.</param>
		/// <returns>Value of the specified Java object property or null if it doesn't exist.</returns>
		public virtual object GetPropertyValue(string name)
		{
			// The result comes straight from the host action, so its type depends on the Java
			// value returned.
			return Element.InvokeAction("getpropertyvalue", new object[] {
					name});
		}
		
		/// <summary>
		/// Invokes a specified method of the current JavaElement instance.
		/// </summary>
		/// <param name="name">Name of method to invoke.</param>
		/// <remarks>Note: This method waits for completion.</remarks>
		public virtual void InvokeMethod(string name)
		{
			// Sends only the name, so this overload is for methods without arguments; use the
			// params overload to pass values.
			Element.InvokeAction("invokemethod", new object[] {
					name});
		}
		
		/// <summary>
		/// Set the value of the specified property of the current JavaElement instance.
		/// </summary>
		/// <param name="name">Property of Java object whose value should be set.</param>
		/// <param name="value">Value that should be set for specified java object property.</param>
		public virtual void SetPropertyValue(string name, object value)
		{
			// Name and value go in this order as two slots of the argument array.
			Element.InvokeAction("setpropertyvalue", new object[] {
					name,
					value});
		}
		
		/// <summary>
		/// Holds all required capabilities that an host must have to ensure the proper functionality of this adapter. The value is <c>javaelement</c>.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get
			{
				// The capability string must match what the host element reports, or this adapter
				// cannot wrap it.
				return new string[] {
						"javaelement"};
			}
		}
		// -------------------------------------
		// Operators
		// -------------------------------------
		
		/// <summary>Enables implicit conversion from a string to a JavaElement.</summary>
		/// <param name="path">Path of the adapter.</param>
		/// <returns>The resulting JavaElement object.</returns>
		public static implicit operator JavaElement(string path)
		{
			// Path resolution happens here, so a bad path fails at conversion time rather than at
			// first use.
			return new JavaElement(Ranorex.Core.Element.FromPath(path));
		}
		
		/// <summary>
		/// Enables conversion from a string to a JavaElement.
		/// </summary>
		/// <param name="path">Path of the adapter.</param>
		/// <returns>The resulting JavaElement object.</returns>
		public static JavaElement FromPath(string path)
		{
			return new JavaElement(Ranorex.Core.Element.FromPath(path));
		}
		
		/// <summary>Enables implicit conversion from an Element to a JavaElement.</summary>
		/// <param name="element">Element representing the adapter.</param>
		/// <returns>The resulting JavaElement object.</returns>
		public static implicit operator JavaElement(Ranorex.Core.Element element)
		{
			return new JavaElement(element);
		}
		
		/// <summary>
		/// Enables conversion from an Element to a JavaElement.
		/// </summary>
		/// <param name="element">Element representing the adapter.</param>
		/// <returns>The resulting JavaElement object.</returns>
		public static JavaElement FromElement(Ranorex.Core.Element element)
		{
			return new JavaElement(element);
		}
		// -------------------------------------
	}
}
