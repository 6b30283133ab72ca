/*
 * Keeps a map of named variables keyed by CaseInsensitiveString, each entry with a Guid id and a
 * default value. The store is bound to a container that supplies forbidden names, association
 * lookups and rename propagation. Every validated add path goes through one routine that rejects
 * forbidden, null, empty, '$'-containing and duplicate names. An optional associated store lends
 * ids and defaults when a variable is ensured, and the container's association map between the two
 * stores shapes the available names and uniqueness checks. The map round-trips through a
 * 'variables' XML element of 'var' children and feeds a change-state hash.
 */
namespace Ranorex.Core.Data
{
	using System;
	using System.Collections;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using Ranorex.Libs;
	using Ranorex.Libs.IO;
	using Ranorex.Libs.Xml;

	public class VariableStore : IDataProvider, IEnumerable<KeyValuePair<CaseInsensitiveString, VariableStore.Entry>>
	{
		/// <summary>
		/// The default value is never null, because the setter turns null into an empty string.
		/// Name and id are fixed once the entry exists. Instances come only from Create or Clone,
		/// because the constructor is private.
		/// </summary>
		public class Entry
		{
			private string defaultValue;

			private Entry(
				CaseInsensitiveString variableName, Guid id, string defaultValue)
			{
				this.VariableName = variableName;
				this.DefaultValue = defaultValue;
				this.Id = id;
			}

			public CaseInsensitiveString VariableName { get; private set; }

			public string DefaultValue
			{
				get { return this.defaultValue; }
				set
				{
					if (value == null)
						value = string.Empty;
					this.defaultValue = value;
				}
			}

			public Guid Id { get; private set; }

			/// <summary>
			/// Validation errors are returned rather than thrown, so callers can choose between
			/// throwing and a boolean result; on failure, entry stays null. For example, the name
			/// 'a$b' returns an ArgumentException and no entry.
			/// </summary>
			public static Exception Create(
				CaseInsensitiveString variableName, Guid id,
				string defaultValue, out Entry entry)
			{
				entry = null;
				if (variableName == null)
					return new ArgumentNullException(nameof(variableName));

				string name = variableName.ToString();
				if (name == string.Empty)
					return new ArgumentException("Variable name must not be empty.");

				if (name.IndexOf('$') > -1)
					return new ArgumentException("Variable name must not contain a '$' character.");

				entry = new Entry(variableName, id, defaultValue);

				return null;
			}

			public Entry Clone()
			{
				return this.Clone(this.Id);
			}

			/// <summary>
			/// Copies the name and default value under the given id; the parameterless overload
			/// keeps the same id.
			/// </summary>
			public Entry Clone(Guid id)
			{
				return new Entry(this.VariableName, id, this.DefaultValue);
			}
		}

		/// <summary>
		/// Every insertion uses the entry's own VariableName as the key, so the key and the entry
		/// name stay equal.
		/// </summary>
		private readonly Dictionary<CaseInsensitiveString, Entry> varMap =
			new Dictionary<CaseInsensitiveString, Entry>();

		private VariableStore associatedStore;
		private IVariableBindingContainer container;

		public static event EventHandler<ReferencedVariableNamesArgs> ReferencedVariableNamesRequest;

		public VariableStore(IVariableBindingContainer container)
		{
			if (container == null)
				throw new ArgumentNullException(nameof(container));
			this.container = container;
		}

		/// <summary>
		/// Reads only 'var' children of an element named 'variables'; any other node leaves the
		/// store empty. A 'var' without an id gets a fresh Guid and sets isDirty, so the caller
		/// knows the loaded data differs from the saved form. Invalid or duplicate names throw
		/// through AddVariable.
		/// </summary>
		public VariableStore(IVariableBindingContainer container, XmlNode node, out bool isDirty)
			: this(container)
		{
			isDirty = false;

			if (node.Name == "variables" && node.Children != null)
				foreach (XmlNode child in node.Children)
					if (child.Name == "var")
					{
						Guid id;
						if (child.HasAttribute("id"))
							id = child.Get<Guid>("id");
						else
						{
							id = Guid.NewGuid();
							isDirty = true;
						}
						this.AddVariable(child["name"], id, child.InnerText);
					}
		}

