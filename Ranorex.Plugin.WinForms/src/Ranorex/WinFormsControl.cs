using System;
using System.Linq;
using Ranorex.Core;
using System.Reflection;

namespace Ranorex
{
	/// <summary>
	/// A .NET Windows Forms control.
	/// </summary>
	public class Control : Adapter
	{
		/// <summary>
		/// Gets or sets the value of a property.
		/// </summary>
		/// <value>The name of the property.</value>
		public object this[string name]
		{
			// Both accessors use BindingFlags.Default. Use the overloads that take flags to reach
			// other members.
			get { return GetPropertyValue(name); }
			set { SetPropertyValue(name, value); }
		}

		/// <summary>
		/// Gets value of a property.
		/// </summary>
		/// <returns>The property value or null.</returns>
		/// <param name="name">The name of the property.</param>
		public T GetPropertyValue<T>(string name)
		{
			return GetPropertyValue<T>(BindingFlags.Default, name);
		}

		/// <summary>
		/// Gets value of a property.
		/// </summary>
		/// <returns>The property value or null.</returns>
		/// <param name="flags">Binding flags.</param>
		/// <param name="name">The name of the property.</param>
		public T GetPropertyValue<T>(BindingFlags flags, string name)
		{
			object result = GetPropertyValue(flags, name);
			// A null result becomes default(T), so a missing value type reads as zero or false.
			// The cast unboxes, so T must match the runtime type exactly: a boxed int read as long
			// throws InvalidCastException.
			if (result == null)
				return default(T);
			return (T)result;
		}

		/// <summary>
		/// Gets value of a property.
		/// </summary>
		/// <returns>The property value or null.</returns>
		/// <param name="name">The name of the property.</param>
		public virtual object GetPropertyValue(string name)
		{
			return GetPropertyValue(BindingFlags.Default, name);
		}

		/// <summary>
		/// Sets value of a property.
		/// </summary>
		/// <param name="name">The name of the property to set.</param>
		/// <param name="value">Value to set.</param>
		public virtual void SetPropertyValue(string name, object value)
		{
			SetPropertyValue(BindingFlags.Default, name, value);
		}

		/// <summary>
		/// Calls a parameterless method
		/// on the adapter associated with this element.
		/// </summary>
		/// <param name="name">The name or of the method.</param>
		/// <returns>Return value or null.</returns>
		public object InvokeMethod(string name)
		{
			// Null, not an empty array, is forwarded as the argument list.
			return InvokeMethod(name, null);
		}

		/// <summary>
		/// Calls a method on the adapter associated
		/// with this element.
		/// </summary>
		/// <param name="name">The name of the method.</param>
		/// <param name="args">The arguments to the method.</param>
		/// <returns>Return value or null.</returns>
		public object InvokeMethod(string name, object[] args)
		{
			return InvokeMethod(BindingFlags.Default, name, args);
		}

		/// <summary>
		/// Calls a method on the adapter associated
		/// with this element.
		/// </summary>
		/// <param name="flags">Indicates what kind of members to search.</param>
		/// <param name="args">The arguments to the method.</param>
		/// <param name="name">The name of the method.</param>
		/// <returns>Return value or null.</returns>
		public object InvokeMethod(BindingFlags flags, string name, object[] args)
		{
			// Callers that give no timeout wait 2000 ms. The InvokeRemotely overload without a
			// timeout uses the same default.
			return InvokeMethod(flags, name, args, Duration.FromMilliseconds(2000));
		}

		/// <summary>
		/// Invokes an action remotely, i.e. in the context of the control's process.
		/// </summary>
		/// <param name="deleg">Delegate to be invoked.</param>
		/// <returns>Return value of the delegate or null.</returns>
		public object InvokeRemotely(RemotelyInvokedDelegate deleg)
		{
			return InvokeRemotely(deleg, null);
		}

		/// <summary>
		/// Invokes an action remotely, i.e. in the context of the control's process.
		/// </summary>
		/// <param name="deleg">Delegate to be invoked.</param>
		/// <param name="inputData">Extra input data passed to the delegate.</param>
		/// <returns>Return value of the delegate or null.</returns>
		public object InvokeRemotely(RemotelyInvokedDelegate deleg, object inputData)
		{
			return InvokeRemotely(deleg, inputData, Duration.FromMilliseconds(2000));
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		protected Control() { }

		/// <summary>
		/// Creates an adapter from an element.
		/// </summary>
		/// <param name="element">Ranorex element.</param>
		public Control(Element element) : base(element) { }

		/// <summary>
		/// The .NET Windows Forms control's name.
		/// </summary>
		[OriginalDisplayName("ControlName")]
		public virtual string Name { get { return GetAttributeValue<string>("controlname"); } }

		/// <summary>
		/// The .NET Windows Forms control's text.
		/// </summary>
		[OriginalDisplayName("ControlText")]
		public virtual string Text
		{
			get { return GetAttributeValue<string>("controltext"); }
			// Writes go straight to the element attribute, while reads use the adapter's typed
			// GetAttributeValue.
			set { Element.SetAttributeValue("controltext", value); }
		}

