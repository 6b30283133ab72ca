/*
 * Builds and caches, per Java class name, a description of the getters, setters, fields and
 * methods of a Java object, parsed from the string that a JavaObjectWrapper's
 * InvokeGetPropertiesAndMethods returns. EnsureTypeInfoAvailable holds a lock while it looks up or
 * builds an entry, so each class name is parsed once per cache instance and later wrappers of the
 * same class share the result. MapJavaType turns Java type names into .NET types. JavaTypeInfo
 * then turns its dictionaries into attribute and action descriptors.
 */
using System;
using System.Collections.Generic;
using Ranorex;
using Ranorex.Core;
namespace Ranorex.Plugin
{
	internal class JavaClassTypeCache
	{
		private readonly Dictionary<string,JavaTypeInfo> typeCache = new Dictionary<string,JavaTypeInfo>();
		private readonly Object	cacheLock = new Object();
		
		internal JavaClassTypeCache()
		{
		}

		internal JavaTypeInfo EnsureTypeInfoAvailable(string className, JavaObjectWrapper jow)
		{
			lock(cacheLock)
			{
				JavaTypeInfo typeInfo;
				if (!typeCache.TryGetValue(className, out typeInfo))
				{
					typeInfo = new JavaTypeInfo();
					// The first result is a ';'-separated list whose entries split on ':' into
					// kind, name and type. For example, "G:getText:java.lang.String" becomes
					// Getters["text"] = (String, "getText"). Dictionary keys are lowercase, while
					// the stored value keeps the original Java name.
					string[] pams = (jow.InvokeGetPropertiesAndMethods()[0] as string).Split(
						new char[]{';'}, StringSplitOptions.RemoveEmptyEntries);
					foreach (string p in pams)
					{
						string[] ttt = p.Split(new char[]{':'});
						string type = ttt[0];
						string name = ttt[1];
						string lName = name.ToLowerInvariant();
						if (type == "G")
						{
							Type returnType = MapJavaType(ttt[2]);
							// "get" and "has" are both three characters, so Substring(3) strips
							// either one. "isEnabled" is keyed as "enabled". A "G" entry with none
							// of these prefixes is dropped, and a repeated key overwrites the
							// earlier entry.
							if (lName.StartsWith("get") || lName.StartsWith("has"))
								typeInfo.Getters[lName.Substring(3)] = 
									new KeyValuePair<Type, string>(returnType, name);
							else if (lName.StartsWith("is"))
								typeInfo.Getters[lName.Substring(2)] = 
									new KeyValuePair<Type, string>(returnType, name);
						}
						else if (type == "S")
						{
							Type returnType = MapJavaType(ttt[2]);
							if (lName.StartsWith("set"))
								typeInfo.Setters[lName.Substring(3)] = 
									new KeyValuePair<Type, string>(returnType, name);
						}
						else if (type == "M")
						{
							// For "M" entries, the third part is a comma list whose first type is
							// later read as the return type. Overloads share one lowercase key, so
							// only the last one parsed is kept.
							string[] argStr = ttt[2].Split(
								new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
							List<Type> argTypes = new List<Type>();
							foreach (string arg in argStr)
								argTypes.Add(MapJavaType(arg));
							typeInfo.Methods[lName] = 
									new KeyValuePair<List<Type>, string>(argTypes, name);
						}
						else if (type == "F")
						{
							Type returnType = MapJavaType(ttt[2]);
							typeInfo.Fields[lName] = 
								new KeyValuePair<Type, string>(returnType, name);
						}
					}
					typeCache[className] = typeInfo;
				}
				return typeInfo;
			}
		}

		/// <summary>
		/// Any type name not listed here, including every other Java class, maps to
		/// JavaObjectWrapper.
		/// </summary>
		private static Type MapJavaType(string axorTypeStr)
		{
			if (axorTypeStr == "boolean")
				return typeof(Boolean);
			else if (axorTypeStr == "int")
				return typeof(Int32);
			else if (axorTypeStr == "java.lang.String")
				return typeof(String);
			else if (axorTypeStr == "long")
				return typeof(Int64);
			else if (axorTypeStr == "float")
				return typeof(float);
			else if (axorTypeStr == "double")
				return typeof(double);
			else if (axorTypeStr == "void")
				return typeof(void);
			else if (axorTypeStr == "java.awt.Rectangle")
				return typeof(System.Drawing.Rectangle);
			else if (axorTypeStr == "java.awt.Point")
				return typeof(System.Drawing.Point);
			else if (axorTypeStr == "java.awt.Dimension")
				return typeof(System.Drawing.Size);
			else
				return typeof(JavaObjectWrapper);
		}
		
		internal class JavaTypeInfo
		{
			internal JavaTypeInfo()
			{
				this.Getters = new Dictionary<string,KeyValuePair<Type,string>>();
				this.Setters = new Dictionary<string,KeyValuePair<Type,string>>();
				this.Fields = new Dictionary<string,KeyValuePair<Type,string>>();
				this.Methods = new Dictionary<string,KeyValuePair<List<Type>,string>>();
			}
			
			public Dictionary<string,KeyValuePair<Type,string>> Setters
			{
				get;
				private set;
			}

			public Dictionary<string,KeyValuePair<Type,string>> Getters
			{
				get;
				private set;
			}

			public Dictionary<string,KeyValuePair<Type,string>> Fields
			{
				get;
				private set;
			}

			public Dictionary<string,KeyValuePair<List<Type>,string>> Methods
			{
				get;
				private set;
			}
			
			/// <summary>
			/// Remembers which includeFields value the cached descriptor lists were built for. Null
			/// means they have not been built yet.
			/// </summary>
			bool? descWithFields = null;
			
			List<AttributeDescriptor> attributesToAdd;
			List<ActionDescriptor>	  actionsToAdd;

			internal void GetDynamicAttributesAndActions(
				IList<AttributeDescriptor> attributes, IList<ActionDescriptor> actions, 
				bool includeFields)
			{
				// The lists are rebuilt only when includeFields differs from the last call.
				// Otherwise the cached descriptors are appended to the caller's lists again.
				if (!descWithFields.HasValue || descWithFields.Value != includeFields)
				{
					attributesToAdd = new List<AttributeDescriptor>(Getters.Count + (includeFields ? Fields.Count : 0));
					actionsToAdd = new List<ActionDescriptor>(Methods.Count);
					foreach (string name in Getters.Keys)
					{
						string internName = string.Intern(Getters[name].Value);
						// Recovers the original casing of the property part of the name. For key
						// "text" and name "getText", the start index is 7 - 4 = 3, which gives
						// "Text".
						int startIndex = internName.Length - name.Length;
						string internNameTail = string.Intern(internName.Substring(startIndex));
						attributesToAdd.Add(new AttributeDescriptor(
							internNameTail, "A Java getter-/setter-style property value.",
							Getters[name].Key, 0, !Setters.ContainsKey(name)));
					}

					if (includeFields)
					{
						foreach (string name in Fields.Keys)
						{
							string internName = string.Intern(Fields[name].Value);
							attributesToAdd.Add(new AttributeDescriptor(
								internName, "A Java object field value.",
								Fields[name].Key, 0, true));
						}
					}

					foreach (string name in Methods.Keys)
					{
						KeyValuePair<List<Type>, string> m = Methods[name];
						string mName = string.Intern(m.Value);
						List<ActionDescriptor.Argument> args = new List<ActionDescriptor.Argument>();
						ActionDescriptor action;
						// Arguments start at index 1 because index 0 holds the return type. They
						// are named arg1, arg2 and so on.
						for (int i=1; i<m.Key.Count; i++)
							args.Add(new ActionDescriptor.Argument(string.Intern("arg" + i.ToString()), m.Key[i], "Argument value."));
						action = new ActionDescriptor(mName, "A Java object method.", new ActionDescriptor.Argument("returns",
							m.Key[0], "Return value."), args);
						actionsToAdd.Add(action);
					}
					
					descWithFields = includeFields;
				}

				foreach (AttributeDescriptor att in attributesToAdd)
					attributes.Add(att);

				foreach (ActionDescriptor action in actionsToAdd)
					actions.Add(action);
			}
		}
	}
}