		/// <summary>
		/// Reassigning the container changes the forbidden names, associations and rename
		/// notifications used by later calls.
		/// </summary>
		public IVariableBindingContainer Container
		{
			get { return this.container; }
			internal set { this.container = value; }
		}

		public ICollection<CaseInsensitiveString> VariableNames
		{
			get { return this.varMap.Keys; }
		}

		/// <summary>
		/// Own names that are keys in the association map are left out. Then every association
		/// entry is appended as its value, or as its key when the value is null. For example, own
		/// {A, B} and associations {B→X, C→null} give [A, X, C].
		/// </summary>
		public IList<CaseInsensitiveString> AvailableVariableNames
		{
			get
			{
				var allNames = new List<CaseInsensitiveString>();
				IDictionary<CaseInsensitiveString, CaseInsensitiveString> associatedVariables = this.GetAssociatedVariables();

				foreach (var name in this.VariableNames)
					if (!associatedVariables.ContainsKey(name))
						allNames.Add(name);

				foreach (var kvp in associatedVariables)
					allNames.Add(kvp.Value ?? kvp.Key);

				return allNames;
			}
		}

		public VariableStore AssociatedStore
		{
			get { return this.associatedStore; }
			set { this.associatedStore = value; }
		}

		public bool IsEmpty
		{
			get {
				if (this.varMap.Count > 0)
					return false;
				return true;
			}
		}

		/// <summary>
		/// The handler is copied to a local before it is checked and called. Without a subscriber
		/// the result is true; otherwise it is false only when a handler sets RequestCancelled on
		/// the args.
		/// </summary>
		public static Boolean GetReferencedVariableNames(
			IVariableBindingContainer container, ICollection<CaseInsensitiveString> knownReferencedVariableNames)
		{
			var handler = ReferencedVariableNamesRequest;
			if (handler != null)
			{
				var evt = new ReferencedVariableNamesArgs(knownReferencedVariableNames, container);
				handler(container, evt);
				return !evt.RequestCancelled;
			}
			return true;
		}

		public static String FixVariableName(String name)
		{
			return StringTools2.FixNameWithMinimalReplaceSet(name);
		}

		/// <summary>
		/// Clones the <see cref="VariableStore"/> and assigns it to the <see cref="Container"/>.
		/// </summary>
		/// <returns>A clone of the <see cref="VariableStore"/>.</returns>
		public VariableStore Clone()
		{
			return this.Clone(this.container);
		}

		public VariableStore Clone(bool newIds)
		{
			return this.Clone(this.container, newIds);
		}

		/// <summary>
		/// Clons the <see cref="VariableStore"/> and assigns it to the given <see cref="IVariableBindingContainer"/>.
		/// </summary>
		/// <param name="assignedContainer">The new <see cref="IVariableBindingContainer"/>.</param>
		/// <returns>A clone of the <see cref="VariableStore"/> with the given container assigned.</returns>
		public VariableStore Clone(IVariableBindingContainer assignedContainer)
		{
			return this.Clone(assignedContainer, false);
		}

		/// <summary>
		/// The clone shares the associated store reference but gets copied entries, so changing a
		/// default value in the clone leaves this store unchanged. newIds gives each copy a fresh
		/// Guid. Entries are written directly into the map, so the new container's forbidden names
		/// are not checked.
		/// </summary>
		public VariableStore Clone(IVariableBindingContainer assignedContainer, bool newIds)
		{
			VariableStore result = new VariableStore(assignedContainer);
			result.AssociatedStore = this.AssociatedStore;

			foreach (KeyValuePair<CaseInsensitiveString, Entry> kvp in this.varMap)
			{
				Entry entry = newIds ? kvp.Value.Clone(Guid.NewGuid()) : kvp.Value.Clone();
				result.varMap[entry.VariableName] = entry;
			}
			return result;
		}

		public CaseInsensitiveString GetVariableName(Guid id)
		{
			CaseInsensitiveString variableName;
			var ex = TryGetVariableNameInternal(id, out variableName);
			if (ex != null)
				throw ex;
			return variableName;
		}

		public bool TryGetVariableName(Guid id, out CaseInsensitiveString variableName)
		{
			return TryGetVariableNameInternal(id, out variableName) == null;
		}

		/// <summary>
		/// Returns null for an unknown name, which is distinct from a known variable whose default
		/// value is empty.
		/// </summary>
		public string GetDefaultValue(CaseInsensitiveString variableName)
		{
			Entry entry;
			if (this.varMap.TryGetValue(variableName, out entry))
				return entry.DefaultValue;
			return null;
		}

