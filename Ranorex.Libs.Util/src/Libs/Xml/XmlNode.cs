using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ranorex.Common.Extensions;
using Ranorex.Core;

namespace Ranorex.Libs.Xml
{
	/// <summary>
	/// Represents an XML node (either <see cref="XmlNodeType.Element"/>, 
	/// <see cref="XmlNodeType.Text"/>, <see cref="XmlNodeType.CData"/> or 
	/// <see cref="XmlNodeType.RawText"/>).
	/// </summary>
	[Serializable]
	public class XmlNode : ICloneable
	{
		/// <summary>
		/// Holds the value of Text, CData and RawText nodes; elements keep it null unless built
		/// through the four-argument constructor.
		/// </summary>
		readonly string text;
		XmlNode       parent;
		/// <summary>
		/// Stays null until the first child is added, so every reader has to treat null as "no
		/// children".
		/// </summary>
		List<XmlNode>          children;

		/// <summary>
		/// Creates a new element XmlNode
		/// </summary>
		/// <param name="tag">the tag/name of the node</param>
		public XmlNode(string tag)
		{
			// Interning lets equal tag names share one string instance, which saves memory when
			// many nodes use the same tags.
			Name          = string.Intern(tag);
			NodeType      = XmlNodeType.Element;
		}

		/// <summary>
		/// Creates a new node (either <see cref="XmlNodeType.Element"/>, 
		/// <see cref="XmlNodeType.Text"/> or <see cref="XmlNodeType.CData"/>).
		/// </summary>
		/// <param name="type">the <see cref="XmlNodeType" />.</param>
		/// <param name="tag">the tag/name of the node</param>
		/// <param name="parent"> parent the parent node</param>
		public XmlNode(XmlNodeType type, string tag, XmlNode parent)
		{
			// Text and CData nodes are created with a null tag, so the null check keeps
			// string.Intern from throwing.
			Name     = tag != null ? string.Intern(tag) : null;
			this.parent   = parent;
			NodeType = type;
		}

		/// <summary>
		/// Creates a new node
		/// </summary>
		/// <param name="type">the <see cref="XmlNodeType" />.</param>
		/// <param name="tag">the tag/name of the node</param>
		/// <param name="parent"> parent the parent node</param>
		/// <param name="text">the value of the node</param>
		public XmlNode(XmlNodeType type, string tag, XmlNode parent, string text) : this(type, tag, parent){
			this.text = text;
		}

		/// <summary>
		/// Represents the tag/name of the node.
		/// </summary>
		/// <remarks>
		/// Node name should be interned.
		/// </remarks>
		public string Name { get; set; }

		/// <summary>
		/// Represents the parent node
		/// </summary>
		/// <value>
		/// The parent node, or <c>null</c> if this node is the root node.
		/// </value>
		public XmlNode Parent{
			get{ return parent; }
			private set{ parent = value; }
		}

		/// <summary>
		/// Represents the root node
		/// </summary>
		/// <value>
		/// The root node as it was found by walking up the hierarchy tree.
		/// </value>
		public XmlNode Root{
			get{
				XmlNode root = this;
				while(root.Parent != null)
					root = root.Parent;

				return root;
			}
		}

