/*
 * Connection to one app on a device, opened with Connect and a timeout. Callers read the element
 * tree, take screenshots, highlight, touch, swipe, type key sequences, set values and invoke
 * actions on elements addressed by ID, and the Child variants address a child inside such an
 * element. Failures and remote calls are reported through the two events, and IsDisposed tells
 * whether the channel is still usable.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core.Recorder.Touch;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.JalvaLor.Elements;

namespace Ranorex.Plugin.Mobile.Device.Channels {
	interface IAppLogicChannel: IDisposable {
		event EventHandler<FailureEventArgs> FailureEvent;
		event EventHandler<RemoteCallEventArgs> RemoteCallEvent;
		IRemoteEndpointInformation DeviceInfo { get; }
		void Connect( TimeSpan timeout );
		IList<MobileFlavorElement> GetChildren();
		IList<MobileFlavorElement> GetChildren( IElementWithId element );
		MobileFlavorElement GetFullHierachy();
		Bitmap GetScreenshot( String type, Int32 compression );
		Bitmap GetScreenshot( IElementWithId element, String type, Int32 compression );
		void Highlight( IElementWithId element, Int32 timeoutMs );
		void HighlightChild( IElementWithId element, IChildElementWithId childElement, Int32 msTimeout );
		/// <summary>
		/// Takes any number of arguments for the named action and returns the result as object,
		/// which callers must cast.
		/// </summary>
		object InvokeAction( IElementWithId element, String name, params object[] arguments );
		object InvokeActionChild( IElementWithId element, IChildElementWithId childElement, String name, params object[] arguments );
		void UtilCommand( string command, string param );
		void Touch( IElementWithId element, TouchEvent evt );
		void Swipe( IElementWithId element, SwipeEvent evt );
		void ReplayKeySequence( IElementWithId element, string sequence );
		void TouchChild( IElementWithId element, IChildElementWithId childElement, Boolean isLongTouch, TouchEvent evt );
		void SetValue( IElementWithId element, Object value, String name );
		void SetValueChild( IElementWithId element, IChildElementWithId childElement, Object value, String name );
		void EnableMovementCapture( Boolean enable );
		Dictionary<string, object> GetProperties( IElementWithId elementId );
		/// <summary>
		/// Returns an IDisposable, so callers can scope the temporary tree with a using block.
		/// </summary>
		IDisposable SetTemporaryCachedTree( MobileFlavorElement treeRoot );
		void SetDeviceOrientation( DeviceOrientation orientation );
		Boolean EnsureVisible( IElementWithId elementId );
		Boolean EnsureVisibleChild( IElementWithId elementId, IChildElementWithId childId );
		Boolean IsDisposed();
	}
}
