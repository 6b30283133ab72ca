/*
 * Connects to and caches the automation interface injected into a Qt process, and decides which Qt
 * objects are left out of the element tree. GetBaseInterface turns a window handle into its
 * process id and returns one shared pipe proxy per process, connecting only on the first request.
 * InvalidateBaseInterface drops and disposes that proxy, so the next request reconnects. The
 * filter helpers take an ObjInfo whose Types string lists the object's classes separated by ';'.
 * CreateObjInfo fills that record from two properties read through the parent's proxy.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.QtInjector;
using Ranorex.Core;
using Ranorex.Core.Injection;
using Ranorex.Core.Injection.Pipes;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
    /// <summary>
    /// The <see cref="Ranorex.Core.Flavor"/> of Qt 
    /// </summary>
	public class QtFlavor : Flavor
    {
        /// <summary>
        /// Upper bound in milliseconds for a single pipe connection attempt made by
        /// GetBaseInterface.
        /// </summary>
        private const int ConnectTimeoutMs = 5000;

        private static readonly QtFlavor instance = new QtFlavor();
        private static readonly object baseInterfaceCacheLock = new object();
        /// <summary>
        /// Proxies keyed by process id, so every window of one process shares a single connection.
        /// The dictionary is read and written only while holding baseInterfaceCacheLock.
        /// </summary>
        private static readonly Dictionary<int, IQtBaseAutomation> baseInterfaceCache = new();

        private QtFlavor()
            : base("Qt", "The Qt flavor.")
        {
        }

		/// <summary>
		/// Gets the static instance.
		/// </summary>
		/// <value>The instance.</value>
		public static QtFlavor Instance => instance;

		/// <inheritdoc />
		public override bool UseDesktopImageCapture => true;

        // this should return the interface (proxy) object used for controlling the instrumented target QtAutomation object.
        internal static IQtBaseAutomation GetBaseInterface(nint hwnd)
        {
	        Win32.GetWindowThreadProcessId(hwnd, out var pid);    // -> injected process

	        // Connecting inside the lock means two threads asking for the same new process cannot
	        // open two pipes; the second caller waits and then finds the cached proxy.
	        lock (baseInterfaceCacheLock)
	        {
		        if (baseInterfaceCache.TryGetValue(pid, out var iface))
			        return iface;

		        var pipeName = "Ranorex_Qt_Interface_" + pid.ToString();
		        // A null result (no connection within the timeout) becomes an
		        // InvalidOperationException and nothing is cached, so a later call retries.
		        var proxy = NativePipeObjectConnector.Connect(pid, pipeName, ConnectTimeoutMs)
		                    ?? throw new InvalidOperationException($"Could not connect to QtAutomation in process {pid} ('{pipeName}').");
		        
		        var baseInterface = PipeInterfaceProxy<IQtBaseAutomation>.Create(proxy);
		        baseInterfaceCache[pid] = baseInterface;
		        
		        return baseInterface;
	        }
        }

        internal static void InvalidateBaseInterface(nint hwnd)
        {
	        Win32.GetWindowThreadProcessId(hwnd, out var pid);
			
	        IQtBaseAutomation baseInterface = null;
	        lock (baseInterfaceCacheLock)
	        {
		        if (baseInterfaceCache.TryGetValue(pid, out baseInterface))
			        baseInterfaceCache.Remove(pid);
	        }

	        // Disposal happens outside the lock, so a slow shutdown of the pipe does not block
	        // other lookups. Any error it raises is swallowed because the entry has already been
	        // removed.
	        if (baseInterface is IDisposable disposable)
	        {
		        try { disposable.Dispose(); }
		        catch { /* ignore */ }
	        }
        }

		internal static bool IsWidgetFiltered(ObjInfo obj, QtWidgetFlavorElement qfeParent)
        {
	        if (obj == null) return true;
	        // Objects whose name starts with qt_scrollarea_ are filtered whatever their parent.
	        if (obj.Name is {} name && name.StartsWith("qt_scrollarea_")) return true;
            // Any object whose first listed class starts with QWidget is filtered when the
            // parent's mapped class is QMenu or QMenuBar.
            if (obj.Types.StartsWith("QWidget") 
                && (qfeParent.MappedClazz == "QMenu" || qfeParent.MappedClazz == "QMenuBar"))
            {
                return true;
            }
            return false;
        }

        internal static bool IsQuickItemFiltered(QtFlavorElement parent, ObjInfo obj)
        {
	        if (obj == null)
		        return true;
	        
	        // quick controls filtering
			if (obj.Types.StartsWith("ScrollViewHelper_")
                || obj.Types.StartsWith("FocusFrame_")
                || obj.Types.StartsWith("FocusFrameStyle_")
                || obj.Types.StartsWith("QQuickItem;")
                || obj.Types.StartsWith("QQuickItem_QML")
                || obj.Types.StartsWith("QQuickFocusScope_QML")
                || obj.Types.StartsWith("QQuickBorderImage")
                || obj.Types.StartsWith("ColumnMenuContent_QML")
                || obj.Types.StartsWith("ScrollView_QML")
                || obj.Types.StartsWith("QQuickFlickable"))
            {
	            return true;
            }

            // The ';' suffix limits this to objects whose first class is exactly QQuickRectangle.
            // Such a rectangle is dropped when its childrenRect property equals an empty
            // RectangleF.
            if (obj.Types.StartsWith("QQuickRectangle;"))
            {
	            var rect = parent.QtBaseProxy.GetObjectProperty(obj.Id, "childrenRect");
	            if (RectangleF.Empty.Equals(rect))
	            {
		            return true;
	            }
            }
            else if (obj.Types.StartsWith("QQuickStyleItem"))
            {
	            // Style items are dropped only for the elementType values frame, itemrow and
	            // scrollbar.
	            var type = parent.QtBaseProxy.GetObjectProperty(obj.Id, "elementType");
	            if ("frame".Equals(type) || "itemrow".Equals(type) || "scrollbar".Equals(type))
	            {
		            return true;
	            }
            }

            // special case for table view
            if (obj.Name == "listView"
	            && parent.IsAncestorClazz("TableView", 5))
            {
	            // A listView is dropped when this parent, or one of up to five Qt ancestors, has a
	            // class matching TableView.
	            return true;
            }
            
            // Unlike the prefix checks above, these match the class anywhere in the list. For
            // example, Types "MyArea_QML;QQuickMouseArea;QQuickItem" is filtered.
            return obj.Types.Contains("QQuickLoader;")
                || obj.Types.Contains("QQuickWheelArea;")
                || obj.Types.Contains("QQuickMouseArea;")
                || obj.Types.Contains("QQuickRepeater;")
                || obj.Types.Contains("QQuickDropArea;");
        }

        internal static string StringOrNull(object o)
        {
	        return o?.ToString();
        }
        
        /// <summary>
        /// Builds the filter input for a child id by reading its objectName and its #types class
        /// list through the parent's proxy. Both values are cast to string, so a non-string value
        /// throws.
        /// </summary>
        internal static ObjInfo CreateObjInfo(QtFlavorElement qfeParent, Int64 id)
        {
	        return new ObjInfo
	        {
		        Id = id,
		        Name = (string)qfeParent.QtBaseProxy.GetObjectProperty(id, "objectName"),
		        Types = (string)qfeParent.QtBaseProxy.GetObjectProperty(id, "#types"),
	        };
        }
	}
}
