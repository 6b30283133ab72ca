using System;
using System.Reflection;
using Ranorex.Core;
using Ranorex.Plugin;

namespace Ranorex
{
    /// <summary>
    /// Represents objects of type .NET Core Windows Forms control.
    /// </summary>
    public class WinformsCoreControl : Adapter
    {
        /// <summary>
        /// Gets or sets the property by name and applies <see cref="BindingFlags.Default"/>.
        /// </summary>
        /// <param name="name">The name to set or get.</param>
        /// <returns>The retrieved or assigned value.</returns>
        public object this[string name]
        {
            // The indexer always uses BindingFlags.Default; call the overloads that take flags to
            // search non-public or static members.
            get { return GetPropertyValue(name); }
            set { SetPropertyValue(name, value); }
        }

        /// <summary>
        /// Gets the property by name and applies <see cref="BindingFlags.Default"/>.
        /// </summary>
        /// <typeparam name="T">The type of the retrieved value.</typeparam>
        /// <param name="name">The name to set or get.</param>
        /// <returns>The retrieved value.</returns>
        public T GetPropertyValue<T>(string name)
        {
            // Delegates to the flags overload, which turns a null result into default(T).
            return GetPropertyValue<T>(BindingFlags.Default, name);
        }

        /// <summary>
        /// Gets the property by name with a specified <see cref="BindingFlags"/>.
        /// </summary>
        /// <typeparam name="T">The type of the retrieved value.</typeparam>
        /// <param name="flags">Flags that specify how the search is conducted.</param>
        /// <param name="name">The name to set or get.</param>
        /// <returns>The retrieved value.</returns>
        public T GetPropertyValue<T>(BindingFlags flags, string name)
        {
            var value = GetPropertyValue(flags, name);
            // A null result gives default(T), so a value type such as int reads as 0 when the
            // property is missing or null; any other type mismatch throws InvalidCastException.
            return value == null ? default(T) : (T)value;
        }

        /// <summary>
        /// Gets the property by name and applies <see cref="BindingFlags.Default"/>.
        /// <para>The method queries the live AUT for the property value.</para>
        /// </summary>
        /// <param name="name">The name to set or get.</param>
        /// <returns>The retrieved or assigned value.</returns>
        public virtual object GetPropertyValue(string name)
        {
            // Virtual, so subclasses can change the default lookup, but the indexer getter routes
            // through this overload too.
            return GetPropertyValue(BindingFlags.Default, name);
        }

        /// <summary>
        /// Sets the property by name and applies <see cref="BindingFlags.Default"/>.
        /// </summary>
        /// <param name="name">The name to set.</param>
        /// <param name="value">The new value.</param>
        public virtual void SetPropertyValue(string name, object value)
        {
            // Virtual; the indexer setter routes through this overload, so overriding it changes
            // indexer assignment as well.
            SetPropertyValue(BindingFlags.Default, name, value);
        }

        /// <summary>
        /// Calls an method by name.
        /// </summary>
        /// <param name="name">The name of the method.</param>
        /// <returns>The methods return value.</returns>
        public object InvokeMethod(string name)
        {
            // Passing null as args means the method is looked up as one taking no arguments.
            return InvokeMethod(name, null);
        }

        /// <summary>
        /// Calls an method by name.
        /// </summary>
        /// <param name="name">The name of the method.</param>
        /// <param name="args">The method arguments.</param>
        /// <returns>The methods return value.</returns>
        public object InvokeMethod(string name, object[] args)
        {
            return InvokeMethod(BindingFlags.Default, name, args);
        }

        /// <summary>
        /// Calls an method by name with a specified <see cref="BindingFlags"/>.
        /// </summary>
        /// <param name="flags">Flags that specify how the search is conducted.</param>
        /// <param name="name">The name of the method.</param>
        /// <param name="args">The method arguments.</param>
        /// <returns>The methods return value.</returns>
        public object InvokeMethod(BindingFlags flags, string name, object[] args)
        {
            // Without an explicit timeout, the flavor element's DefaultTimeout applies, the same
            // limit the connect manager uses when it waits.
            return InvokeMethod(flags, name, args, Duration.FromTimeSpan(WinFormsCoreFlavorElement.DefaultTimeout));
        }

        /// <summary>
        /// Executes a method on an AppDomain, loaded remotely in the application being tested.
        /// </summary>
        /// <param name="assemblyPath">The path to the assembly.</param>
        /// <param name="fullTypeName">The full type name of the assemblies type.</param>
        /// <param name="methodName">The method to execute.</param>
        /// <param name="inputData">Additional information to provide to the method.</param>
        /// <returns>Data that the AUT may supply to the Ranorex test.</returns>
        public object InvokeRemotely(string assemblyPath, string fullTypeName, string methodName, object inputData)
        {
            // Uses the same DefaultTimeout as InvokeMethod; call the overload with a Duration for
            // long-running remote code.
            return InvokeRemotely(assemblyPath, fullTypeName, methodName, inputData, Duration.FromTimeSpan(WinFormsCoreFlavorElement.DefaultTimeout));
        }
        /// <summary>
        /// Creates an instance of the class.
        /// </summary>
        protected WinformsCoreControl()
        {
        }
        /// <summary>
        /// Creates an instance of the class using an <see cref="Element"/> instance.
        /// </summary>
        /// <param name="element">An instance of <see cref="Element"/> to associate with this <see cref="WinformsCoreControl"/> object.</param>
        public WinformsCoreControl(Element element) : base(element)
        {
        }

