using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Lets property grids expand a wrapper into its Java properties through the descriptors below.
	/// </summary>
	[TypeConverter(typeof(JavaObjectTypeConverter))]
	public class JavaObjectWrapper
	{
		internal class JavaObjectTypeConverter : ExpandableObjectConverter
		{
			public override PropertyDescriptorCollection GetProperties(
				ITypeDescriptorContext context, Object value,
				Attribute[] attributes)
			{
				JavaObjectWrapper jow = value as JavaObjectWrapper;
				if (jow == null)
					return base.GetProperties(context, value, attributes);

				PropertyDescriptorCollection list = new PropertyDescriptorCollection(new PropertyDescriptor[0]);

				foreach (string name in jow.PropertyNames)
				{
					list.Add(new JavaObjectPropertyDescriptor(jow, name));
				}
				return list;
			}

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				return false;
			}
		}
			
		/// <summary>
		/// Describes a property of a wrapped java object.
		/// </summary>
		internal class JavaObjectPropertyDescriptor : PropertyDescriptor
	    {
			private readonly JavaObjectWrapper jow;
	        private readonly string name;

	        /// <summary>
	        /// Each nested property gets the same converter so wrapped objects stay expandable at
	        /// any depth.
	        /// </summary>
	        public JavaObjectPropertyDescriptor(JavaObjectWrapper jow, string name)
				: base(name, new Attribute[] { new TypeConverterAttribute(typeof(JavaObjectTypeConverter)) })
	        {
	            this.name = name;
	            this.jow = jow;
	        }
	        public override Type ComponentType
	        {
	            get { return typeof(JavaObjectWrapper); }
	        }

	        public override bool IsReadOnly
	        {
	            get { return false; }
	        }

	        public override Type PropertyType
	        {
	            // Null when the name is neither a getter nor a field.
	            get { return jow.GetPropertyType(name); }
	        }

	        public override bool CanResetValue(object component)
	        {
	        	return false;
	        }

	        public override object GetValue(object component)
	        {
	        	JavaObjectWrapper jow = component as JavaObjectWrapper;
	        	return jow == null ? null : jow.GetProperty(name);
	        }

	        public override void ResetValue(object component)
	        {
	        }

	        public override void SetValue(object component, object value)
	        {
	        	JavaObjectWrapper jow = component as JavaObjectWrapper;
	        	if (jow != null)
	        		jow.SetProperty(name, value);
	        }

	        public override bool ShouldSerializeValue(object component)
	        {
	            return true;
	        }
	    }
		
		//storing the process since we need to switch to the correct process before calling the method
		readonly JavaProxy jp;
		/// <summary>
		/// Identity of the remote object; Equals and GetHashCode use only this value.
		/// </summary>
		readonly long objectId;
		//reference to the type cache
		readonly JavaClassTypeCache typeCache;
		//technology used to retrieve the object (Swing etc.)
		JavaTech tech;
		
		//type info is lazily retrieved and cached
		JavaClassTypeCache.JavaTypeInfo typeInfo = null;
		//parsed lineage is lazily retrieved and cached
		string[] lineage;
		string _classMemberName;
		
		readonly Object	 cacheLock = new Object();
		
		internal JavaObjectWrapper(JavaProxy jp, JavaTech tech, long objectId)
		{
			this.jp = jp;
			this.objectId = objectId;
			this.tech = tech;
			this.typeCache = jp.TypeCache;
		}
		
		public IList<string> PropertyNames
		{
			get
			{
				List<string> names = new List<string>();
				EnsureTypeInfoAvailable();
				// Names are reported in original case without the get/is/has prefix, e.g.
				// "getText" gives "Text".
				foreach (string propKey in typeInfo.Getters.Keys)
				{
					string pNameFull = typeInfo.Getters[propKey].Value;
					int startIndex = pNameFull.Length - propKey.Length;
					var pNameTail = pNameFull.Substring(startIndex);
					names.Add(pNameTail);
				}

				foreach (string fieldKey in typeInfo.Fields.Keys)
				{
					string fName = typeInfo.Fields[fieldKey].Value;
					// Fields whose lower-cased name already matches a getter key are left out so
					// they are not listed twice.
					if (!typeInfo.Getters.ContainsKey(fName.ToLowerInvariant()))
						names.Add(fName);
				}

				return names;
			}
		}
		
		public IList<string> MethodNames
		{
			get
			{
				List<string> names = new List<string>();
				EnsureTypeInfoAvailable();
				foreach (string methodKey in typeInfo.Methods.Keys)
				{
					string mName = typeInfo.Methods[methodKey].Value;
					names.Add(mName);
				}

				return names;
			}
		}
		
		/// <summary>
		/// Gets the full java class lineage (including super-classes in their order) of the
		/// wrapped java object.
		/// </summary>
		public string[] Lineage
		{
			get
			{
				EnsureTypeLineageAvailable();
				return lineage;
			}
			set
			{
				// Setting a lineage skips the remote lineage query; GetClassName and IsClass rely
				// on element 0 being the object's own class.
				lineage = value;
			}
		}
		
		/// <summary>
		/// Returns true if this object is a java array.
		/// </summary>
		public bool IsArray
		{
			get	{ return this.GetClassName().StartsWith("["); }
		}
		
		internal JavaTech Tech
		{
			get { return tech; }
			set { tech = value; }
		}

		/// <summary>
		/// Gets the raw 64bit pointer to the object's memory location in the java program.
		/// Two wrappers <em>can</em> wrap the same java object, e.g. if a property is a reference
		/// to the same object as the source object which is wrapped in multiple layers, there will
		/// be different wrappers but the same value ObjectId.
		/// <para>
		/// Therefore:
		/// <br/>
		/// ObjectId is not a globally unique id, but it's value is semantically unique!
		/// </para>
		/// <para>
		/// This value is used in equals for example.
		/// </para>
		/// </summary>
		internal long ObjectId
		{
			get	{ return objectId; }
		}
		
		/// <summary>
		/// Gets the java proxy of the java process this object is contained in.
		/// </summary>
		internal JavaProxy Proxy
		{
			get	{ return jp; }
		}
		
		/// <summary>
		/// Gets or sets the value of the named java property.
		/// </summary>
		/// <param name="name">Name of the property.</param>
		/// <returns>The value of the property.</returns>
		public object this[string name]
		{
			get { return GetProperty(name); }
			set { SetProperty(name, value); }
		}
		
		/// <summary>
		/// Gets the value of the named java property. The value type is expected precisely it is
		/// expected to be of type JavaObjectWrapper
		/// </summary>
		/// <param name="name">Name of the property.</param>
		/// <returns>The value of the property as JavaObjectWrapper.</returns>
		public JavaObjectWrapper GetObjectProperty(string name)
		{
			return (JavaObjectWrapper) GetProperty(name);
		}
		
		/// <summary>
		/// Gets the value of the named java property.
		/// </summary>
		/// <param name="name">Name of the property.</param>
		/// <returns>The value of the property.</returns>
		public object GetProperty(string name)
		{
			EnsureTypeInfoAvailable();
			// All member lookups are keyed by lower-case names, so property names are
			// case-insensitive.
			name = name.ToLowerInvariant();
			KeyValuePair<Type, string>  mget;
			if (typeInfo.Getters.TryGetValue(name, out mget))
			{
				object[] values = InvokeMethod(mget.Value);
				if (values != null && values.Length > 0)
				{
					// Wrapped objects pass through unchanged; other values round-trip through a
					// string to reach the getter's declared .NET type.
					if ((values[0] is JavaObjectWrapper) || mget.Key == typeof(JavaObjectWrapper))
						return values[0];
					else if (values[0] == null)
						return null;
					else
						return ValueConverter.FromString(ValueConverter.ToString(values[0]), mget.Key);
				}
			}
			KeyValuePair<Type, string> fget;
			if (typeInfo.Fields.TryGetValue(name, out fget))
			{
				object val = InvokeGetField(fget.Value);
				if (val != null)
				{
					if ((val is JavaObjectWrapper) || fget.Key == typeof(JavaObjectWrapper))
						return val;
					else if (val == null)
						return null;
					else
						return ValueConverter.FromString(ValueConverter.ToString(val), fget.Key);
				}
				return null;
			}

			// Neither a getter nor a field: the name is sent to the remote side as a method name.
			object[] retvals = InvokeMethod(name);
			if (retvals != null && retvals.Length > 0)
				return retvals[0];
			else
				return null;
		}
		
		/// <summary>
		/// Determines if the java object has the named property.
		/// </summary>
		/// <param name="name">Name of the property.</param>
		public bool HasProperty(string name)
		{
			EnsureTypeInfoAvailable();
			name = name.ToLowerInvariant();
			return typeInfo.Getters.ContainsKey(name) || typeInfo.Fields.ContainsKey(name);
		}
		
		/// <summary>
		/// Determines the type of the named property, or null if the property name is invalid.
		/// </summary>
		/// <param name="name">Name of the property.</param>
		public Type GetPropertyType(string name)
		{
			EnsureTypeInfoAvailable();
			name = name.ToLowerInvariant();
			KeyValuePair<Type, string>  mget;
			if (typeInfo.Getters.TryGetValue(name, out mget))
				return mget.Key;
			KeyValuePair<Type, string> fget;
			if (typeInfo.Fields.TryGetValue(name, out fget))
				return fget.Key;
			return null;
		}
		
		/// <summary>
		/// Sets the value of the named java property.
		/// </summary>
		/// <param name="name">Name of the property.</param>
		/// <param name="value">The value to set the property to.</param>
		public void SetProperty(string name, object value)
		{
			EnsureTypeInfoAvailable();
			name = name.ToLowerInvariant();
			KeyValuePair<Type, string>  mset;
			if (typeInfo.Setters.TryGetValue(name, out mset))
			{
				// Unknown setter names are ignored without an error.
				if ((value is JavaObjectWrapper) || mset.Key == typeof(JavaObjectWrapper))
					InvokeMethod(mset.Value, value);
				else
					InvokeMethod(mset.Value, ValueConverter.FromString(ValueConverter.ToString(value), mset.Key));
			}
		}
		
		/// <summary>
		/// Invokes the named method with the given arguments.
		/// </summary>
		/// <returns>The return value of the method.</returns>
		public object Invoke(string methodName, params object[] args)
		{
			EnsureTypeInfoAvailable();
			methodName = methodName.ToLowerInvariant();
			KeyValuePair<List<Type>, string> m;
			if (typeInfo.Methods.TryGetValue(methodName, out m))
			{
				// Only names found in the method table are invoked; other names throw
				// NotSupportedException.
				return InvokeMethod(m.Value, args)[0];
			}
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Gets the raw java object's true class name.
		/// </summary>
		public string GetClassName()
		{
			EnsureTypeLineageAvailable();
			return lineage[0];
		}

		/// <summary>
		/// Determines if the java object is of the given java class. This also means that the object is derived
		/// from the given class.
		/// </summary>
		/// <param name="name">full java class name to check for, for example "java.awt.Button"</param>
		/// <returns>true if the object's class inherits from the given class name, false otherwise.</returns>
		public bool IsClass(string name)
		{
			EnsureTypeLineageAvailable();
			return lineage.Contains(name);
		}
		
		public string GetClassMemberName(JavaObjectWrapper container)
		{
			// Cached after the first call, so later calls return the first name even with a
			// different container; a null result is not cached and is queried again.
			if (_classMemberName == null)
				_classMemberName = InvokeMethod("#CLAZZMEMBERNAME", container)[0] as string;
			return _classMemberName;
		}

		public T[] GetArrayItems<T>()
		{
			object[] arrayItems = InvokeMethod("#ARRAYITEMS");
			T[] retArr = new T[arrayItems.Length];
			for (int i=0; i<arrayItems.Length; i++)
				retArr[i] = (T)arrayItems[i];
			return retArr;
		}

		public T GetArrayItem<T>(int i)
		{
			return (T)InvokeMethod("#ARRAYITEM", i)[0];
		}

		public override bool Equals(object obj)
		{
			if (obj == this)
				return true;
			else if (obj is JavaObjectWrapper)
			{
				// Wrappers from different processes with the same ObjectId also compare equal
				// here.
				return ((JavaObjectWrapper)obj).objectId == this.objectId;
			}
			else if (obj is FakeJavaObjectWrapper)
			{
				// Delegates so a fake and a real wrapper compare equal in either direction.
				return ((FakeJavaObjectWrapper)obj).Equals(this);
			}
			return false;
		}
		
		public override int GetHashCode()
		{
			return objectId.GetHashCode();
		}
		
		/// <summary>
		///  Gets the children of the underlying java object. See RanorexAutomation.jar's JavaHelper.getChildren().
		/// </summary>
		public List<JavaObjectWrapper> InvokeGetChildren()
		{
			List<JavaObjectWrapper> ret = new List<JavaObjectWrapper>();
			
			CallStatus status;
			// The reply is a flat list: each child wrapper followed by its lineage strings, e.g.
			// [A, "x.A", "x.Base", B, "y.B"] gives A with two lineage entries and B with one.
			var res = jp.CallFunction(
				tech, FunctionId.FuncGetChildren,
				new object[] { this }, out status);
			
			// An empty reply yields an empty list; a non-empty reply must start with a wrapper or
			// the cast throws.
			if (res.Length == 0)
				return new List<JavaObjectWrapper>();
			
			List<string> lineageTemp = new List<string>();
			JavaObjectWrapper jow = ((JavaObjectWrapper)res[0]);
			for (int i = 0; i < res.Length; i++)
			{
				if (res[i] is string)
					lineageTemp.Add((string)res[i]);
				// The next wrapper starts a new group, so the current child is completed with the
				// lineage gathered so far.
				if (i < res.Length - 1 && res[i + 1] is JavaObjectWrapper)
				{
					jow.Lineage = lineageTemp.ToArray();
					ret.Add(jow);
					jow = ((JavaObjectWrapper)res[i + 1]);
					lineageTemp.Clear();
				}
			}
			// Adds the last child; a child with no lineage strings at the end of the list is not
			// added.
			if (lineageTemp.Count > 0)
			{
				jow.Lineage = lineageTemp.ToArray();
				ret.Add(jow);
			}

			return ret;
		}

		public override string ToString()
		{
			return (this.InvokeMethod("toString")[0] ?? string.Empty).ToString();
		}

		#region internal methods
		internal JavaObjectWrapper WithLineage(string[] clazzes)
		{
			this.lineage = clazzes;
			return this;
		}

		internal object GetPropertyCascaded(string name)
		{
			if (name == null)
				return null;
			// Dotted paths walk nested properties, e.g. "model.size" reads model and then its
			// size; every part but the last must return a wrapper.
			string[] parts = name.Split(new char[]{'.'}, StringSplitOptions.RemoveEmptyEntries);
			var curObj = this;
			for (int i=0; i<parts.Length-1; i++)
			{
				curObj = curObj.GetProperty(parts[i]) as JavaObjectWrapper;
				if (curObj == null)
					throw new ArgumentException("Property '" + parts[i] + "' did not return an object.");
			}
			return curObj.GetProperty(parts[parts.Length-1]);
		}
		
		internal void SetPropertyCascaded(string name, object value)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			string[] parts = name.Split(new char[]{'.'}, StringSplitOptions.RemoveEmptyEntries);
			var curObj = this;
			for (int i=0; i<parts.Length-1; i++)
			{
				curObj = curObj.GetProperty(parts[i]) as JavaObjectWrapper;
				if (curObj == null)
					throw new ArgumentException("Property '" + parts[i] + "' did not return an object.");
			}
			curObj.SetProperty(parts[parts.Length-1], value);
		}
		
		/// <summary>
		/// Ensures that type data (methods, fields, properties) is available for this
		/// object. The data is retrieved if not yet available.
		/// </summary>
		internal void EnsureTypeInfoAvailable()
		{
			// Guarded per instance; the class-level lock in the type cache also prevents parallel
			// remote queries for the same class.
			lock(cacheLock)
			{
				if (typeInfo == null)
				{
					// The lineage must be known first because the type cache is keyed by the class
					// name.
					var c = this.GetClassName();
					typeInfo = typeCache.EnsureTypeInfoAvailable(c, this);
				}
			}
		}
		
		internal void GetDynamicAttributesAndActions(IList<AttributeDescriptor> attributes,
		                                             IList<ActionDescriptor> actions, bool includeFields)
		{
			EnsureTypeInfoAvailable();
			typeInfo.GetDynamicAttributesAndActions(attributes, actions, includeFields);
		}
		
		/// <summary>
		/// Invokes the function 'getChildItems' in the underlying RanorexAutomationHelper on this java object.
		/// The function returns the requested object-id items of this java object,
		/// where it's assumed that this java objects are Arrays (subclasses of Array).
		/// </summary>
		internal object[] InvokeGetChildItems(IList<int> itemIds)
		{
			CallStatus status;
			var args = new List<object>(new object[]{this});
			foreach (int item in itemIds)
				args.Add(item);
			return jp.CallFunction(
				tech, FunctionId.FuncGetChildItems,
				args.ToArray(), out status);
		}

		/// <summary>
		/// Invokes the function 'getItemProperty' in the underlying RanorexAutomationHelper on this java object.
		/// The function returns the requested property for the given object-ids in an array,
		/// where it's assumed that this java objects are Arrays (subclasses of Array).
		/// </summary>
		internal object[] InvokeGetItemProperty(string propName, params object[] itemIds)
		{
			CallStatus status;
			var args = new List<object>(new object[]{this, propName});
			foreach (object item in itemIds)
				args.Add(item);
			return jp.CallFunction(
				tech, FunctionId.FuncGetItemProperty,
				args.ToArray(), out status);
		}
		
		/// <summary>
		/// Invokes the function 'setItemSpecialProperty' in the underlying RanorexAutomationHelper on this java object.
		/// The function sets the requested properties for the given object-ids of this java core,
		/// where it's assumed that this java objects are Arrays (subclasses of Array).
		/// </summary>
		internal object[] InvokeSetItemSpecialProperty(string propName, object propValue, IList<int> itemIds)
		{
			CallStatus status;
			var args = new List<object>(new object[]{this, propName, propValue});
			foreach (int item in itemIds)
			{
				// Item ids are sent as 64-bit values.
				long longItem = item;
				args.Add(longItem);
			}
			return jp.CallFunction(
				tech, FunctionId.FuncSetItemSpecialProperty,
				args.ToArray(), out status);
		}

		/// <summary>
		/// Invokes the function 'getStringProperty' in the underlying RanorexAutomationHelper on this java object.
		/// The function returns the string representation of the given property name of this java object.
		/// </summary>
		internal string InvokeGetStringProperty(string propName)
		{
			CallStatus status;
			var value = jp.CallFunction(tech, FunctionId.FuncGetProperty, new object[]{this, propName}, out status);
			// A status other than Ok or Exception returns null without throwing.
			if (status == CallStatus.Ok)
			{
				if (value[0] == null)
					return null;
				else
					return value[0].ToString();
			}
			else if (status == CallStatus.Exception)
			{
				throw new RanorexException((string)value[0]);
			}
			return null;
		}
		
		/// <summary>
		/// Invokes the function 'getProperty' in the underlying RanorexAutomationHelper on this java object.
		/// The function returns the value of the requested property for this java object.
		/// </summary>
		internal object InvokeGetProperty(string propName)
		{
			CallStatus status;
			var value = jp.CallFunction(tech, FunctionId.FuncGetProperty, new object[]{this, propName}, out status);
			if (status == CallStatus.Ok)
				return value[0];
			else if (status == CallStatus.Exception)
			{
				throw new RanorexException((string)value[0]);
			}
			return null;
		}

		/// <summary>
		/// Invokes the function 'getField' in the underlying RanorexAutomationHelper on this java object.
		/// The function returns the value of the requested field for this java object.
		/// </summary>
		internal object InvokeGetField(string fieldName)
		{
			CallStatus status;
			var value = jp.CallFunction(tech, FunctionId.FuncGetField, new object[]{this, fieldName}, out status);
			if (status == CallStatus.Ok)
				return value[0];
			else if (status == CallStatus.Exception)
			{
				throw new RanorexException((string)value[0]);
			}
			return null;
		}

		/// <summary>
		/// Invokes the function 'setProperty' in the underlying RanorexAutomationHelper on this java object. The value
		/// of the requested property of this java object is set to propValue.
		/// </summary>
		internal void InvokeSetProperty(string propName, object propValue)
		{
			CallStatus status;
			var value = jp.CallFunction(tech, FunctionId.FuncSetProperty,
			                            new object[]{this, propName, propValue}, out status);
			if (status == CallStatus.Ok)
				return;
			else if (status == CallStatus.Exception)
			{
				throw new RanorexException((string)value[0]);
			}
		}

		/// <summary>
		/// Invokes the function 'getSpecialProperty' in the underlying RanorexAutomationHelper on this java object.
		/// </summary>
		internal object[] InvokeGetSpecialProperty(string propName, params object[] args)
		{
			CallStatus status;
			var argsList = new List<object>(new object[]{this, propName});
			argsList.AddRange(args);
			var value = jp.CallFunction(tech, FunctionId.FuncGetSpecialProperty,
			                            argsList.ToArray(), out status);
			if (status == CallStatus.Ok)
				return value;
			else if (status == CallStatus.Exception)
			{
				throw new RanorexException((string)value[0]);
			}
			return null;
		}
		
		/// <summary>
		/// Invokes the function 'getPropertiesAndMethods' in the underlying RanorexAutomationHelper on this java object.
		/// </summary>
		internal object[] InvokeGetPropertiesAndMethods()
		{
			CallStatus status;
			var argsList = new List<object>(new object[]{this});
			var value = jp.CallFunction(tech, FunctionId.FuncGetPropertyAndMethodNames,
			                            argsList.ToArray(), out status);
			if (status == CallStatus.Ok)
				return value;
			else if (status == CallStatus.Exception)
			{
				throw new RanorexException((string)value[0]);
			}
			return null;
		}
		
		/// <summary>
		/// Invokes the function 'invokeSpecial' in the underlying RanorexAutomationHelper on this java object.
		/// </summary>
		internal object[] InvokeSpecial(string funcName, params object[] args)
		{
			CallStatus status;
			var argsList = new List<object>(new object[]{this, funcName});
			argsList.AddRange(args);
			var value = jp.CallFunction(tech, FunctionId.FuncInvokeSpecial,
			                            argsList.ToArray(), out status);
			if (status == CallStatus.Ok)
				return value;
			else if (status == CallStatus.Exception)
			{
				throw new RanorexException((string)value[0]);
			}
			return null;
		}
		
		/// <summary>
		/// Every remote call passes this wrapper first and the method name second, followed by the
		/// caller's arguments.
		/// </summary>
		internal object[] InvokeMethod(string funcName, params object[] args)
		{
			CallStatus status;
			var argsList = new List<object>(new object[]{this, funcName});
			argsList.AddRange(args);
			var value = jp.CallFunction(tech, FunctionId.FuncInvoke,
			                            argsList.ToArray(), out status);
			if (status == CallStatus.Ok)
				return value;
			else if (status == CallStatus.Exception)
				throw new RanorexException((string)value[0]);
			else
				return null;
		}
		
		internal T Invoke<T>(string funcName, params object[] args)
		{
			return (T) InvokeMethod(funcName, args)[0];
		}

		internal void InvokeVoid(string funcName, params object[] args)
		{
			InvokeMethod(funcName, args);
		}
		
		#endregion internal methods
		
		#region private methods
		/// <summary>
		/// Ensures that qualified class name is available for this object. The data
		/// is retrieved if not yet available.
		/// </summary>
		private void EnsureTypeLineageAvailable()
		{
			if (lineage == null)
			{
				var result = this.InvokeMethod("#LINEAGE");
				// Element 0 of the reply is skipped; the class names start at element 1, own class
				// first.
				lineage = new string[result.Length-1];
				for (int i=1; i<result.Length; i++)
					lineage[i-1] = (string)result[i];
			}
		}
		#endregion private methods
	}
}
