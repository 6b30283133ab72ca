using System.Windows.Forms;
using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Adapter for <see href="http://msdn.microsoft.com/en-us/library/system.windows.forms.accessible.aspx">Accessible</see>.
	/// </summary>
	public class AccessibleTreeItem : Adapter
	{
		/// <summary>
		/// Initializes an instance of AccessibleTreeItem.
		/// <note type="important">This constructor is provided for technical reasons only!
		/// Use the type-specific FromXXX methods instead.</note>
		/// <note type="note">Use this static method in order to cast a Element to the 
		/// AccessibleTreeItem type.</note>
		/// </summary>
		protected AccessibleTreeItem()
		{
		}

		/// <summary>
		/// Initializes an instance of AccessibleTreeItem from an existing
		///  <see cref="Element"/>.
		/// <note type="note">Use this constructor in order to cast a Element to the 
		/// AccessibleTreeItem type.</note>
		/// </summary>
		/// <param name="element"></param>
		public AccessibleTreeItem(Element element)
			:
				base(element)
		{
		}

		/// <summary>
		/// Updates all subitem states.
		/// </summary>
		[OriginalDisplayName("AccessibleTreeItemUpdateSubTree")]
		public virtual void UpdateSubTree()
		{
			// The action only asks the element to refresh the states of its subitems; this wrapper
			// exposes no result and no other members.
			Element.InvokeAction("accessibletreeitemupdatesubtree");
		}

		/// <summary>
		/// A list of prerequisites for this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			// An element has to report the "accessibletreeitem" capability, which is separate from
			// "accessible", before this adapter can wrap it.
			get { return new string[] { "accessibletreeitem" }; }
		}

		/// <summary>
		/// Implicitly creates a AccessibleTreeItem from a path string.
		/// <note type="info">See <see cref="Element.FromPath(string)"/> for a description of the path grammar.</note>
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static implicit operator AccessibleTreeItem(string path)
		{
			// Lets a path string be converted implicitly, so the path is resolved at the point of
			// assignment.
			return FromPath(path);
		}

		/// <summary>
		/// Creates a AccessibleTreeItem instance from a path string.
		/// <note type="info">See <see cref="Element.FromPath(string)"/> for a description of the path grammar.</note>
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static AccessibleTreeItem FromPath(string path)
		{
			return new AccessibleTreeItem(Element.FromPath(path));
		}

		/// <summary>
		/// Creates a AccessibleTreeItem instance from a Element.
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		public static implicit operator AccessibleTreeItem(Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a AccessibleTreeItem instance from a Element.
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		public static AccessibleTreeItem FromElement(Element element)
		{
			return new AccessibleTreeItem(element);
		}
	}
}
