/*
 * Serves read-only queries from a UI element tree captured at construction time, with no device
 * connection behind it. The root is exposed as the only top-level child. Children and properties
 * of any element are found by searching the captured tree for a matching Id. Every operation that
 * would act on a device, take a screenshot, connect or change configuration throws
 * NotSupportedException. The channel never reports itself as disposed, and its DeviceInfo is null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Recorder.Touch;
using Ranorex.Core.Remoting;
using Ranorex.Libs;
using Ranorex.Plugin.Mobile.JalvaLor.Elements;

namespace Ranorex.Plugin.Mobile.Device.Channels
{
	internal class SnapshotAppChannel : IAppLogicChannel
	{
		private readonly MobileFlavorElement cachedUiTreeRoot;
		/// <summary>
		/// Both events start with an empty handler, so they can be raised without checking for
		/// null.
		/// </summary>
		public event EventHandler<FailureEventArgs> FailureEvent = (_, _) => { };
		public event EventHandler<RemoteCallEventArgs> RemoteCallEvent = (_, _) => { };

		public SnapshotAppChannel(MobileFlavorElement cachedUiTreeRoot)
		{
			this.cachedUiTreeRoot = cachedUiTreeRoot;
		}

		public bool IsDisposed()
		{
			// The snapshot holds no connection, so it counts as live for as long as it is
			// referenced, and a TimeLeaseCache that wraps it only expires by time or revocation.
			return false;
		}

		public IRemoteEndpointInformation DeviceInfo
		{
			get { return null; }
		}

		public static MobileFlavorElement GetFromPoint(Point pt)
		{
			// Lookup by screen point needs a live device, so it fails for every point.
			throw new NotSupportedException();
		}

		public void Connect(TimeSpan timeout)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// With a null root the result is an empty list. Otherwise the result is a new list that
		/// holds only the root.
		/// </summary>
		public IList<MobileFlavorElement> GetChildren()
		{
			if (cachedUiTreeRoot == null)
				return new List<MobileFlavorElement>();

			return new List<MobileFlavorElement> { cachedUiTreeRoot };
		}

		/// <summary>
		/// When no element in the tree has the requested Id, or the request is null, a fresh empty
		/// list is returned instead of null.
		/// </summary>
		public IList<MobileFlavorElement> GetChildren(IElementWithId element)
		{
			var cachedElement = FindElement(cachedUiTreeRoot, element);
			if (cachedElement != null)
				return cachedElement.Children;

			return new List<MobileFlavorElement>();
		}

		/// <summary>
		/// Returns the stored root, which may be null. TimeLeaseCache builds its next snapshot from
		/// this result when a snapshot is used as the root channel.
		/// </summary>
		public MobileFlavorElement GetFullHierachy()
		{
			return cachedUiTreeRoot;
		}

		public Bitmap GetScreenshot(string type, int compression)
		{
			throw new NotSupportedException();
		}

		public Bitmap GetScreenshot(IElementWithId element, string type, int compression)
		{
			throw new NotSupportedException();
		}

		public void Highlight(IElementWithId elementIdentifier, int timeoutMs)
		{
			throw new NotSupportedException();
		}

		public void HighlightChild(IElementWithId element, IChildElementWithId childElement, int msTimeout)
		{
			throw new NotSupportedException();
		}

		public object InvokeAction(IElementWithId element, string name, params object[] arguments)
		{
			throw new NotSupportedException();
		}

		public object InvokeActionChild(IElementWithId element, IChildElementWithId childElement, string name, params object[] arguments)
		{
			throw new NotSupportedException();
		}

		public void Touch(IElementWithId element, TouchEvent evt)
		{
			throw new NotSupportedException();
		}

		public void Swipe(IElementWithId element, SwipeEvent evt)
		{
			throw new NotSupportedException();
		}

		public void ReplayKeySequence(IElementWithId element, string sequence)
		{
			throw new NotSupportedException();
		}

		public void TouchChild(IElementWithId element, IChildElementWithId childElement, bool longTouch, TouchEvent evt)
		{
			throw new NotSupportedException();
		}

		public void SetValue(IElementWithId elementId, object value, string name)
		{
			throw new NotSupportedException();
		}

		public void SetValueChild(IElementWithId elementId, IChildElementWithId childElementId, object value, string name)
		{
			throw new NotSupportedException();
		}

		public void EnableMovementCapture(bool enable)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Returns the Properties of the first element with a matching Id, or a fresh empty
		/// dictionary when there is no match.
		/// </summary>
		public Dictionary<string, object> GetProperties(IElementWithId element)
		{
			var cachedElement = FindElement(cachedUiTreeRoot, element);
			if (cachedElement != null)
				return cachedElement.Properties;

			return new Dictionary<string, object>();
		}

		/// <summary>
		/// There is nothing to release, and IsDisposed keeps returning false after this call.
		/// </summary>
		public void Dispose()
		{
		}

		public IDisposable SetTemporaryCachedTree(MobileFlavorElement treeRoot)
		{
			throw new NotSupportedException();
		}

		public void UtilCommand(string command, string param)
		{
			throw new NotSupportedException();
		}

		public void SetDeviceOrientation(DeviceOrientation orientation)
		{
			throw new NotSupportedException();
		}

		public DeviceOrientation GetDeviceOrientation()
		{
			throw new NotSupportedException();
		}

		public bool EnsureVisible(IElementWithId elementId)
		{
			throw new NotSupportedException();
		}

		public bool EnsureVisibleChild(IElementWithId elementId, IChildElementWithId childId)
		{
			throw new NotSupportedException();
		}

		public void SetRuntimeConfiguration(DeviceRuntimeConfiguration config)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Searches depth-first in pre-order and returns the first node whose Id equals
		/// searchFor.Id. Example: for root A with children B and C, where C has child D, a search
		/// for D checks A, then B and its subtree, then C, and then finds D. A null node or a null
		/// search target ends that branch with null.
		/// </summary>
		private static MobileFlavorElement FindElement(MobileFlavorElement currentNode, IElementWithId searchFor)
		{
			if (currentNode == null || searchFor == null)
				return null;

			if (currentNode.Id == searchFor.Id)
				return currentNode;

			foreach (var node in currentNode.Children)
			{
				var found = FindElement(node, searchFor);
				if (found != null)
					return found;
			}

			return null;
		}
	}
}