		public void SetDefaultValue(
			CaseInsensitiveString variableName, string defaultValue)
		{
			if (!this.varMap.ContainsKey(variableName))
				throw new ArgumentException(
					"The variable '" + variableName + "' does not exist.");
			this.varMap[variableName].DefaultValue = defaultValue;
		}

		public bool TryGetVariableStoreEntry(CaseInsensitiveString variableName, out Entry entry)
		{
			return this.varMap.TryGetValue(variableName, out entry);
		}

		public void AddVariable(CaseInsensitiveString variableName, string defaultValue)
		{
			this.AddVariable(variableName, Guid.NewGuid(), defaultValue);
		}

		public bool TryAddVariable(CaseInsensitiveString variableName, string defaultValue)
		{
			return this.TryAddVariable(variableName, Guid.NewGuid(), defaultValue);
		}

		public void EnsureVariableExists(CaseInsensitiveString variableName)
		{
			this.EnsureVariableExists(variableName, null);
		}

		/// <summary>
		/// For a missing name, an entry with that name in the associated store lends its id and,
		/// unless a default is given, its default value. Otherwise the variable gets a new id and
		/// an empty default. TryAddVariable swallows failures such as a forbidden name, so the
		/// variable can still be missing afterwards.
		/// </summary>
		public void EnsureVariableExists(CaseInsensitiveString variableName, string defaultValue)
		{
			if (!this.ContainsVariable(variableName))
			{
				Entry entry;
				if (this.associatedStore != null && this.associatedStore.TryGetVariableStoreEntry(variableName, out entry))
					this.TryAddVariable(variableName, entry.Id, defaultValue ?? entry.DefaultValue);
				else
					this.TryAddVariable(variableName, defaultValue ?? string.Empty);
			}
		}

		public bool RemoveVariable(CaseInsensitiveString variableName)
		{
			return this.varMap.Remove(variableName);
		}

		public void RenameVariable(CaseInsensitiveString variableName, CaseInsensitiveString newName)
		{
			this.RenameVariable(variableName, newName, null);
		}

		/// <summary>
		/// The old entry is removed first, so a new name that the map treats as equal to the old
		/// one is not rejected as a duplicate. The renamed entry keeps the old id. If the new name
		/// fails validation, the old entry is put back and the error is rethrown. The container
		/// hears about the rename only after the map has changed; if the container throws, the map
		/// keeps the new name.
		/// </summary>
		public void RenameVariable(CaseInsensitiveString variableName, CaseInsensitiveString newName, string newDefaultValue)
		{
			Entry entry;
			if (!this.varMap.TryGetValue(variableName, out entry))
				throw new ArgumentException("The variable '" + variableName + "' does not exist.");
			this.varMap.Remove(variableName);
			Exception ex = this.TryAddVariableInternal(newName, entry.Id, newDefaultValue ?? entry.DefaultValue);
			if (ex != null)
			{
				// restore the old entry
				this.varMap.Add(entry.VariableName, entry);
				throw ex;
			}

			this.container.RenameVariable(entry.VariableName, newName);
		}

		/// <summary>
		/// The IDataProvider members map straight onto default values, so SetValue throws for
		/// unknown names instead of creating them.
		/// </summary>
		public string GetValue(CaseInsensitiveString variableName)
		{
			return GetDefaultValue(variableName);
		}

		public void SetValue(CaseInsensitiveString variableName, string value)
		{
			SetDefaultValue(variableName, value);
		}

		/// <summary>
		/// Each 'var' gets name and id attributes and the default value as text, which is the
		/// layout the XML constructor reads back; order follows dictionary enumeration.
		/// </summary>
		public XmlNode GetXmlNode(XmlNode parent)
		{
			XmlNode node = new XmlNode(XmlNodeType.Element, "variables", parent);
			foreach (CaseInsensitiveString variableName in this.varMap.Keys)
			{
				Entry entry = this.varMap[variableName];
				XmlNode child = new XmlNode(XmlNodeType.Element, "var", node);
				child["name"] = variableName.ToString();
				child["id"] = entry.Id.ToString();
				child.AddText(entry.DefaultValue);
				node.AddChild(child);
			}
			return node;
		}

