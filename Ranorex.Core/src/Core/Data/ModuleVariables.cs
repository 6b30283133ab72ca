namespace Ranorex.Core.Data {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Text;
	using Ranorex.Core;
	using Ranorex.Core.Testing;
	using Ranorex.Libs.Xml;

	/// <summary>
	/// Represents the definition of a module variable in a <see cref="ModuleGroup"/>.
	/// </summary>
	public class ModuleGroupVariable : ModuleVarItem {

		/// <summary>
		/// The name of the XML-Node that represents this class as an XML.
		/// </summary>
		public static readonly string XmlNodeName = "modulegroupvariable";

		/// <summary>
		/// The constructor initializes all variables to the appropriate values.
		/// </summary>
		/// <param name="name"> Assigned name of this module variable.</param>
		public ModuleGroupVariable(string name,
			CaseInsensitiveString id,
			CaseInsensitiveString moduleId,
			string moduleName,
			string defaultValue)
			: base(name, id, moduleId, moduleName, string.Empty, string.Empty) {
			DefaultValue = defaultValue;
			Value = null;
		}

		/// <summary>
		/// Constructor for serialization.
		/// </summary>
		/// <param name="node">XML node that can be used for Get-operations.</param>
		public ModuleGroupVariable(XmlNode node)
			: base(node) {
			Value = node.Get<string>("value", null);
			DefaultValue = node.Get("defaultvalue", string.Empty);
		}

		/// <summary>
		/// The value of this module variable.
		/// </summary>
		public string Value { get; set; }

		/// <summary>
		/// The default value of this module variable.
		/// </summary>
		public string DefaultValue { get; set; }

		/// <summary>
		/// Returns an XML node representing this object.
		/// </summary>
		public override XmlNode ToXmlNode() {
			var node = base.ToXmlNode();
			node.Name = XmlNodeName;
			if (Value != null) {
				node["value"] = Value;
			}
			if (!string.IsNullOrEmpty(DefaultValue)) {
				node["defaultvalue"] = DefaultValue;
			}
			return node;
		}

		/// <summary>
		/// Returns a string version of this class instance.
		/// </summary>
		public override string ToString() {
			return Name.ToString();
		}

	}

	/// <summary>
	/// Represents any element within a <see cref="ModuleVarItemList"/>.
	/// </summary>
	public class ModuleVarItem : IComparable<ModuleVarItem>, IComparable, IModuleVariableId {
		/// <summary>
		/// The id of the ModuleVarItem.
		/// </summary>
		public readonly CaseInsensitiveString Id;

		/// <summary>
		/// The assigned name of the ModuleVarItem.
		/// </summary>
		public readonly CaseInsensitiveString Name;

		/// <summary>
		/// The module id of the ModuleVarItem.
		/// </summary>
		public readonly CaseInsensitiveString ModuleId;

		/// <summary>
		/// The name of the ModuleVarItem's <see cref="TestModule"/>.
		/// </summary>
		public readonly string ModuleName;

		/// <summary>
		/// The full name of the ModuleVarItem's <see cref="TestModule"/>.
		/// </summary>
		public readonly string FullModuleName;

		/// <summary>
		/// The file path of the ModuleVarItem's <see cref="TestModule"/> ("i.e., the file path of the module").
		/// </summary>
		public readonly string ModulePath;

		/// <summary>
		/// The name of the XML-Node that represents this class as an XML.
		/// </summary>
		public static readonly string XmlNodeName = "modulevaritem";

		/// <summary>
		/// The text that will be displayed when no variables are bound or there are dependency conflicts.
		/// </summary>
		public const string UnboundDataText = "(Unbound)";

		/// <summary>
		/// The constructor initializes all variables to the appropriate values.
		/// </summary>
		/// <param name="name"> Assigned name of the <see cref="ModuleVarItem"/>.</param>
		/// <param name="moduleName">Module name of the <see cref="ModuleVarItem"/>.</param>
		/// <param name="path"> Full name of the <see cref="TestModule"/></param>
		/// <param name="modulePath"> File path of the <see cref="TestModule"/></param>
		public ModuleVarItem(CaseInsensitiveString name,
			CaseInsensitiveString id,
			CaseInsensitiveString moduleId,
			string moduleName,
			string modulePath,
			string path) {
			Id = id ?? (CaseInsensitiveString)Guid.NewGuid().ToString();
			Name = name;
			ModuleId = moduleId;
			ModuleName = moduleName;
			ModulePath = modulePath;
			FullModuleName = path;
			UseFullName = false;
			InstanceIndex = -1;
		}

		/// <summary>
		/// Internal constructor
		/// </summary>
		/// <param name="xmlNode">the XML node to read the info from</param>
		internal ModuleVarItem(XmlNode xmlNode) {
			Id = xmlNode.Get("id", (CaseInsensitiveString)Guid.NewGuid().ToString());
			Name = xmlNode.Get<CaseInsensitiveString>("name");
			ModuleName = xmlNode.Get<string>("modulename");
			FullModuleName = xmlNode.Get("path", string.Empty);
			ModuleId = xmlNode.Get<CaseInsensitiveString>("moduleid", null);
			InstanceIndex = -1;
		}

		/// <summary>
		/// Override's Object's ==-operator.
		/// </summary>
		/// <param name="m1">First ModuleVarItem.</param>
		/// <param name="m2">Second ModuleVarItem.</param>
		/// <returns>Returns true if both are <see cref="ModuleVarItem"/>s and are deemed identical by the <see cref="Equals"/>-method; false otherwise.</returns>
		public static bool operator ==(ModuleVarItem m1, ModuleVarItem m2) {
			if (ReferenceEquals(m1, m2)) {
				return true;
			}
			if (ReferenceEquals(m1, null)) return false;
			return m1.Equals(m2);
		}

		/// <summary>
		/// Override's Object's !=-operator.
		/// </summary>
		/// <param name="m1">First ModuleVarItem.</param>
		/// <param name="m2">Second ModuleVarItem.</param>
		/// <returns>Returns true if neither doesn't equal the other, false otherwise.</returns>
		public static bool operator !=(ModuleVarItem m1, ModuleVarItem m2) {
			return !(m1 == m2);
		}

		/// <summary>
		/// Creates an XML stream representing this object.
		/// </summary>
		public virtual XmlNode ToXmlNode() {
			XmlNode node = new XmlNode(XmlNodeName) {
				["id"] = Id.ToString(),
				["name"] = Name.ToString(),
				["modulename"] = ModuleName
			};
			if (!string.IsNullOrEmpty(FullModuleName)) {
				node["path"] = FullModuleName;
			}
			if (ModuleId != null) {
				node["moduleid"] = ModuleId.ToString();
			}
			return node;
		}

		/// <summary>
		/// Initialize the ModuleVarItem's string representation.
		/// </summary>
		/// <returns>
		///  If the <see cref="ModuleVarItem"/> does not have a name, the empty string.<br/>
		///  If the <see cref="ModuleVarItem"/> name does not have a module but has a valid name, only the <see cref="ModuleVarItem"/> name.<br/>
		///  If the <see cref="ModuleVarItem"/> name does ave a module, name (module name).
		///  </returns>
		public override string ToString() {

			string ret = Name.ToString();

			if (ModuleName != null) {
				string nameToShow;
				if (!string.IsNullOrEmpty(FullModuleName) && UseFullName) {
					nameToShow = FullModuleName;
				} else {
					nameToShow = ModuleName;
				}

				if (InstanceIndex > -1) {
					nameToShow += " [" + InstanceIndex + "] ";
				}

				ret += " (" + nameToShow + ")";
			}

			return ret;
		}


		/// <summary>
		/// This object has the same value that the inPara has.
		/// </summary>
		/// <param name="obj">The object to compare to this instance.</param>
		/// <returns>true if the two are <see cref="ModuleVarItem"/>s are equal; otherwise false.</returns>
		public override bool Equals(object obj) {

			ModuleVarItem item = obj as ModuleVarItem;
			if (item == null) {
				return false;
			}

			bool idMatches = (Id == item.Id);
			bool nameMatches = (Name == item.Name);
			bool moduleIdMatches = (ModuleId == item.ModuleId);

			return (idMatches && nameMatches && moduleIdMatches);

		}

		private int? hashCode = null;
		/// <summary>
		/// Returns a hash code appropriate for the state of this instance.
		/// </summary>
		/// <remarks>
		/// The hash code of the Id, exclusive-ored with the hash code of the Name if it has been set and with the hash code of the ModuleId if it has been set.
		/// </remarks>
		public override int GetHashCode() {
			if (!hashCode.HasValue) {
				hashCode = Id.GetHashCode();
				if (Name != null) {
					hashCode = hashCode ^ Name.GetHashCode();
				}
				if (ModuleId != null) {
					hashCode = hashCode ^ ModuleId.GetHashCode();
				}
			}
			return hashCode.Value;
		}

		/// <summary>
		/// Comparison function by Name and then ModuleName due to differences in how null and empty-string are handled.
		/// </summary>
		/// <param name="other">the ModuleVarItem to compare 'this' to</param>
		public int CompareTo(ModuleVarItem other) {
			if (other != null) {
				int ret = string.Compare(Name.ToString(), other.Name.ToString(), StringComparison.Ordinal);

				if (ret != 0) {
					return ret;
				}

				if ((ModuleName != null) && (other.ModuleName != null)) {
					ret = string.Compare(ModuleName, other.ModuleName, StringComparison.Ordinal);
				}

				return ret;
			}

			return 1;
		}

		/// <summary>
		/// Comparison function by Name and then ModuleName due to differences in how null and empty-string are handled.
		/// </summary>
		/// <param name="obj">the object compare to 'this'</param>
		public int CompareTo(object obj) {
			ModuleVarItem item = obj as ModuleVarItem;
			if (item != null) {
				return CompareTo(item);
			}

			return 1;
		}

		CaseInsensitiveString IModuleVariableId.Name { get { return Name; } }

		CaseInsensitiveString IModuleVariableId.Id { get { return Id; } }

		CaseInsensitiveString IModuleVariableId.ModuleId { get { return ModuleId; } }

		string IModuleVariableId.ModuleName { get { return ModuleName; } }

		string IModuleVariableId.ModulePath { get { return ModulePath; } }

		string IModuleVariableId.FullyQualifiedModuleName {
			get {
				var fullModuleName = FullModuleName;
				if (string.IsNullOrEmpty(fullModuleName)) {
					return ModuleName;
				} else if (!fullModuleName.EndsWith(ModuleName)) {
					return string.Format("{0}.{1}", FullModuleName, ModuleName);
				} else {
					return FullModuleName;
				}
			}
		}

		/// <summary>
		/// Indicates whether to use the module name even if this particular variable is from the same module as the local context.
		/// </summary>
		/// <remarks>Used to force rendering of fully qualified variable names, for example in report entries.</remarks>
		internal bool ShowModuleName { get; set; }

		/// <summary>
		/// Whether to use the fully qualified module name in contexts where the module name is taken
		/// directly from the variable item instance, otherwise, if false, use the basic module name.
		/// </summary>
		public bool UseFullName { get; set; }

		/// <summary>
		/// Use negative number to determine that index wasn't applied, in that case it won't be displayed in ToString.
		/// </summary>
		public int InstanceIndex { get; set; }
	}

	/// <summary>
	/// Represents a collection of <see cref="ModuleVarItem"/>s.
	/// </summary>
	public class ModuleVarItemList : ICollection<ModuleVarItem> {
		private readonly List<ModuleVarItem> moduleVarItemList = new List<ModuleVarItem>();
		private readonly Dictionary<CaseInsensitiveString, ModuleVarItem> moduleVarNameMap = new Dictionary<CaseInsensitiveString, ModuleVarItem>();
		private readonly Dictionary<CaseInsensitiveString, ModuleVarItem> moduleVarModuleNameMap = new Dictionary<CaseInsensitiveString, ModuleVarItem>();
		private readonly Dictionary<CaseInsensitiveString, ModuleVarItem> moduleVarIdMap = new Dictionary<CaseInsensitiveString, ModuleVarItem>();
		private static readonly CaseInsensitiveString GuidEmptyString = Guid.Empty.ToString();

		/// <summary>
		/// The name of the XML-Node that represents this class as an XML.
		/// </summary>
		private static readonly string XmlNodeName = "modulevaritemlist";

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ModuleVarItemList() {
		}

		/// <summary>
		/// Constructor initializes ModuleVarItemList with contents from an IList.
		/// </summary>
		/// <param name="items">IList containing <see cref="ModuleVarItem"/>s to add to this.</param>
		public ModuleVarItemList(IList<ModuleVarItem> items) {
			foreach (var item in items) {
				Add(item);
			}
		}

		/// <summary>
		/// Creates an instance of the <see cref="ModuleVarItemList"/> from an xml node.
		/// </summary>
		/// <param name="node">The xml node.</param>
		public ModuleVarItemList(XmlNode node) {
			if (node.Children != null && node.Name == XmlNodeName) {
				foreach (XmlNode childNode in node.Children) {
					Add(new ModuleVarItem(childNode));
				}
			}
		}

		/// <summary>
		/// Return the number of <see cref="ModuleVarItem"/>s in this list.
		/// </summary>
		public int Count {
			get {
				return moduleVarItemList.Count;
			}
		}

		/// <summary>
		/// The <see cref="ModuleVarItemList"/> is mutable - return false.
		/// </summary>
		public bool IsReadOnly { get { return ((ICollection<ModuleVarItem>)moduleVarItemList).IsReadOnly; } }

		/// <summary>
		/// Returns true if the list contains a <see cref="ModuleVarItem"/> with this id.
		/// </summary>
		public bool Contains(CaseInsensitiveString id) {
			return moduleVarIdMap.ContainsKey(id);
		}

		/// <summary>
		/// Returns true if the list contains a <see cref="ModuleVarItem"/> with this name.
		/// </summary>
		/// <param name="name">Name of <see cref="ModuleVarItem"/> whose existence within the list is being checked.</param>
		/// <returns>True if the list contains a ModuleVarItem with name name; false otherwise.</returns>
		public bool ContainsName(CaseInsensitiveString name) {
			return moduleVarNameMap.ContainsKey(name);
		}

		/// <summary>
		/// Returns true if the list contains a\ n <see cref="ModuleVarItem"/> with the same <see cref="ModuleVarItem.ModuleName"/> as passed.
		/// </summary>
		/// <param name="name">Name of <see cref="ModuleVarItem"/> whose existence within the list is being checked.</param>
		/// <returns>True if there exists a <see cref="ModuleVarItem"/> with the same <see cref="ModuleVarItem.ModuleName"/>; false otherwise.</returns>
		public bool ContainsModuleName(CaseInsensitiveString name) {
			return moduleVarModuleNameMap.ContainsKey(name);
		}

		/// <summary>
		/// Returns true if:
		/// (1) the argument has the same <see cref="ModuleVarItem.Id"/> as an element in the list; and
		/// (2) the <see cref="ModuleVarItem"/>s are not equal under the definition of ==;
		/// or if
		/// (1) the argument has the same <see cref="ModuleVarItem.Name"/> as an element in the list; and
		/// (2) the <see cref="ModuleVarItem"/>s are not equal under the definition of ==.
		/// </summary>
		/// <param name="item"><see cref="ModuleVarItem"/> to look up in the list.</param>
		/// <returns>True if a <see cref="ModuleVarItem"/> 'item' is contained in the list under the definition provided above; false otherwise.</returns>
		public bool ContainsSuperseder(ModuleVarItem item) {
			if (item != null) {
				ModuleVarItem found;
				if (moduleVarIdMap.TryGetValue(item.Id, out found) || moduleVarNameMap.TryGetValue(item.Name, out found)) {
					return (item != found);
				}
			}
			return false;
		}

		/// <summary>
		/// Returns a <see cref="ModuleVarItem"/> mapped to the <see cref="ModuleVarItem.Id"/> of 'item', or if one doesn't exist, then to the <see cref="ModuleVarItem.Name"/> of 'item'; null if both don't exist.
		/// </summary>
		/// <param name="item"><see cref="ModuleVarItem"/> to look up in the list.</param>
		/// <returns>The <see cref="ModuleVarItem"/> supersetted by 'item' if such a <see cref="ModuleVarItem"/> exists, null if one doesn't exist.</returns>
		/// <remarks>
		/// This function's purpose is to return the <see cref="ModuleVarItem"/> in <see cref="DataBindingEntry"/> supersetted by a <see cref="ModuleVarItem"/>
		/// returned by the <see cref="IModuleVarAccessor"/>. A <see cref="ModuleVarItem"/> is supersetted if it has a matching <see cref="ModuleVarItem.Name"/> or <see cref="ModuleVarItem.Id"/>
		/// with an element in the list.
		/// </remarks>
		public ModuleVarItem GetSuperseder(ModuleVarItem item) {
			ModuleVarItem dummy = null;
			if (item != null && !moduleVarIdMap.TryGetValue(item.Id, out dummy)) {
				moduleVarNameMap.TryGetValue(item.Name, out dummy);
			}
			return dummy;
		}

		/// <summary>
		/// Gets or sets the <see cref="ModuleVarItem"/> at the specified index.
		/// </summary>
		/// <param name="index">index of the <see cref="ModuleVarItem"/> in the list.</param>
		/// <returns>The <see cref="ModuleVarItem"/> at the specified index.</returns>
		public ModuleVarItem this[int index] {
			get {
				return moduleVarItemList[index];
			}
			set {
				RemoveAt(index);
				Insert(index, value);
			}
		}

		/// <summary>
		/// Return a string version of this class.
		/// </summary>
		/// <remarks>The list is formatted as "item1,item2,item3,...,item n".</remarks>
		public override string ToString() {
			var moduleList = new List<ModuleVarItem>(this);
			moduleList.Sort();
			return VariableDisplayTextFormatter(moduleList);
		}

		internal bool IsAmbiguousModuleVariableName(ModuleVarItem moduleVariableId) {

			// check whether the variable is solely identified based on the same name
			// and module name. This case indicates that an dependency conflict
			// solution needs to be applied, i.e. the variable is supersetted (overwritten)
			// by another variable with the same name but from a different module instance, e.g,
			// module2 uses a variable "var.x" from innerModule (module1), but the local context includes
			// another variable "var.x" from innerModule (module1.1) which supersedes the other.

			ModuleVarItem idVar = null;
			ModuleVarItem nameVar = null;

			if (this.moduleVarNameMap.TryGetValue(moduleVariableId.Name, out idVar) &&
				this.moduleVarModuleNameMap.TryGetValue(moduleVariableId.ModuleName, out nameVar)) {
				if (moduleVariableId.Id != nameVar.Id && moduleVariableId.Id != idVar.Id) {
					return true;
				}
			}

			return false;
		}

		internal IList<ModuleVarItem> GetSortedCopy() {
			var ret = new List<ModuleVarItem>(this);
			ret.Sort();
			return ret;
		}

		/// <summary>
		/// Returns the given item list as an string representing all variables contained within for display.
		/// </summary>
		/// <param name="itemCollection"> Collection of <see cref="ModuleVarItem"/>s to display.</param>
		/// <returns>
		///  Returns "(Unbound)" if the item's list <see cref="Count"/> property is zero.<br/>
		///  Otherwise returns a string representing of the values present in the itemCollection
		///  (Value1,Value2,...,ValueN).
		///  </returns>
		private static string VariableDisplayTextFormatter(System.Collections.ICollection itemCollection) {
			if (itemCollection.Count == 0) {
				// return placeholder if no variables are bound
				return ModuleVarItem.UnboundDataText;
			} else {
				var variableText = new StringBuilder();
				foreach (ModuleVarItem item in itemCollection) {
					variableText.Append(DataUtil.GetModuleVarName(item, item.ShowModuleName));
					variableText.Append(",");
				}
				// Remove the last ","
				variableText.Length--;
				return variableText.ToString();
			}
		}

		/// <summary>
		/// Returns the index of the first occurrence of the specified item.
		/// </summary>
		/// <param name="item"><see cref="ModuleVarItem"/> to look up in the list.</param>
		/// <returns>The zero-based index of 'item', or -1 if it is not contained.</returns>
		public int IndexOf(ModuleVarItem item) {
			return moduleVarItemList.IndexOf(item);
		}

		/// <summary>
		/// Insert element at the specified index and update the name and module-name maps.
		/// </summary>
		/// <param name="item"><see cref="ModuleVarItem"/> to insert in the list.</param>
		/// <param name="index">The index at which 'item' must be inserted</param>
		public void Insert(int index, ModuleVarItem item) {
			moduleVarItemList.Insert(index, item);
			if (item.Id != GuidEmptyString) {
				moduleVarIdMap[item.Id] = item;
			}
			moduleVarNameMap[item.Name] = item;
			if (!string.IsNullOrEmpty(item.ModuleName)) {
				moduleVarModuleNameMap[item.ModuleName] = item;
			}
		}

		/// <summary>
		/// Remove the specified index and update the name and module-name maps.
		/// </summary>
		/// <param name="index">index</param>
		public void RemoveAt(int index) {
			ModuleVarItem item = moduleVarItemList[index];
			moduleVarItemList.RemoveAt(index);
			if (item.Id != GuidEmptyString) {
				moduleVarIdMap.Remove(item.Id);
			}
			moduleVarNameMap.Remove(item.Name);
			if (!string.IsNullOrEmpty(item.ModuleName)) {
				moduleVarModuleNameMap.Remove(item.ModuleName);
			}
			foreach (ModuleVarItem other in moduleVarItemList) {
				if (other.Name == item.Name) {
					moduleVarNameMap[other.Name] = other;
				}
				if (!string.IsNullOrEmpty(item.ModuleName) && !string.IsNullOrEmpty(other.ModuleName) &&
					(CaseInsensitiveString)other.ModuleName == (CaseInsensitiveString)item.ModuleName) {
					moduleVarModuleNameMap[other.ModuleName] = other;
				}
			}
		}

		/// <summary>
		/// Add an element to the end of the list and update the name and module-name maps.
		/// </summary>
		/// <param name="item"><see cref="ModuleVarItem"/> to add to the list.</param>
		public void Add(ModuleVarItem item) {
			Insert(Count, item);
		}

		/// <summary>
		/// Removes all elements from the list.
		/// </summary>
		public void Clear() {
			moduleVarItemList.Clear();
			moduleVarIdMap.Clear();
			moduleVarNameMap.Clear();
			moduleVarModuleNameMap.Clear();
		}

		/// <summary>
		/// Determines whether an element is in the list.
		/// </summary>
		/// <param name="item"><see cref="ModuleVarItem"/> to look up in the list.</param>
		/// <returns>True if <see cref="ModuleVarItem"/> 'item' is contained in the list; false otherwise.</returns>
		public bool Contains(ModuleVarItem item) {
			return moduleVarItemList.Contains(item);
		}

		/// <summary>
		/// Copies the elements of the ModuleVarItemList to an Array, starting at a particular Array index.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from ModuleVarItemList.
		/// The Array must have zero-based indexing.</param>
		/// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
		public void CopyTo(ModuleVarItem[] array, int arrayIndex) {
			moduleVarItemList.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the list.
		/// </summary>
		/// <param name="item">The object to remove from the list.</param>
		/// <returns>
		///  True if item is successfully removed;<br/>
		///  False otherwise.
		/// </returns>
		public bool Remove(ModuleVarItem item) {
			int index = moduleVarItemList.IndexOf(item);
			if (index == -1) {
				return false;
			} else {
				RemoveAt(index);
				return true;
			}
		}

		/// <summary>
		/// Returns an enumerator that iterates through the ModuleVarItemList.
		/// </summary>
		public IEnumerator<ModuleVarItem> GetEnumerator() {
			return moduleVarItemList.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return ((IEnumerable)moduleVarItemList).GetEnumerator();
		}

		/// <summary>
		/// Creates an XML stream representing this object.
		/// </summary>
		public XmlNode ToXmlNode() {
			XmlNode node = new XmlNode(XmlNodeName);
			foreach (ModuleVarItem item in moduleVarItemList) {
				node.AddChild(item.ToXmlNode());
			}
			return node;
		}
	}
}
