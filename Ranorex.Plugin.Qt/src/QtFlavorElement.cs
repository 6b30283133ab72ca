/*
 * Base for Qt elements that live inside an injected Qt process, each identified by an object id on
 * the process's shared IQtBaseAutomation proxy. The constructor splits the ';'-separated class
 * list, whose first entry becomes ObjectClazz. It also wraps the id in a QRemoteObject that serves
 * every attribute, setter and action not handled here. Attribute reads and actions recognise a few
 * Qt-specific names only when the element has the qtelement capability, and otherwise pass the
 * name through. The helpers near the end read, write and invoke members of the same remote object
 * directly by id, and walk the container chain to test ancestor classes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ranorex.Core;
using Ranorex.QtInjector;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Qt Flavor Element
	/// </summary>
	public abstract class QtFlavorElement : FlavorElement, IWin32FlavorElementEquivalent
	{
		/// <summary>
		/// Separator of the class list in ObjInfo.Types.
		/// </summary>
		internal static readonly char[] ClazzSep = { ';' };
		internal static readonly string[] ListSep = { "<||>" };
		
		/// <summary>
		/// Parent element in the tree, used by the ancestor-class and parent-name lookups.
		/// </summary>
		protected readonly FlavorElement containerFlavorElement;
		protected readonly Win32FlavorElement rootContainerFlavorElement;
		protected readonly IQtBaseAutomation qtBase;
		protected readonly QRemoteObject remoteObject;
		protected readonly Int64 id;

		protected readonly string[] clazzes;
		protected readonly string objName;
		protected readonly int z;
		
		/// <summary>
		/// Returned as the basetype attribute and read by QtFlavor.IsWidgetFiltered to recognise
		/// menu parents.
		/// </summary>
		protected string mappedClazz;
		
		internal QtFlavorElement(IQtBaseAutomation qtBase, FlavorElement container, Win32FlavorElement rootContainer, ObjInfo objInfo)
			: base("qt")
		{
			containerFlavorElement = container;
			rootContainerFlavorElement = rootContainer;
			
			// RemoveEmptyEntries drops empty pieces, so a list such as
			// "QPushButton;QAbstractButton;QWidget;" yields three classes.
			clazzes = objInfo.Types.Split(ClazzSep, StringSplitOptions.RemoveEmptyEntries);
			objName = objInfo.Name;
			id = objInfo.Id;
			
			this.qtBase = qtBase;
			z = objInfo.Z;
			remoteObject = new QRemoteObject(id, clazzes, qtBase);
		}

		/// <summary>
		/// Element Id (Used in Code Injection)
		/// </summary>
		public Int64 ElemId => id;

		/// <inheritdoc />
		public override bool IsClientRectangle => false;

		/// <summary>
		/// The <see cref="Win32FlavorElement"/> which is used to create this Qt FlavorElement
		/// </summary>
		public virtual Win32FlavorElement Win32FlavorElement => rootContainerFlavorElement;

		internal IQtBaseAutomation QtBaseProxy => qtBase;

		internal string MappedClazz => mappedClazz;

		internal string ObjectClazz => clazzes[0];

		internal int SortZ => z;

		internal FlavorElement Container => containerFlavorElement;

		internal Win32FlavorElement RootContainer => rootContainerFlavorElement;

		/// <inheritdoc />
		protected internal override bool DontCache => false;


		/// <inheritdoc />
		public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes,
			out IList<ActionDescriptor> actions)
        {
            base.GetDynamicDescriptors(out attributes, out actions);
            remoteObject.AddDynamicAttributesAndActions(attributes, actions);
        }

		/// <inheritdoc />
		public override object GetAttributeValue(Core.Element element, string name)
        {
			// Only elements carrying the qtelement capability expose these four names. Any other
			// name, or any name on other elements, is read from the remote object.
			if (element.HasCapability("qtelement"))
			{
	            if (name == "type")
		            return ObjectClazz;
	            if (name == "basetype")
		            return mappedClazz;
	            if (name == "qtobject")
		            return remoteObject;
	            if (name == "internalid")
		            return id;
            }

			return remoteObject.Get(name);
 		}

		/// <inheritdoc />
		public override void SetAttributeValue(Core.Element element, string name, object value)
        {
            remoteObject.Set(name, value);
        }

		/// <inheritdoc />
		public override object InvokeAction(Core.Element element, string name, object[] args)
        {
	        if (element.HasCapability("qtelement"))
	        {
		        if (name == "getpropertyvalue")
		        {
			        // getpropertyvalue takes a single string property name.
			        AssertArgumentTypes([typeof(string)], args, [false]);
			        return remoteObject.Get((string)args[0]);
		        }
		        else if (name == "setpropertyvalue")
		        {
			        AssertArgumentTypes([typeof(string), typeof(object)], args);
			        remoteObject.Set((string)args[0], args[1]);
			        return null;
				}
		        else if (name == "invokemethod")
		        {
			        // invokemethod takes the method name first; the remaining arguments are copied
			        // out and passed as the call's parameters. For example, {"setText(QString)",
			        // "Hi"} calls it with {"Hi"}.
			        var slotArgs = new object[args.Length - 1];
			        Array.Copy(args, 1, slotArgs, 0, slotArgs.Length);
			        return remoteObject.Invoke((string)args[0], slotArgs);
		        }
		        else if (name == "performclick")
                {
                    // The click position is (0,0) unless exactly two coordinates are given, which
                    // Convert.ToSingle turns into a PointF. After the property is set, control
                    // continues to the generic invoke below.
                    var pos = default(PointF);
	                if (args.Length == 2)
                        pos = new PointF(Convert.ToSingle(args[0]), Convert.ToSingle(args[1]));
	                SetProp("#PERFORMCLICK", pos);
                }
	        }
            
            // Any action not handled above, including every action on elements without qtelement,
            // goes to the remote object under its own name.
            return remoteObject.Invoke(name, args);
        }

		internal static string EmptyToNull(string input)
		{
			return string.IsNullOrEmpty(input) ? null : input;
		}
		
		internal bool IsClazz(string clazz)
		{
			return clazzes.Contains(clazz);
		}

		internal bool IsParentClazz(string clazz)
		{
			return IsAncestorClazz(clazz, 1);
		}

		internal bool IsAncestorClazz(string clazz, int depth)
		{
			// A match is either a prefix of the object's own class or an exact entry anywhere in
			// its class list. Depth counts how many container levels may be climbed after that:
			// depth 0 checks only this element, and depth 5 checks up to five ancestors.
			if (ObjectClazz.StartsWith(clazz) || IsClazz(clazz))
				return true;
			if (depth <= 0)
				return false;

            // The walk stops at the first container that is not a Qt element.
            return (containerFlavorElement is QtFlavorElement qfeParent) && qfeParent.IsAncestorClazz(clazz, depth - 1);
		}

		internal string GetParentObjName()
		{
			if (containerFlavorElement is QtFlavorElement qfe)
				return qfe.objName;
			return null;
		}

		internal T GetProp<T>(string name)
		{
			// Casts directly, so a value that cannot be cast to T throws; GetPropOrDefault below
			// is the non-throwing variant.
			return (T)qtBase.GetObjectProperty(id, name);
		}

		internal T GetPropOrDefault<T>(string name, T defValue = default)
		{
			// Any value that is not a T, including null, yields defValue.
			if (qtBase.GetObjectProperty(id, name) is T t)
				return t;
			return defValue;
		}

		internal bool SetProp(string name, object value)
		{
			return qtBase.SetObjectProperty(id, name, value);
		}
		
		internal object InvokeMeth(string nameSig, params object[] args)
		{
			return qtBase.InvokeObjectMethod(id, nameSig, args);
		}
	}
}
