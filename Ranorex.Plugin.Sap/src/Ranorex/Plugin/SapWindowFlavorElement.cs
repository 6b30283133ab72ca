/*
 * Wraps a SAP GUI frame window together with its session, connection and application, laid over
 * the native Win32 window element for the same handle. Bounds, scrolling into view, window state
 * writes and the basic window actions go to the native element. SAP-specific attributes such as
 * server, version, codepage, transaction and user are served only when the element has the
 * "sapwindow" capability. Any name not handled is tried against the native window helpers and then
 * against the SapFlavorElement base. Equality is decided by session id, transaction and title,
 * while replacement is decided by native window handle.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Interop.SAPFEWSELib;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using Ranorex.Core.WinApi;
using Ranorex.Libs.WinApi;

namespace Ranorex.Plugin
{
    public class SapWindowFlavorElement : SapFlavorElement
    {
        private readonly Win32FlavorElement nativeWindow;
        private readonly GuiFrameWindow sapWnd;
        private readonly GuiSession sapSession;
        private readonly GuiConnection sapConnection;
        private readonly GuiApplication sapApp;

        /// <summary>
        /// The SAP window is passed to the base as a GuiVComponent through an as-cast, together
        /// with the native window.
        /// </summary>
        internal SapWindowFlavorElement(GuiApplication sapApp, GuiFrameWindow sapWnd, GuiSession sapSession, GuiConnection sapConnection, Win32FlavorElement nativeWindow)
            : base(sapWnd as GuiVComponent, nativeWindow)
        {
            this.nativeWindow = nativeWindow;
            this.sapConnection = sapConnection;
            this.sapWnd = sapWnd;
            this.sapSession = sapSession;
            this.sapApp = sapApp;
        }

        public Win32FlavorElement Win32FlavorElement
        {
            get { return nativeWindow; }
        }
        public GuiFrameWindow SapWnd
        {
            get { return sapWnd; }
        }
        public GuiApplication SapApp
        {
            get { return sapApp; }
        }

        /// <summary>
        /// Valid only while the native window is valid and the SAP window's Id can still be read;
        /// reading Id after the window is gone throws and yields false.
        /// </summary>
        public override bool Valid
        {
            get
            {
                if (!nativeWindow.Valid)
                    return false;

                try
                {
                    //If this fails the window is not valid anymore
                    var _ = sapWnd.Id;
                }
                catch
                {
                    return false;
                }
                return true;
            }
        }

        public override Rectangle ElementRectangle
        {
            get
            {
                return nativeWindow.ElementRectangle;
            }
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = Role.Form;
            capabilities = new[] { "sapwindow", "nativewindow" };
            preferredCap = "form";
        }

        /// <summary>
        /// The local sapWnd hides the field, so this.sapWnd is this element's window and
        /// sapWnd.sapWnd is the other one. Any exception from the COM reads makes the result false.
        /// </summary>
        public override bool IsEqual(FlavorElement flavorElem)
        {
            try
            {
                var sapWnd = flavorElem as SapWindowFlavorElement;
                return sapWnd != null
                    && sapWnd.sapSession.Id == sapSession.Id
                    && sapWnd.sapSession.Info.Transaction == sapSession.Info.Transaction
                    && this.sapWnd.Text == sapWnd.sapWnd.Text;
            }
            catch
            {
                return false;
            }
        }


        public override bool EnsureVisible()
        {
            return nativeWindow.EnsureVisible();
        }

        public override object GetAttributeValue(Element element, string name)
        {
            switch (name)
            {
                case "title":
                    return sapWnd.Text;
                case "state":
                    // Minimized is checked first through the SAP Iconic flag; maximized comes from
                    // the WS_MAXIMIZE bit in the native window style.
                    if (sapWnd.Iconic != 0)
                        return FormWindowState.Minimized;
                    if ((Ranorex.Core.WinApi.Win32.GetWindowStyle(nativeWindow.Handle) & WindowStyles.WS_MAXIMIZE) > 0)
                        return FormWindowState.Maximized;
                    return FormWindowState.Normal;
                case "active":
                    return nativeWindow.GetAttributeValue(element, name);
                case "appicon":
                    return nativeWindow.GetAttributeValue(element, name);
            }

            //Handle sapspecific attributes
            if (element.HasCapability("sapwindow"))
            {
                switch (name)
                {
                    case "applicationserver":
                        return sapSession.Info.ApplicationServer;
                    case "version":
                        // Joins the three version numbers with dots, for example 7, 70 and 5 give
                        // "7.70.5".
                        return sapApp.MajorVersion + "." + sapApp.MinorVersion + "." + sapApp.Patchlevel;
                    case "connectionstring":
                        // Trims surrounding whitespace from the connection string.
                        return sapConnection.ConnectionString.Trim();
                    case "connectiondescription":
                        return sapConnection.Description;
                    case "codepage":
                        // Returned as a string; SapTreeItemFlavorElement compares this value with
                        // "4110" when reading tooltips.
                        return sapSession.Info.Codepage.ToString();
                    case "systemname":
                        return sapSession.Info.SystemName;
                    case "transaction":
                        return sapSession.Info.Transaction;
                    case "username":
                        return sapSession.Info.User;
                    case "language":
                        return sapSession.Info.Language;

                    case "busy":
                        return sapSession.Busy;
                    case "testtoolmode":
                        // Turns the integer flag into a bool, so any non-zero value is true.
                        return sapSession.TestToolMode != 0;
                    case "program":
                        return sapSession.Info.Program;
                    // These three names return the COM objects themselves rather than values taken
                    // from them.
                    case "sapapp":
                        return sapApp;
                    case "sapsession":
                        return sapSession;
                    case "sapcomponent":
                        return sapWnd;
                }
            }

            object retVal;

            // A true result means the native window helper handled the name and filled retVal.
            if (nativeWindow.NativeWindowGetAttributeValue(element, name, out retVal))
                return retVal;

            return base.GetAttributeValue(element, name);
        }

        public override bool CanReplace(FlavorElement elem)
        {
            // Can replace any element that resolves to a Win32 element with the same native
            // handle.
            var nw = elem.AsEquivalentWin32FlavorElement();

            return nw != null && nativeWindow.Handle == nw.Handle;
        }

        public override object InvokeAction(Element element, string name, object[] args)
        {
            switch (name)
            {
                case "activate":
                case "close":
                case "move":
                case "resize":
                    // These four window actions go straight to the native element and never reach
                    // the SAP handling.
                    return nativeWindow.InvokeAction(element, name, args);
            }

            object retVal;

            if (nativeWindow.NativeWindowInvokeAction(element, name, args, out retVal))
                return retVal;

            return base.InvokeAction(element, name, args);
        }

        public override void SetAttributeValue(Element element, string name, object value)
        {
            switch (name)
            {
                case "state":
                    nativeWindow.SetAttributeValue(element, name, value);
                    return;

                case "testtoolmode":
                    AssertArgumentType(typeof(bool), value);
                    // Writes 1 or 0 to the session and then also passes the value to the base
                    // class.
                    sapSession.TestToolMode = (bool)value ? 1 : 0;
                    base.SetAttributeValue(element, name, value);
                    return;
            }

            if (nativeWindow.NativeWindowSetAttributeValue(element, name, value))
                return;

            base.SetAttributeValue(element, name, value);
        }

        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.None;
            // Returns an empty list with refine mode None, so a point search does not descend
            // below the window through this method.
            return new LinkedList<FlavorElement>();
        }

        protected override object[] GetRuntimeTokenValues()
        {
            try
            {

                // If any SAP property throws, for example once the window or session is gone, the
                // token falls back to the native handle alone.
                return new object[] { "sapwindow", nativeWindow.Handle, sapSession.Info.Transaction, sapConnection.Id, sapWnd.Text };
            }
            catch (System.Exception)
            {
                return new object[] { "sapwindow", nativeWindow.Handle };
            }
        }
    }
}
