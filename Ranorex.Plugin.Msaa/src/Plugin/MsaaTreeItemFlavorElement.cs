using System;
using System.Collections.Generic;
using Accessibility;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// An item of an MSAA outline that lists its items flat; the items are nested by the level each gives as its value.
	/// </summary>
	internal class MsaaTreeItemFlavorElement : MsaaFlavorElement
	{
		private readonly List<MsaaFlavorElement> children = new List<MsaaFlavorElement>();

		/// <summary>
		/// Creates the item; the synthetic root of an outline has no accessible object.
		/// </summary>
		public MsaaTreeItemFlavorElement(int level, IAccessible acc, int childId, BucketInfo bucketInfo)
			: base(acc, childId, bucketInfo)
		{
			Level = level;
		}

		/// <summary>
		/// The nesting level of the item.
		/// </summary>
		public int Level { get; private set; }

		/// <summary>
		/// The items nested below this item.
		/// </summary>
		public override IList<MsaaFlavorElement> Children
		{
			get { return children; }
		}

		/// <summary>
		/// Nests an item below this item.
		/// </summary>
		public void AddChild(MsaaFlavorElement child)
		{
			children.Add(child);
		}

		/// <summary>
		/// Adds the tree item capability to those of an MSAA element.
		/// </summary>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			base.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);
			Array.Resize(ref capabilities, capabilities.Length + 1);
			capabilities[capabilities.Length - 1] = MsaaPlugin.MsaaTreeItemCapabilityName;
		}

		/// <summary>
		/// Reads the items below this item again from its outline; other actions are those of MSAA elements.
		/// </summary>
		public override object InvokeAction(Element element, string name, object[] args)
		{
			if (name == "accessibletreeitemupdatesubtree")
			{
				var outline = Parent;
				if (outline != null)
				{
					var subTree = RearrangeTreeItems(outline.GetChildren(false), this);
					children.Clear();
					children.AddRange(subTree);
				}
				return null;
			}
			return base.InvokeAction(element, name, args);
		}
	}
}