		/// <summary>
		/// Represents the value of the node
		/// </summary>
		/// <value>
		/// Value of the node or, if the node doesn't have any, an empty 
		/// string.
		/// </value>
		public string InnerText{
			get{
				if (NodeType == XmlNodeType.Text || NodeType == XmlNodeType.CData ||
				    NodeType == XmlNodeType.RawText)
					return text;

				if (children == null)
					return string.Empty;
				
				// This fast path returns the single text child's string as it is and skips
				// building a new string.
				if(children.Count == 1 &&
				   (children[0].NodeType == XmlNodeType.Text ||
				    children[0].NodeType == XmlNodeType.CData))
					return children[0].text;

				// Only direct Text and CData children are joined; nested elements and RawText
				// children add nothing, so "<a>x<b>y</b>z</a>" gives "xz".
				var sb = new StringBuilder();
				foreach(var child in children){
					if (child.NodeType != XmlNodeType.Text && child.NodeType != XmlNodeType.CData)
						continue;
						
					sb.Append(child.text);
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// Represents the children of the node
		/// </summary>
		/// <value>
		/// The children of the node, or <c>null</c> if it has no children.
		/// </value>
		public List<XmlNode> Children {
			get { return children; }
			set{
				// Assigning the same list again must return early, or the first call would detach
				// the children and the second would have to reattach them.
				if(ReferenceEquals(children, value))
					return;

				// The old children lose their parent before the new list takes over, so none of
				// them keeps pointing at this node.
				SetAllChildrensParentTo(null);
				children = value;
				SetAllChildrensParentTo(this);
			}
		}

		/// <summary>
		/// Represents the attributes of the node
		/// </summary>
		/// <value>
		/// The attributes of the node, or <c>null</c> if it has no attributes.
		/// </value>
		public SortedList<string, string> Attributes{ get; set; }

		/// <summary>
		/// Represents the type of the node
		/// </summary>
		/// <value>
		/// The type of the node.
		/// </value>
		public XmlNodeType NodeType{ get; set; }

		/// <summary>
		/// Gets or sets the attribute with the specified name.
		/// </summary>
		/// <param name="name">Attribute name</param>
		/// <value>
		/// If an attribute with the specified name exists, the value of that attribute is returned.
		/// </value>
		/// <exception cref="KeyNotFoundException">The attribute with the specified name is not found when used by the getter</exception>
		public string this[string name] {
			get{
				if(Attributes != null){
					string value;
					if(Attributes.TryGetValue(name, out value))
						return value;
				}

				// A missing attribute throws instead of returning null; use HasAttribute or Get<T>
				// with a default to test for it first.
				throw new KeyNotFoundException("The attribute '" + name + "' does not exist.");
			}
			set { AddAttribute(name, value); }
		}

		/// <summary>
		/// Adds a new attribute
		/// </summary>
		/// <param name="name">the name of the attribute</param>
		/// <param name="value">the attributes value</param>
		public void AddAttribute(string name, string value)
		{
			if(name == null)
				throw new ArgumentNullException("name");

			if(value == null)
				throw new ArgumentNullException("value");

			if(Attributes == null)
				Attributes = new SortedList<string, string>(StringComparer.Ordinal);

			Attributes[name] = value;
		}

		/// <summary>
		/// Adds a new child node
		/// </summary>
		/// <param name="child">the new child node</param>
		public void AddChild(XmlNode child)
		{
			if (children == null)
				children = new List<XmlNode>(4);
			
			// The parent is overwritten but the child is not taken out of any earlier parent's
			// list, so moving a node means calling RemoveChild on the old parent first.
			child.parent = this;
			children.Add(child);
		}

		/// <summary>
		/// Adds a new child element node
		/// </summary>
		/// <param name="tag">the child nodes tag/name</param>
		/// <returns>the new child node.</returns>
		public XmlNode AddElement(string tag)
		{
			var child = new XmlNode(XmlNodeType.Element, tag, this);
			AddChild(child);
			return child ;
		}

		/// <summary>
		/// Adds a new child element node
		/// </summary>
		/// <param name="tag">the child nodes tag/name</param>
		/// <param name="text">the child nodes value</param>
		/// <returns>the new child node.</returns>
		public XmlNode AddElement(string tag, string text)
		{
			// The child is attached before the text is added, which makes AddElement(tag, null)
			// produce a Text child whose text is null.
			var child = new XmlNode(XmlNodeType.Element, tag, this);
			AddChild(child);
			child.AddText(text);
			return child;
		}

		/// <summary>
		/// Creates a new text node and adds it, as a child,
		/// to the current node.
		/// </summary>
		/// <param name="text">the text of the new child node</param>
		/// <returns>The created text node</returns>
		public XmlNode AddText(string text)
		{
			var child = new XmlNode(XmlNodeType.Text, null, this, text);
			AddChild(child);
			return child;
		}

		/// <summary>
		/// Creates a new CDATA node and adds it, as a child,
		/// to the current node.
		/// </summary>
		/// <param name="text">the text of the new child node</param>
		/// <returns>The created CDATA node</returns>
		public XmlNode AddCData(string text)
		{
			var child = new XmlNode(XmlNodeType.CData, null, this, text);
			AddChild(child);
			return child;
		}

		/// <summary>
		/// Adds a child with the specified name and inner text to the current node
		/// </summary>
		/// <param name="name">the child name</param>
		/// <param name="text">the inner text</param>
		/// <returns>The newly created <see cref="XmlNode"/></returns>
		/// <remarks>
		/// If the inner text is <see langword="null"/> or empty, the child will have no text element as children.
		/// </remarks>
		public XmlNode AddElementChildWithText(string name, string text)
		{
			var child = new XmlNode(XmlNodeType.Element, name, this);
			AddChild(child);
			if(!string.IsNullOrEmpty(text))
				child.AddText(text);
			
			return child;
		}

		/// <summary>
		/// Adds a child with the specified name and inner CDATA to the current node
		/// </summary>
		/// <param name="name">the child name</param>
		/// <param name="text">the inner CData</param>
		/// <returns>The newly created <see cref="XmlNode"/></returns>
		/// <remarks>
		/// Even if the inner text <see langword="null"/> or empty, the child will have a CDATA element as children.
		/// </remarks>
		public XmlNode AddElementChildWithCData(string name, string text)
		{
			var child = new XmlNode(XmlNodeType.Element, name, this);
			AddChild(child);
			child.AddCData(text);

			return child;
		}

		/// <summary>
		/// Creates a new element XmlNode
		/// </summary>
		/// <param name="tag">the tag/name of the node</param>
		/// <returns>the new element node</returns>
		public XmlNode CreateElement(string tag)
		{
			// The new node points at this node as its parent but is not in its Children list until
			// AddChild is called on it.
			return new XmlNode(XmlNodeType.Element, tag, this);
		}

		/// <summary>
		/// Creates a new element XmlNode
		/// </summary>
		/// <param name="tag">the tag/name of the node</param>
		/// <param name="text">the value of the node</param>
		/// <returns>the new element node</returns>
		public XmlNode CreateElement(string tag, string text)
		{
			var node = new XmlNode(XmlNodeType.Element, tag, this);
			node.AddText(text);
			return node;
		}

		/// <summary>
		/// Creates a new text node
		/// </summary>
		/// <param name="text">the value of the node</param>
		/// <returns>the new text node</returns>
		public XmlNode CreateText(string text)
		{
			return new XmlNode(XmlNodeType.Text, null, this, text);
		}

		/// <summary>
		/// Creates a new CDATA node
		/// </summary>
		/// <param name="text">the value of the node</param>
		/// <returns>the new CDATA node</returns>
		public XmlNode CreateCData(string text)
		{
			return new XmlNode(XmlNodeType.CData, null, this, text);
		}

		/// <summary>
		/// Gets the value of an attribute and converts it to the given type.
		/// </summary>
		/// <typeparam name="T">the type to convert to</typeparam>
		/// <param name="attributeName">the attributes name</param>
		/// <returns>the atttributes value converted to type <typeparamref name="T"/></returns>
		public T Get<T>(string attributeName)
		{
			return ValueConverterImpl.FromString<T>(this[attributeName]);
		}

		/// <summary>
		/// Gets the value of an attribute and converts it to the given type. If the
		/// attribute doesn't exist, the specified default value is returned.
		/// </summary>
		/// <typeparam name="T">the type to convert to</typeparam>
		/// <param name="attributeName">the attributes name</param>
		/// <param name="defaultValue">the default value</param>
		/// <returns>the atttributes value converted to type <typeparamref name="T"/>, or the default value</returns>
		public T Get<T>(string attributeName, T defaultValue)
		{
			if (!HasAttribute(attributeName))
				return defaultValue;

			return Get<T>(attributeName);
		}

		/// <summary>
		/// Sets the value of an attribute.
		/// </summary>		
		/// <param name="attributeName">the attributes name</param>
		/// <param name="value">the value to set</param>
		public void Set(string attributeName, object value)
		{
			this[attributeName] = ValueConverterImpl.ToString(value);
		}

		/// <summary>
		/// Determines if an attribute is present.
		/// </summary>
		/// <param name="name">The attribute name</param>
		/// <returns>
		/// Returns <see langword="true"/> if the attribute is present, <see langword="false" /> if it is not.
		/// </returns>
		public bool HasAttribute(string name)
		{
			return Attributes != null && Attributes.ContainsKey(name);
		}

		/// <summary>
		/// Gets the first child with the specified name.
		/// </summary>
		/// <param name="name">the child nodes name</param>
		/// <returns>the child node</returns>
		/// <exception cref="InvalidOperationException">thrown if the node can't be found.</exception>
		public XmlNode Child(string name)
		{
			XmlNode node;
			if(Child(name, out node) == true)
				return node;

			// Whether this throws is up to TryThrowXmlDocException; when it does not throw, the
			// caller gets null.
			CoreTypes.TryThrowXmlDocException("Element '" + name + "' does not exist in element '" + Name + "'.");
			return null;
		}

		/// <summary>
		/// Gets the child with the specified index.
		/// </summary>
		/// <param name="index">the child nodes index</param>
		/// <returns>the child node</returns>
		/// <exception cref="InvalidOperationException">thrown if the node can't be found.</exception>
		public XmlNode Child(int index)
		{
			if (children != null && index >= 0 && index < children.Count)
				return children[index];

			CoreTypes.TryThrowXmlDocException("Element with index '" + index.ToString() + "' does not exist.");
			return null;
		}

		/// <summary>
		/// Gets the first child with the specified name.
		/// </summary>
		/// <param name="name">the child nodes name</param>
		/// <param name="child">the child node</param>
		/// <returns><c>true</c> if the child was found</returns>
		public bool Child(string name, out XmlNode child) 
		{
			if(children != null){
				foreach(var n in children){
					if(n.Name != name)
						continue;

					child = n;
					return true;
				}
			}

			child = null;
			return false;
		}

		/// <summary>
		/// Determines if a child node with the specified name is present.
		/// </summary>
		/// <param name="name">the child nodes name</param>
		/// <returns><see langword="true" /> if a child node with the specified name is present, <see langword="false" /> if it is not</returns>
		public bool HasChild(string name) 
		{
			XmlNode node;
			return Child(name, out node);
		}

		/// <summary>
		/// Gets all child nodes with the specified name.
		/// </summary>
		/// <param name="name">the child nodes name</param>
		/// <returns>a <see cref="IList{XmlNode}"/> with all found nodes</returns>
		public List<XmlNode> GetChildren(string name)
		{
			var children = new List<XmlNode>();

			if(this.children != null)
				foreach(var child in this.children){
				if(child.Name != name)
					continue;

				children.Add(child);
			}

			return children;
		}

		/// <summary>
		/// Callback method for <see cref="ForEachElement{T}"/>
		/// </summary>
		/// <typeparam name="T">The context type</typeparam>
		/// <param name="context">The context</param>
		/// <param name="child">the child node</param>
		public delegate void XmlChildVisitor<T>(T context, XmlNode child);

		/// <summary>
		/// Iterates all child element nodes and calls the callback method for each of them
		/// </summary>
		public void ForEachElement<T>(T context, XmlChildVisitor<T> visitor)
		{
			if(children == null)
				return;

			foreach(var child in children) {
				if(child.NodeType != XmlNodeType.Element)
					continue;

				visitor(context, child);
			}
		}

		/// <summary>
		/// Callback method used by <see cref="AddFromList{T}"/>
		/// </summary>
		/// <typeparam name="T">the element type</typeparam>
		/// <param name="context">The list item converter context</param>
		/// <param name="item">the list item</param>
		/// <returns>the converted list item</returns>
		public delegate XmlNode ListVisitor<T>(XmlNode context, T item);

		/// <summary>
		/// Converts all elements of the passed list.
		/// </summary>
		/// <typeparam name="T">list element type</typeparam>
		/// <param name="list">the list to iterate</param>
		/// <param name="visitor">the conversion visitor</param>
		public void AddFromList<T>(IList<T> list, ListVisitor<T> visitor)
		{
			foreach(var element in list)
				AddChild(visitor(this, element));
		}

		/// <summary>
		/// Converts the node and its children in a xml string.
		/// </summary>
		/// <returns>xml string</returns>
		public virtual string ToXmlString(XmlFormattingMode formattingMode = XmlFormattingMode.Multiline)
		{
			// Pre-sizing the buffer with the estimate plus a small margin cuts down StringBuilder
			// regrowth on large trees.
			using(var writer = new StringWriter(new StringBuilder(EstimateResultSize(this, 0) + 4))){
				PrintNode(writer, this, 0, formattingMode);
				return writer.ToString();
			}
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Creates a copy of the current node
		/// </summary>
		/// <returns>cloned <see cref="XmlNode"/></returns>
		public XmlNode Clone()
		{
			var clone = CloneWithoutChildren();
			CloneChildren(clone);

			return clone;
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			var right = obj as XmlNode;
			return right != null && IsEqual(this, right);
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// 42 is only a starting seed; children hash with seeds counting up from it, which
			// makes the hash depend on their position.
			return GetHashCodeInternal(42);
		}

		/// <summary>
		/// Gives a rough character count used only to size a buffer, so small errors only cost a
		/// resize. An empty element named "ab" with no attributes at indent 0 estimates 0 + 5 + 2 =
		/// 7 for "&lt;ab /&gt;".
		/// </summary>
		internal static int EstimateResultSize(XmlNode node, int indentSize)
		{
			int size = 0;
			
			// Children.IsNullOrEmpty handles the null children list, so an element with no
			// children falls through to the self-closing branch.
			if(node.NodeType == XmlNodeType.Element && !node.Children.IsNullOrEmpty())
			{
				// <node></node>
				size += 2 * indentSize + 9 + 2 * node.Name.Length;
				
				// attribute
				foreach(var attributeName in node.Attributes?.Keys ?? Enumerable.Empty<string>())
					size += 5 + indentSize + attributeName.Length + node.Attributes[attributeName].Length;
				
				// Each level of nesting adds one IndentString width to the indent of its children.
				var subIndentSize = indentSize + XmlDoc.IndentString.Length;
				foreach(var child in node.Children)
					size += EstimateResultSize(child, subIndentSize);
			}
			else if(node.NodeType == XmlNodeType.Element && node.Children.IsNullOrEmpty())
			{
				//<node />
				size += indentSize + 5 + node.Name.Length;

				// attribute
				foreach(var attributeName in node.Attributes?.Keys ?? Enumerable.Empty<string>())
					size += attributeName.Length + 5 + indentSize + node.Attributes[attributeName].Length;
			}
			else if(node.NodeType == XmlNodeType.Text || node.NodeType == XmlNodeType.RawText)
			{
				size += indentSize + 2;
				
				if(node.text != null)
					size += node.text.Length;
			}
			else if(node.NodeType == XmlNodeType.CData && !string.IsNullOrEmpty(node.InnerText))
			{
				size += indentSize + 14;
				
				if(node.text != null)
					size += node.text.Length;
			}

			return size;
		}
		
        internal XmlNode CloneWithoutChildrenAndttributes()
        {
            return new XmlNode(NodeType, Name, null, text);
        }

		internal bool RemoveAttribute(string name)
		{
			return Attributes != null && Attributes.Remove(name);
		}

		internal void AddChildren(IEnumerable<XmlNode> children)
		{
			if(children == null)
				throw new ArgumentNullException(nameof(children));
			
			foreach (var node in children)
				AddChild(node);
		}

		internal bool RemoveChild(XmlNode child)
		{
			if (children == null)
				return false;
			
			int index = children.IndexOf(child);
			if (index == -1)
				return false;
			
			RemoveChild(index);   
			return true;
		}
		
		/// <summary>
		/// Creates a copy of the <see cref="XmlNode"/> and its attributes, without its children
		/// </summary>
		/// <returns>new <see cref="XmlNode"/></returns>
		internal XmlNode CloneWithoutChildren()
		{
			// The copy starts with no parent; Clone sets the parent again when it attaches the
			// copy through AddChild.
			var node = new XmlNode(NodeType, Name, null, text);
			if(Attributes != null)
				node.Attributes = new SortedList<string, string>(Attributes, StringComparer.Ordinal);

			return node;
		}

		/// <summary>
		/// Prints the given node with the given indentation to the given string writer
		/// </summary>
		/// <param name="sw"></param>
		/// <param name="node"></param>
		/// <param name="indentCount">current indentation</param>
		/// <param name="formattingMode"></param>
		protected static void PrintNode(TextWriter sw, XmlNode node, int indentCount, XmlFormattingMode formattingMode)
		{
			switch (node.NodeType)
			{
				case XmlNodeType.Element:
					PrintElementNode(sw, node, indentCount, formattingMode);
					return;
				
				case XmlNodeType.Text:
					XmlPrintHelper.PrintInnerText(sw, indentCount, node.InnerText, formattingMode);
					return;

				case XmlNodeType.RawText:
					XmlPrintHelper.PrintRawInnerText(sw, indentCount, node.InnerText, formattingMode);
					return;
				
				case XmlNodeType.CData:
					XmlPrintHelper.PrintCDataText(sw, indentCount, node.InnerText, formattingMode);
					return;
			}
		}

		/// <summary>
		/// Recursively clones all the children of the <see cref="XmlNode"/>.
		/// </summary>
		/// <param name="clone"><see cref="XmlNode"/> whose children have to be cloned.</param>
		protected void CloneChildren(XmlNode clone)
		{
			if(Children != null)
				foreach(var node in Children)
					clone.AddChild(node.Clone());
		}

		private static void PrintElementNode(TextWriter sw, XmlNode node, int indentCount,
           XmlFormattingMode formattingMode)
		{
			// In Compact mode the root gets Multiline handling so the output does not begin with
			// the blank line Compact writes before each start tag.
			XmlPrintHelper.PrintStartTagOpen(sw, indentCount, node.Name,
				formattingMode == XmlFormattingMode.Compact
					? (node.parent == null ? XmlFormattingMode.Multiline : formattingMode)
					: formattingMode);

			if (node.Attributes != null)
				foreach (var attrName in node.Attributes.Keys)
				{
					var attrValue = node.Attributes[attrName];
					XmlPrintHelper.PrintAttribute(sw, indentCount, attrName, attrValue, formattingMode);
				}

			// This tracks only Element children; a node with text children alone keeps its end tag
			// on the same line in Compact mode.
			var hasChildrenNodes = false;

			XmlPrintHelper.PrintStartTagClose(sw, formattingMode);

			// The empty list stands in for null children, so a childless element still prints as
			// an open tag and a close tag instead of a self-closing tag.
			foreach (var child in node.Children ?? new List<XmlNode>(0))
			{
				if (child.NodeType == XmlNodeType.Element)
					hasChildrenNodes = true;

				PrintNode(sw, child, indentCount + 1, formattingMode);
			}

			switch (formattingMode)
			{
				case XmlFormattingMode.None:
					XmlPrintHelper.PrintEndTag(sw, 0, node.Name, withIndent: false, withTrailingCrLf: false);
					break;
				// Compact mode puts the end tag on its own indented line only when there were
				// element children.
				case XmlFormattingMode.Compact when hasChildrenNodes:
					sw.WriteLine();
					goto default;
				default:
					XmlPrintHelper.PrintEndTag(sw, indentCount, node.Name,
							(formattingMode != XmlFormattingMode.Compact) || hasChildrenNodes,
							formattingMode != XmlFormattingMode.Compact);
					break;
			}
		}

		private static int GetAttributeCount(XmlNode element)
		{
			return element.Attributes != null ? element.Attributes.Count : 0;
		}

		private static int GetChildrenCount(XmlNode element)
		{
			return element.Children != null ? element.Children.Count : 0;
		}

		/// <summary>
		/// Compares node type, name, attributes and children in order; attributes are matched by
		/// key because both lists are sorted the same way.
		/// </summary>
		private static bool IsEqual(XmlNode left, XmlNode right)
		{
			if (ReferenceEquals(left, right))
				return true;

			if (left.NodeType != right.NodeType)
				return false;

			switch (left.NodeType)
			{
				case XmlNodeType.Element:
					if (string.CompareOrdinal(left.Name, right.Name) != 0)
						return false;

					if (GetAttributeCount(left) != GetAttributeCount(right))
						return false;

					if (GetChildrenCount(left) != GetChildrenCount(right))
						return false;

					// This is safe because equal attribute counts make a null left list imply a
					// null or empty right list.
					foreach (var attribute in left.Attributes ?? Enumerable.Empty<KeyValuePair<string, string>>())
						if (!right.Attributes.TryGetValue(attribute.Key, out var value) ||
						    string.CompareOrdinal(attribute.Value, value) != 0)
							return false;
					
					var countChildren = (left.Children != null ? left.Children.Count : 0);
					for (var i = 0; i < countChildren; ++i)
						if (!IsEqual(left.Children[i], right.Children[i]))
							return false;
					
					return true;

				case XmlNodeType.Text:
				case XmlNodeType.CData:
				case XmlNodeType.RawText:
					// Comparing InnerText means an element and a text node can never be equal,
					// since the type check above has already run.
					return string.CompareOrdinal(left.InnerText, right.InnerText) == 0;

				default:
					throw new InvalidOperationException("Unknown XmlNodeType");
			}
		}

		/// <summary>
		/// unchecked lets the multiply-add wrap on overflow instead of throwing, even when the
		/// build turns on overflow checking.
		/// </summary>
		private static int MixHash(int a, int b, int seed)
		{
			/* Some prime numbers to use as magic hashes.*/
			return unchecked(179424673 * a + 373587883 * b + 573259391 * seed + 776531401);
		}

		private void SetAllChildrensParentTo(XmlNode parent)
		{
			if (children != null)
				foreach (var child in this.children)
					child.Parent = parent;
		}

		private void RemoveChild(int index)
		{
			if (children == null)
				throw new InvalidOperationException("Node has no children");

			children[index].Parent = null;
			children.RemoveAt(index);
		}

		private int GetHashCodeInternal(int seed)
		{
			int hash = (int) NodeType;

			if (text != null)
				hash = MixHash(hash, text.GetHashCode(), seed);

			if (Name != null)
				hash = MixHash(hash, Name.GetHashCode(), seed);

			if (Attributes != null && Attributes.Count > 0)
			{
				hash = MixHash(hash, Attributes.Count, seed);

				foreach (var attribute in Attributes)
				{
					if (attribute.Key != null)
						hash = MixHash(hash, attribute.Key.GetHashCode(), seed);
					if (attribute.Value != null)
						hash = MixHash(hash, attribute.Value.GetHashCode(), seed);
				}
			}

			if (children != null && children.Count > 0)
			{
				hash = MixHash(hash, children.Count, seed);

				foreach (var node in children)
					hash = MixHash(hash, node.GetHashCodeInternal(++seed), seed);
			}

			return hash;
		}
	}
}