		public bool ContainsVariable(CaseInsensitiveString name)
		{
			return this.varMap.ContainsKey(name);
		}

		/// <summary>
		/// Makes the name valid and after that a call ensurename if it is not unique it append a number.
		/// </summary>
		/// <returns>A unique variable name. If <paramref name="name"/> does not produce a valid variable,
		/// it reverts to "NewVariable".</returns>
		public CaseInsensitiveString CreateUniqueVariableName(string name)
		{
			string validName = FixVariableName(name);

			// it is possible that no valid variable is left over
			if (validName == string.Empty)
				validName = "NewVariable";

			CaseInsensitiveString uniqueName = validName;
			IDictionary<CaseInsensitiveString, CaseInsensitiveString> used = this.GetAssociatedVariables();
			int num = 1;
			while (this.ContainsVariable(uniqueName) || 
				used.ContainsKey(uniqueName) || 
				this.container.ForbiddenVariableNames.Contains(uniqueName))
			{
				uniqueName = validName + num;
				num++;
			}
			return uniqueName;
		}

		/// <summary>
		/// Without an associated store this returns an empty map; otherwise the container computes
		/// the map against the associated store's container.
		/// </summary>
		public IDictionary<CaseInsensitiveString, CaseInsensitiveString> GetAssociatedVariables()
		{
			if (this.associatedStore == null)
				return new Dictionary<CaseInsensitiveString, CaseInsensitiveString>();
			return this.container.GetAssociatedVariables(this.associatedStore.Container);
		}

		public IDictionary<CaseInsensitiveString, CaseInsensitiveString> GetAssociatedVariablesWithoutOverrides()
		{
			if (this.associatedStore == null)
				return new Dictionary<CaseInsensitiveString, CaseInsensitiveString>();
			return this.container.GetAssociatedVariablesWithoutOverrides(this.associatedStore.Container);
		}

		public IEnumerator<KeyValuePair<CaseInsensitiveString, Entry>> GetEnumerator()
		{
			return this.varMap.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		/// <summary>
		/// Adds the name, id and default value of every entry, so any add, remove, rename or
		/// default change alters the hashed input; order follows dictionary enumeration.
		/// </summary>
		internal void AppendChangeStateHash(LongHash h)
		{
			foreach (CaseInsensitiveString variableName in this.varMap.Keys)
			{
				Entry entry = this.varMap[variableName];
				h.Add(variableName);
				h.Add(entry.Id);
				h.Add(entry.DefaultValue);
			}
		}

		private void AddVariable(CaseInsensitiveString variableName, Guid id, string defaultValue)
		{
			var ex = this.TryAddVariableInternal(variableName, id, defaultValue);
			if (ex != null)
				throw ex;
		}

		private bool TryAddVariable(CaseInsensitiveString variableName, Guid id, string defaultValue)
		{
			return this.TryAddVariableInternal(variableName, id, defaultValue) == null;
		}

		/// <summary>
		/// Checks run in this order: forbidden name, then Entry.Create's null, empty and '$' rules,
		/// then duplicates. The first failing check is returned, and the map is changed only when
		/// all of them pass.
		/// </summary>
		private Exception TryAddVariableInternal(CaseInsensitiveString variableName, Guid id, string defaultValue)
		{
			if (this.container.ForbiddenVariableNames.Contains(variableName))
				return new ArgumentException("The variable '" + variableName + "' is forbidden, please try some other variable name.");

			Entry entry;
			var ex = Entry.Create(variableName, id, defaultValue, out entry);
			if (ex != null)
				return ex;
			if (this.varMap.ContainsKey(entry.VariableName))
				return new ArgumentException("The variable '" + variableName + "' already exists.");
			this.varMap.Add(entry.VariableName, entry);
			return null;
		}

		/// <summary>
		/// Scans the entries one by one and returns the name of the first one found with the id, or
		/// an ArgumentException when none matches.
		/// </summary>
		private Exception TryGetVariableNameInternal(Guid id, out CaseInsensitiveString variableName)
		{
			variableName = null;
			foreach (var entry in this.varMap.Values)
			{
				if (entry.Id == id)
				{
					variableName = entry.VariableName;
					return null;
				}
			}
			return new ArgumentException("The variable '" + id + "' does not exist.");
		}
	}
}