        /// <summary>
        /// Gets the control name.
        /// </summary>
        public virtual string ControlName
        {
            // Attribute reads come from the element's cached attributes, not from a live property
            // query the way GetPropertyValue works.
            get { return GetAttributeValue<string>("controlname"); }
        }

        /// <summary>
        /// Gets or sets the control text.
        /// </summary>
        public virtual string ControlText
        {
            get { return GetAttributeValue<string>("controltext"); }

            // Writes go through Element.SetAttributeValue rather than SetPropertyValue, so the
            // flavor element handles "controltext" itself.
            set { Element.SetAttributeValue("controltext", value); }
        }

        /// <summary>
        /// Gets the control type.
        /// </summary>
        public virtual string ControlType
        {
            get { return GetAttributeValue<string>("controltype"); }
        }

        /// <summary>
        /// Gets the control type name.
        /// </summary>
        public virtual string ControlTypeName
        {
            get { return GetAttributeValue<string>("controltypename"); }
        }

        /// <summary>
        /// Gets the type lineage of the control.
        /// </summary>
        public virtual string[] FullTypeLineage
        {
            // Typed as string[]; GetAttributeValue has to be able to cast the stored attribute to
            // that type.
            get { return GetAttributeValue<string[]>("fulltypelineage"); }
        }
        /// <summary>
        /// Gets a property by name and with a specified <see cref="BindingFlags"/>.
        /// <para>The method queries the live AUT for the property value.</para>
        /// </summary>
        /// <param name="flags">Flags that specify how the search is conducted.</param>
        /// <param name="name">The name of the property.</param>
        public virtual object GetPropertyValue(BindingFlags flags, string name)
        {
            // Every property read is a round trip to the application under test through the
            // "getpropertyvalue" action.
            return Element.InvokeAction("getpropertyvalue", flags, name);
        }
        /// <summary>
        /// Calls an method by name with a specified <see cref="BindingFlags"/>.
        /// </summary>
        /// <param name="flags">Flags that specify how the search is conducted.</param>
        /// <param name="name">The name of the method.</param>
        /// <param name="args">The method arguments.</param>
        /// <param name="timeout">The duration to wait for the invocation to complete.</param>
        /// <returns>The methods return value.</returns>
        public virtual object InvokeMethod(BindingFlags flags, string name, object[] args, Duration timeout)
        {
            // The action name, argument order and timeout have to match what the flavor element
            // expects for "invokemethod".
            return Element.InvokeAction("invokemethod", flags, name, args, timeout);
        }
        /// <summary>
        /// Executes a method on an AppDomain, loaded remotely in the application being tested.
        /// </summary>
        /// <param name="assemblyPath">The path to the assembly.</param>
        /// <param name="fullTypeName">The full type name of the assemblies type.</param>
        /// <param name="methodName">The method to execute.</param>
        /// <param name="inputData">Additional information to provide to the method.</param>
        /// <param name="timeout">The duration to wait for the invocation to complete.</param>
        /// <returns>Data that the AUT may supply to the Ranorex test.</returns>
        public virtual object InvokeRemotely(string assemblyPath, string fullTypeName, string methodName, object inputData, Duration timeout)
        {
            // The argument order (path, type, method, data, timeout) is positional and has to
            // match the "invokeremotely" handler.
            return Element.InvokeAction("invokeremotely", assemblyPath, fullTypeName, methodName, inputData, timeout);
        }
        /// <summary>
        /// Sets a property to a new value by name and with a specified <see cref="BindingFlags"/>.
        /// </summary>
        /// <param name="flags">Flags that specify how the search is conducted.</param>
        /// <param name="name">The name of the property.</param>
        /// <param name="value">The new value for the property.</param>
        public virtual void SetPropertyValue(BindingFlags flags, string name, object value)
        {
            // Any return value of the action is dropped; setters report failure only by throwing.
            Element.InvokeAction("setpropertyvalue", flags, name, value);
        }
        /// <summary>
        /// Gets the capabilities required to use this adapter.
        /// </summary>
        /// <value>The required capabilities.</value>
        protected override string[] RequiredCapabilities
        {
            get
            {
                // The adapter can only be created for elements that report the
                // "winformscorecontrol" capability.
                return new[] { "winformscorecontrol" };
            }
        }
        /// <summary>
        /// Implicitly converts a <see cref="String"/> to a <see cref="WinformsCoreControl"/>.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>A new instance of <see cref="WinformsCoreControl"/>.</returns>
        public static implicit operator WinformsCoreControl(string path)
        {
            // Allows a path string to be assigned straight to a WinformsCoreControl variable;
            // resolving the path happens in Element.FromPath.
            return FromPath(path);
        }

        /// <summary>
        /// Creates a new instance of <see cref="WinformsCoreControl" />.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>A new instance of <see cref="WinformsCoreControl"/>.</returns>
        public static WinformsCoreControl FromPath(string path)
        {
            return new WinformsCoreControl(Element.FromPath(path));
        }

        /// <summary>
        /// Implicitly converts an <see cref="Element"/> to a <see cref="WinformsCoreControl"/>.
        /// </summary>
        /// <param name="element">An instance of <see cref="Element"/>.</param>
        /// <returns>A new instance of <see cref="WinformsCoreControl"/>.</returns>
        public static implicit operator WinformsCoreControl(Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates a new instance of <see cref="WinformsCoreControl" />.
        /// </summary>
        /// <param name="element">An instance of <see cref="Element"/>.</param>
        /// <returns>A new instance of <see cref="WinformsCoreControl"/>.</returns>
        public static WinformsCoreControl FromElement(Element element)
        {
            // Wraps the element without copying it; the required capability is checked in the
            // Adapter base constructor.
            return new WinformsCoreControl(element);
        }
    }
}
