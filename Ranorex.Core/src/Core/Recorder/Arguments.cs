using System;
using System.Collections;
using System.Collections.Generic;
using Ranorex.Core.Data;
using Ranorex.Core.Validation;
using Ranorex.Libs;
using Ranorex.Libs.Xml;
namespace Ranorex.Core.Recorder
{
	/// <summary>
	/// Represents a collection of arguments to a recorditem.
	/// </summary>
	public sealed class Arguments : IList<Argument>, IList, IValidationResultProvider
	{
		/// <summary>
		/// Event that gets triggered when an argument is added.
		/// </summary>
		public event EventHandler ArgumentAdded;
		/// <summary>
		/// Event that gets triggered when an argument is removed.
		/// </summary>
		public event EventHandler ArgumentRemoved;
		readonly List<Argument> internalList = new List<Argument>();
		/// <summary>
		/// Gets the Id of the arguments list.
		/// </summary>
		public string Id
		{
			get;
			private set;
		}
		/// <summary>
		/// Gets whether any element in the argument collection has bindings to other variables.
		/// </summary>
		public bool HasBindings
		{
			get
			{
				foreach(var item in this)
				{
					if (item.IsBound)
						return true;
				}
				return false;
			}
		}
		/// <summary>
		/// Number of arguments in arguments list.
		/// </summary>
		public int Count
		{
			get { return internalList.Count; }
		}
		/// <summary>
		/// Gets whether the collection is read only.
		/// </summary>
		public bool IsReadOnly
		{
			get { return Owner.IsReadOnly; }
		}
		internal Arguments(IArguments ownerRecordItem)
			: this(ownerRecordItem, (Arguments)null)
		{
		}
		internal Arguments(Arguments args)
			: this(args.Owner, args)
		{
		}
		internal Arguments(IArguments ownerRecordItem, Arguments args)
		{
			if (ownerRecordItem.Arguments != null)
				this.Id = ownerRecordItem.Arguments.Id;
			else
				this.Id = Guid.NewGuid().ToString();
			this.Owner = ownerRecordItem;
			if (args != null)
			{
				foreach (var arg in args)
				{
					this.Add(new Argument(this, arg));
				}
			}
		}
		internal Arguments(IArguments ownerRecordItem, XmlNode node)
		{
			this.Owner = ownerRecordItem;
			if (node.HasChild("arguments"))
			{
				var argsNode = node.Child("arguments");
				if (ownerRecordItem.Arguments != null)
					this.Id = ownerRecordItem.Arguments.Id;
				else
					this.Id = argsNode.Get("id", Guid.NewGuid().ToString());
				var children = argsNode.Children;
				if (children != null)
				{
					foreach (var childNode in children)
					{
						this.Add(new Argument(this, childNode));
					}
				}
			}
			else
			{
				if (ownerRecordItem.Arguments != null)
					this.Id = ownerRecordItem.Arguments.Id;
				else
					this.Id = Guid.NewGuid().ToString();
			}
		}
		int IList.Add(object value)
		{
			var a = value as Argument;
			Add(a);
			return IndexOf(a);
		}
		bool IList.IsFixedSize
		{
			get { return IsReadOnly; }
		}
		bool IList.IsReadOnly
		{
			get { return IsReadOnly; }
		}
		object IList.this[int index]
		{
			get { return internalList[index]; }
			set { internalList[index] = GetArgumentFromArgument(value as Argument); }
		}
		void IList.Clear()
		{
			Clear();
		}
		bool IList.Contains(object value)
		{
			return Contains(value as Argument);
		}
		int IList.IndexOf(object value)
		{
			return IndexOf(value as Argument);
		}
		void IList.Insert(int index, object value)
		{
			Insert(index, value as Argument);
		}
		void IList.Remove(object value)
		{
			Remove(value as Argument);
		}
		void IList.RemoveAt(int index)
		{
			RemoveAt(index);
		}
		internal IArguments Owner { get; private set; }
		internal VariableStore VariableStore
		{
			get { return ((RecordItem)Owner).Owner.VariableStore; }
			set { ((RecordItem)Owner).Owner.VariableStore = value; }
		}
		/// <summary>
		/// One item in the arguments list.
		/// </summary>
		/// <param name="index">Index of one element in the list.</param>
		/// <returns>An <see cref="Argument"/> object at the specified index.</returns>
		public Argument this[int index]
		{
			get { return internalList[index]; }
			set { internalList[index] = GetArgumentFromArgument(value); }
		}
		/// <summary>
		/// Gets the unique name for the specified default argument name.
		/// The unique name is the a numbered name e.g. argument1, argument2.
		/// </summary>
		/// <param name="defaultArgName">The default argument name to start with</param>
		/// <returns></returns>
		public string GetUniqueName(string defaultArgName)
		{
			var newName = defaultArgName;
			var nameList = new List<string>(this.Count);
			foreach (var arg in this)
			{
				nameList.Add(arg.Name);
			}
			var count = 0;
			while (nameList.Contains(newName))
			{
				count++;
				newName = defaultArgName.TrimEnd("0123456789".ToCharArray()) + count;
			}
			return newName;
		}
		/// <summary>
		/// Creates an xml representation of an argument.
		/// </summary>
		/// <param name="parent">The parent Xml node to which the new arguments node gets added.</param>
		public XmlNode CreateXmlNode(XmlNode parent)
		{
			var argumentsNode = parent.CreateElement("arguments");
			argumentsNode["id"] = Id;
			if (this.Count > 0)
			{
				foreach (var arg in this)
				{
					argumentsNode.AddChild(arg.CreateXmlNode(argumentsNode));
				}
			}
			return argumentsNode;
		}
		/// <summary>
		/// Creates an <see cref="Argument"/> object of a certain type.
		/// A unique name gets generated for the new argument.
		/// </summary>
		public Argument CreateArgument()
		{
			return CreateArgument(typeof(string));
		}
		/// <summary>
		/// Creates an <see cref="Argument"/> object of a certain type.
		/// A unique name gets generated for the new argument.
		/// </summary>
		/// <param name="valueType">Type of the argument as <see cref="Type"/>.</param>
		public Argument CreateArgument(Type valueType)
		{
			return CreateArgument(valueType, "argument1");
		}
		/// <summary>
		/// Gets all bound recorditem variables of this arguments list.
		/// </summary>
		public ICollection<CaseInsensitiveString> GetBoundVariableNames()
		{
			var variableNameList = new List<CaseInsensitiveString>();
			foreach (var arg in this)
			{
				var variableName = arg.BoundVariableName;
				if (variableName != null)
					variableNameList.Add(variableName);
			}
			return variableNameList;
		}
		/// <summary>
		///  Converts the arguments to a human readable string representation
		/// </summary>
		public string ToFriendlyString()
		{
			var friendlyString = new System.Text.StringBuilder();
			friendlyString.Append('(');
			foreach (var arg in this)
				friendlyString.Append(arg.ValueType == null ? $"{arg.Name}, " : $"{arg.ValueType.Name} {arg.Name}, ");
			if (this.Count > 0)
				friendlyString.Length = friendlyString.Length - 2; //trim the last comma
			return friendlyString.ToString() + ")";
		}
		/// <summary>
		/// Serializes the arguments to a string representation
		/// </summary>
		public override string ToString()
		{
			var stringReperesentation = new System.Text.StringBuilder();
			stringReperesentation.Append('(');
			foreach (var arg in this)
				stringReperesentation.Append(arg.ValueType == null ? $"{arg.Name}, " : $"{arg.ValueType.FullName} {arg.Name}, ");
			if (this.Count > 0)
				stringReperesentation.Length = stringReperesentation.Length - 2; //trim the last comma
			return stringReperesentation.ToString() + ")";
		}
		/// <summary>
		/// Performs the specified action on each element of the arguments collection.
		/// </summary>
		/// <param name="action">An <see cref="System.Action{T}"/> delegate to perform on each element of the arguments collection.</param>
		public void ForEach(Action<Argument> action)
		{
			internalList.ForEach(action);
		}
		/// <summary>
		/// Gets the index of the first occurrence of an argument.
		/// </summary>
		/// <param name="item">Argument to use for the index lookup.</param>
		/// <returns>The position of the specified argument, if it was found in the list; otherwise -1.</returns>
		public int IndexOf(Argument item)
		{
			return this.internalList.IndexOf(item);
		}
		/// <summary>
		/// Inserts an argument to the collection at a specified position.
		/// </summary>
		/// <param name="index">Position to insert the argument.</param>
		/// <param name="item">An <see cref="Argument"/> object to insert.</param>
		public void Insert(int index, Argument item)
		{
			this.internalList.Insert(index, this.GetArgumentFromArgument(item));
			this.OnArgumentAdded();
		}
		/// <summary>
		/// Removes an argument from the list at a specified index.
		/// </summary>
		/// <param name="index">Index of the item to remove.</param>
		public void RemoveAt(int index)
		{
			this.internalList.RemoveAt(index);
			this.OnArgumentRemoved();
		}
		/// <summary>
		/// Adds an argument to the collection at the end of the list.
		/// </summary>
		/// <param name="item">The <see cref="Argument"/> to add.</param>
		public void Add(Argument item)
		{
			this.internalList.Add(this.GetArgumentFromArgument(item));
			this.OnArgumentAdded();
		}
		/// <summary>
		/// Removes all arguments from the list.
		/// </summary>
		public void Clear()
		{
			this.internalList.Clear();
		}
		/// <summary>
		/// Determines whether the collection contains a specific argument.
		/// </summary>
		/// <param name="item">The argument to locate.</param>
		/// <returns>true if the argument is found in the collection; otherwise, false.</returns>
		public bool Contains(Argument item)
		{
			return this.internalList.Contains(item);
		}
		/// <summary>
		/// Copies the collection to an array, starting at a specified index.
		/// </summary>
		/// <param name="array">Array to copy the elements to.</param>
		/// <param name="arrayIndex">Index at which to start copying.</param>
		public void CopyTo(Argument[] array, int arrayIndex)
		{
			this.internalList.CopyTo(array, arrayIndex);
		}
		/// <summary>
		/// Removes an argument from the collection.
		/// </summary>
		/// <param name="item">The argument to remove.</param>
		/// <returns>true if the argument is successfylly removed, otherwise false.</returns>
		public bool Remove(Argument item)
		{
			bool ret = this.internalList.Remove(item);
			if (ret) this.OnArgumentRemoved();
			return ret;
		}
		/// <summary>
		/// Gets an enumerator to iterate over the collection.
		/// </summary>
		/// <returns>An enumerator object.</returns>
		public IEnumerator<Argument> GetEnumerator()
		{
			return this.internalList.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.internalList.GetEnumerator();
		}
		void ICollection.CopyTo(Array array, int index)
		{
			((ICollection)this.internalList).CopyTo(array, index);
		}
		int ICollection.Count
		{
			get { return this.Count; }
		}
		bool ICollection.IsSynchronized
		{
			get { return ((ICollection)this.internalList).IsSynchronized; }
		}
		object ICollection.SyncRoot
		{
			get { return ((ICollection)this.internalList).SyncRoot; }
		}
		/// <summary>
		/// Validates the current instance.
		/// </summary>
		public IValidationResult Validate()
		{
			var owner = (RecordItem)Owner;
			var validationResult = new ValidationResult();
			if (owner.Enabled)
			{
				foreach (var arg in this)
				{
					if (!arg.IsValueTypeOfRepoEntry) {
						if (!arg.IsBound && arg.CanConvertFromValue == false ||
							arg.IsBound && arg.CanConvertFromBoundValue == false) {
							var level = arg.IsBound ? MessageLevel.Error : MessageLevel.Warning;
							var value = arg.IsBound ? arg.BoundValue : arg.Value;
							var label = arg.IsBound ? "bound value" : "value";
							var errorMessage = $"The {label} {($"'{value}'")} for argument '{arg.Name}' is not recognized as a valid '{arg.ValueType.Name}'";
							owner.AppendValidationMessage(validationResult, level, errorMessage, "Provide a valid value for the argument type");
						}
					} else {
						if((arg.Info != null) && (arg.BindToRepository() == null)) {
							string errorMessage = string.Format("The repository item can not be found for argument '{0}'", arg.Name);
							owner.AppendValidationMessage(validationResult, MessageLevel.Error, errorMessage, "Select \"No Item\" or restore the missing item to the repository");
						}
					}
				}
			}
			return validationResult;
		}
		internal LongHash AppendChangeStateHash(LongHash hash)
		{
			hash.Add(this.Id);
			this.ForEach(arg => arg.AppendChangeStateHash(hash));
			return hash;
		}
		internal Argument CreateArgument(Type valueType, string argName)
		{
			var argumentName = this.GetUniqueName(argName);
			return new Argument(this, argumentName, valueType);
		}
		internal int IndexOfId(CaseInsensitiveString id)
		{
			for (int i = 0; i < Count; ++i)
			{
				if (this[i].Id == id) return i;
			}
			return -1;
		}
		internal int IndexOfName(string name)
		{
			for (int i = 0; i < Count; ++i)
			{
				if (this[i].Name == name) return i;
			}
			return -1;
		}
		internal bool RenameArgumentVariableInBindings(CaseInsensitiveString oldName, CaseInsensitiveString newName)
		{
			bool found = false;
			foreach (var arg in this)
			{
				if (arg.RenameArgumentVariableInBindings(oldName, newName))
				{
					found = true;
				}
			}
			return found;
		}
		Argument GetArgumentFromArgument(Argument argument)
		{
			if ((argument != null) && (argument.OwnerList != this))
			{
				return new Argument(this, argument);
			}
			return argument;
		}
		void OnArgumentAdded()
		{
			var temp = this.ArgumentAdded;
			if (temp != null)
				temp(this, EventArgs.Empty);
		}
		void OnArgumentRemoved()
		{
			var temp = this.ArgumentRemoved;
			if (temp != null)
				temp(this, EventArgs.Empty);
		}
	}
}