		/// <summary>
		/// The .NET Windows Forms control's type.
		/// </summary>
		[OriginalDisplayName("ControlType")]
		public virtual string Type { get { return GetAttributeValue<string>("controltype"); } }

		/// <summary>
		/// The .NET Windows Forms control's type name.
		/// </summary>
		[OriginalDisplayName("ControlTypeName")]
		public virtual string TypeName { get { return GetAttributeValue<string>("controltypename"); } }

		/// <summary>
		/// Gets value of a property.
		/// </summary>
		/// <returns>The property value or null.</returns>
		/// <param name="flags">Binding flags.</param>
		/// <param name="name">The name of the property.</param>
		public virtual object GetPropertyValue(BindingFlags flags, string name)
		{
			// The action name and the order of this argument array are what the element receives.
			// The setter, method and remote calls follow the same layout, adding their extra
			// values at the end.
			return Element.InvokeAction("getpropertyvalue", new object[] { flags, name });
		}

		/// <summary>
		/// Calls a method on the adapter associated
		/// with this element.
		/// </summary>
		/// <param name="flags">Indicates what kind of members to search.</param>
		/// <param name="name">The name of the method.</param>
		/// <param name="args">The arguments to the method.</param>
		/// <param name="timeout">The time to wait for the call.</param>
		/// <returns>Return value or null.</returns>
		public virtual object InvokeMethod(BindingFlags flags, string name, object[] args, Duration timeout)
		{
			// The timeout is passed on as the last argument and is not applied here.
			return Element.InvokeAction("invokemethod", new object[] { flags, name, args, timeout });
		}

		/// <summary>
		/// Invokes an action remotely, i.e. in the context of the control's process.
		/// </summary>
		/// <param name="deleg">Delegate to be invoked.</param>
		/// <param name="inputData">Extra input data passed to the delegate.</param>
		/// <param name="timeout">The time to wait for the call.</param>
		/// <returns>Return value of the delegate or null.</returns>
		public virtual object InvokeRemotely(RemotelyInvokedDelegate deleg, object inputData, Duration timeout)
		{
			// The delegate, input data and timeout are handed to the element together. No waiting
			// happens in this method itself.
			return Element.InvokeAction("invokeremotely", new object[] { deleg, inputData, timeout });
		}

		/// <summary>
		/// Sets value of a property.
		/// </summary>
		/// <param name="flags">Binding flags.</param>
		/// <param name="name">The name of the property to set.</param>
		/// <param name="value">Value to set.</param>
		public virtual void SetPropertyValue(BindingFlags flags, string name, object value)
		{
			// Any value returned by the action is discarded.
			Element.InvokeAction("setpropertyvalue", new object[] { flags, name, value });
		}

		/// <summary>
		/// The capabilities an element needs for this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			// Only elements exposing the "control" capability can be wrapped by this adapter.
			get { return new string[] { "control" }; }
		}

		/// <summary>
		/// Creates an adapter from a path.
		/// </summary>
		public static implicit operator Control(string path)
		{
			// The path is resolved when the conversion runs, so assigning a string performs an
			// element lookup.
			return FromPath(path);
		}

		/// <summary>
		/// Creates an adapter from a path.
		/// </summary>
		public static Control FromPath(string path)
		{
			return new Control(Element.FromPath(path));
		}

		/// <summary>
		/// Creates an adapter from an element.
		/// </summary>
		public static implicit operator Control(Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates an adapter from an element.
		/// </summary>
		public static Control FromElement(Element element)
		{
			// Each call creates a new adapter; no instances are cached.
			return new Control(element);
		}
	}

	/// <summary>
	/// A .NET Windows Forms control attached to the WinForms 1.1 patch assembly.
	/// </summary>
	public class ControlNet11 : Adapter
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		protected ControlNet11() { }

		/// <summary>
		/// Creates an adapter from an element.
		/// </summary>
		/// <param name="element">Ranorex element.</param>
		public ControlNet11(Element element) : base(element) { }

		/// <summary>
		/// The .NET Windows Forms control's name.
		/// </summary>
		public virtual string ControlName { get { return GetAttributeValue<string>("controlname"); } }

		/// <summary>
		/// The capabilities an element needs for this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			// This adapter needs "controlnet11" rather than "control", so it wraps only elements
			// that carry that capability.
			get { return new string[] { "controlnet11" }; }
		}

		/// <summary>
		/// Creates an adapter from a path.
		/// </summary>
		public static implicit operator ControlNet11(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates an adapter from a path.
		/// </summary>
		public static ControlNet11 FromPath(string path)
		{
			return new ControlNet11(Element.FromPath(path));
		}

		/// <summary>
		/// Creates an adapter from an element.
		/// </summary>
		public static implicit operator ControlNet11(Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates an adapter from an element.
		/// </summary>
		public static ControlNet11 FromElement(Element element)
		{
			return new ControlNet11(element);
		}
	}
}
