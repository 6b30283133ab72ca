/*
 * Plain data types for DOM element handles that span windows, tabs and frames. NpPtr locates an
 * element by window, tab, frame and element reference, and NpChildRef pairs such a handle with a
 * tag name. FromPathResult groups the lineages found and the elements left dangling. Equality and
 * hashing of NpPtr look only at the tab and the element reference.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Plugin
{
	[Serializable]
	public class FromPathResult
	{
		public List<List<NpPtr>> FoundLineages { get; set; }
		public List<NpPtr> DanglingElements { get; set; }
	}
	
	[Serializable]
	public struct NpPtr {
		public readonly int TabId;
		public readonly int ElemRef;
		public readonly int WndId;
		public readonly long FrameId;
		/// <summary>
		/// Frame id constants: 0 is the root frame, -1 means no frame and -2 a blank frame.
		/// </summary>
		public static readonly long RootFrameId = 0;
		public static readonly long NoFrameId = -1;
		public static readonly long BlankFrameId = -2;
		public static readonly NpPtr Invalid = new NpPtr();
		/// <summary>
		/// Empty has tab 0 and element reference 0, so IsInvalid is true for it and Equals treats
		/// it as equal to Invalid. Only WndId (-1) and FrameId (NoFrameId) differ.
		/// </summary>
		public static readonly NpPtr Empty = new NpPtr(-1, IntPtr.Zero.ToInt32(), -1, IntPtr.Zero.ToInt32());
		
		public NpPtr(int wndId, int tabId, long frameId, int elemRef) {
			TabId = tabId;
			ElemRef = elemRef;
			WndId = wndId;
			FrameId = frameId;
		}
		
		/// <summary>
		/// Takes window, tab and frame from the parent, so a child handle stays in the parent's
		/// frame with only a new element reference.
		/// </summary>
		public NpPtr(NpPtr parent, int elemRef) {
			TabId = parent.TabId;
			ElemRef = elemRef;
			WndId = parent.WndId;
			FrameId = parent.FrameId;
		}
		
		public bool IsInvalid {
			get {
				return TabId == 0 && ElemRef == 0;;
			}
		}
		
		public override string ToString() {
			// Tab and element reference are written in hex and the frame in decimal. For example,
			// tab 26, frame 0 and element 255 give "{1a:0:ff}".
			return "{"+TabId.ToString("x")+":"+FrameId+":"+ElemRef.ToString("x")+"}";
		}
		
		/// <summary>
		/// WndId and FrameId are ignored, so handles that differ only in window or frame compare
		/// equal.
		/// </summary>
		public override bool Equals(object obj) {
			if (!(obj is NpPtr)) return false;
			var ptr = (NpPtr) obj;
			return ptr.TabId == TabId && ptr.ElemRef == ElemRef;
		}
		
		public override int GetHashCode() {
			// The XOR of the two fields that Equals compares keeps hashing consistent with
			// equality.
			return TabId.GetHashCode()^ElemRef.GetHashCode();
		}
	}
	
	[Serializable]
	public struct NpChildRef {
		public readonly string TagName;
		public readonly NpPtr Ref;
		
		public NpChildRef(NpPtr parent, int childId, string tagName)
		{
			Ref = new NpPtr(parent, childId);
			TagName = tagName;
		}
		
		public NpChildRef(string tagName, NpPtr @ref) {
			TagName = tagName;
			Ref = @ref;
		}
	}
}
