namespace Ranorex.Plugin.CefHost {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using Ranorex.Common.Data;
    using static Ranorex.Core.IpcRemotingService;
    using Ranorex.Libs.WinApi;

    /// <summary>
    ///     Node reference that can be used to resolve the XML node in the Chrome Developer Protocol.
    /// </summary>
    [Serializable]
    public struct CefNodeRef : IEquatable<CefNodeRef> {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CefNodeRef" /> struct.
        /// </summary>
        /// <param name="id">ID that can be used to identify the XML node.</param>
        /// <param name="tagName">HTML tag name of the element.</param>
        public CefNodeRef(long id, string tagName) {
            this.Id = id;
            this.TagName = tagName;
        }

        /// <summary>
        ///     ID that can be used to resolve the native DOM node.
        /// </summary>
        public readonly long Id;

        /// <summary>
        ///     HTML tag name of the element.
        /// </summary>
        public readonly string TagName;

        /// <inheritdoc />
        public bool Equals(CefNodeRef o) {
            // Two references are equal only if both the node ID and the tag name match, so the
            // same ID with a different tag name counts as a different node.
            return o.TagName == this.TagName && o.Id == this.Id;
        }

        /// <inheritdoc />
        public override bool Equals(object obj) {
            // A boxed CefNodeRef unboxes to the nullable type, while null or any other boxed type
            // gives null here.
            var node = obj as CefNodeRef?;

            if (node == null) {
                return false;
            }

            return node.Value.Equals(this);
        }

        /// <inheritdoc />
        public override int GetHashCode() {
            // The hash uses the same two fields as Equals, so equal references always hash alike.
            return HashHelper.HashCode(this.TagName, this.Id);
        }

        /// <inheritdoc />
        public override string ToString() {
            return string.Format("{0} {{ id = {1}, tagName = {2} }}", nameof(CefNodeRef), this.Id, this.TagName);
        }
    }

    /// <summary>
    ///     CEF error description.
    /// </summary>
    [Serializable]
    public struct CefError : IEquatable<CefError> {
        internal CefError(CefErrorType error, string message) {
            this.Error = error;
            this.Message = message;
        }

        /// <summary>
        ///     Error type identifier.
        /// </summary>
        public CefErrorType Error { get; private set; }

        /// <summary>
        ///     Specific error message.
        /// </summary>
        public string Message { get; private set; }

        /// <inheritdoc />
        public bool Equals(CefError o) {
            return o.Error == this.Error && o.Message == this.Message;
        }

        /// <inheritdoc />
        public override bool Equals(object obj) {
            var error = obj as CefError?;

            if (error == null) {
                return false;
            }

            return error.Value.Equals(this);
        }

        /// <inheritdoc />
        public override int GetHashCode() {
            return HashHelper.HashCode(this.Error, this.Message);
        }

        /// <inheritdoc />
        public override string ToString() {
            return string.Format("{0} {{ error = {1}, message = {2} }}", nameof(CefError), this.Error, this.Message);
        }
    }

    /// <summary>
    ///     CEF operation result.
    /// </summary>
    /// <typeparam name="T">Type of the result value.</typeparam>
    [Serializable]
    public struct CefResult<T> : IEquatable<CefResult<T>> {
        internal CefResult(CefError error) {
            // An error result carries default(T) as its value, so Success must not be read without
            // checking IsError.
            this.Success = default(T);
            this.Error = error;
        }

        internal CefResult(T success) {
            this.Success = success;
            // A null Error is the only success marker, so a default-constructed CefResult also
            // reports success with default(T).
            this.Error = null;
        }

        /// <summary>
        ///     Result value.
        /// </summary>
        public T Success { get; private set; }

        /// <summary>
        ///     Creation error value.
        /// </summary>
        public CefError? Error { get; private set; }

        /// <summary>
        ///     Indicates that the operation has failed.
        /// </summary>
        public bool IsError {
            get { return this.Error != null; }
        }

        /// <summary>
        ///     Indicates that the operation has succeeded.
        /// </summary>
        public bool IsSuccess {
            get { return !this.IsError; }
        }

        /// <summary>
        ///     Gets the result value upon success or a fallback value upon error.
        /// </summary>
        /// <param name="value">Fallback value.</param>
        /// <returns>The result value or a given fallback value upon error.</returns>
        public T UnwrapOr(T value) {
            // The fallback is returned only when an error is set, even if Success holds
            // default(T).
            if (!this.IsSuccess) {
                return value;
            }

            return this.Success;
        }

        /// <summary>
        ///     Casts the error value to the requested type.
        /// </summary>
        /// <typeparam name="TResult">The target type.</typeparam>
        /// <returns>Error case of this response.</returns>
        /// <exception cref="InvalidOperationException">Non-erroneous results cannot be cast.</exception>
        public CefResult<TResult> ToErrorOf<TResult>() {
            // Error.Value throws InvalidOperationException when Error is null, so this must only
            // be called on error results.
            return new CefResult<TResult>(this.Error.Value);
        }

        /// <inheritdoc />
        public bool Equals(CefResult<T> other) {
            // Nullable equality treats two null errors as equal, so two successes compare by their
            // values alone.
            return this.Error.Equals(other.Error) && EqualityComparer<T>.Default.Equals(this.Success, other.Success);
        }

        /// <inheritdoc />
        public override bool Equals(object obj) {
            if (obj is CefResult<T>) {
                var result = (CefResult<T>)obj;
                return this.Equals(result);
            }

            return false;
        }

        /// <inheritdoc />
        public override int GetHashCode() {
            // The hash covers the same fields as Equals.
            return HashHelper.HashCode(this.Error, this.Success);
        }

        /// <inheritdoc />
        public override string ToString() {
            var type = this.IsSuccess ? "success" : "error";
            // Both branches are boxed to object so the conditional has one type; a value-type
            // Success is boxed here.
            var value = this.IsSuccess ? (object)this.Success : (object)this.Error;
            // nameof drops the type argument and typeof(T).Name adds it back, e.g. a success of 5
            // prints "CefResult<Int32> { Type = success, Value = 5 }".
            return string.Format("{0}<{1}> {{ Type = {2}, Value = {3} }}", nameof(CefResult<object>), typeof(T).Name,
                type, value);
        }
    }

    /// <summary>
    ///     CEF tab metadata.
    /// </summary>
    [Serializable]
    public struct CefTabWindowInfo : IEquatable<CefTabWindowInfo> {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CefTabWindowInfo" /> struct.
        /// </summary>
        /// <param name="id">Unique identifier of the tab.</param>
        /// <param name="selected">Flag if the tab is selected or an iframe.</param>
        /// <param name="url">Visited URL.</param>
        /// <param name="title">Window title of the tab.</param>
        /// <param name="status">Status text of the window.</param>
        /// <param name="browserVersion">Browser engine version.</param>
        /// <param name="framework">Software framework.</param>
        /// <param name="windowInfo">
        ///     Reference to the native popup window implementing the tab's bounds and visualization.
        /// </param>
        public CefTabWindowInfo(string id, bool selected, string url, string title, string status, string browserVersion,
            string framework, ReplaceWindowInfo windowInfo) {
            this.Id = id;
            this.Selected = selected;
            this.Url = url;
            this.Title = title;
            this.Status = status;
            this.BrowserVersion = browserVersion;
            this.Framework = framework;
            this.WindowInfo = windowInfo;
        }

        /// <summary>
        ///     Unique identifier of the tab.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        ///     Flag if the tab is selected or an iframe.
        /// </summary>
        public bool Selected { get; private set; }

        /// <summary>
        ///     Visited URL.
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        ///     Window title of the tab.
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        ///     Status text of the window.
        /// </summary>
        public string Status { get; private set; }

        /// <summary>
        /// Returns the browser version string.
        /// </summary>
        public string BrowserVersion { get; private set; }

        /// <summary>
        /// Returns the framework identifier resp. short name.
        /// </summary>
        public string Framework { get; private set; }

        /// <summary>
        ///     Reference to the native popup window implementing the tab's bounds and visualization.
        /// </summary>
        public ReplaceWindowInfo WindowInfo { get; private set; }

        /// <inheritdoc />
        public bool Equals(CefTabWindowInfo o) {
            // Only the tab ID and the window's Guid take part in equality, so a tab whose URL,
            // title, status or selection changed stays equal to its older snapshot.
            return o.Id == this.Id && o.WindowInfo.Id.Equals(this.WindowInfo.Id);
        }

        /// <inheritdoc />
        public override bool Equals(object obj) {
            var tabWindow = obj as CefTabWindowInfo?;

            if (tabWindow == null) {
                return false;
            }

            return tabWindow.Value.Equals(this);
        }

        /// <inheritdoc />
        public override int GetHashCode() {
            // A valid WindowInfo object should uniquely identify the tab
            return HashHelper.HashCode(this.Id, this.WindowInfo.Id);
        }

        /// <inheritdoc />
        public override string ToString() {
            // Prints only the identity fields that Equals uses, not the URL or title.
            return string.Format("{0} {{ id = {1}, windowId = {2} }}", nameof(CefTabWindowInfo), this.Id,
                this.WindowInfo.Id);
        }
    }

    /// <summary>
    /// Connection state of the debugger client.
    /// </summary>
    [Serializable]
    public struct DebuggerClientState {
        internal DebuggerClientState(ChromeDebugProtocolClientConnector client,
            CefResult<CefUnit> connectionStartupResult) {
            // Started only means a client object exists and says nothing about whether any
            // connection succeeded.
            this.IsStarted = client != null;
            // The short-circuit order keeps a null client from being touched, and an empty
            // endpoint list reports false without asking the client.
            this.HasOccupiedEndpoints = client != null && client.Endpoints.Any() && client.HasOccupiedEndpoints();
            // The ID is taken from the process that builds this state, which is the host, not the
            // browser process.
            this.CefHostProcessId = System.Diagnostics.Process.GetCurrentProcess()
                .Id;
            this.ConnectionStartupResult = connectionStartupResult;
        }

        /// <summary>
        /// Debugger client has been started.
        /// </summary>
        public bool IsStarted { get; }

        /// <summary>
        /// Debugger client is connected to at least one existing endpoint.
        /// </summary>
        public bool HasOccupiedEndpoints { get; }

        /// <summary>
        /// Process ID of this CEF host instance.
        /// </summary>
        public int CefHostProcessId { get; }

        /// <summary>
        /// Result of connection/startup process.
        /// </summary>
        public CefResult<CefUnit> ConnectionStartupResult { get; }
    }
    
    /// <summary>
    ///     Describes a popup window which should be conveniently translated into a native tab.
    /// </summary>
    [Serializable]
    public struct ReplaceWindowInfo : IEquatable<ReplaceWindowInfo> {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ReplaceWindowInfo" /> struct.
        /// </summary>
        /// <param name="id">Custom unique ID.</param>
        /// <param name="hwnd">Window handle.</param>
        /// <param name="formHwnd">Owner form window handle.</param>
        /// <param name="bounds">Display rectangle.</param>
        /// <param name="sourceFlavor">Source window addressing.</param>
        public ReplaceWindowInfo(Guid id, IntPtr hwnd, IntPtr formHwnd, Rectangle bounds,
            ReplaceSourceFlavor sourceFlavor) {
            this.Id = id;
            this.Hwnd = hwnd;
            this.FormHwnd = formHwnd;
            this.Bounds = bounds;
            this.SourceFlavor = sourceFlavor;

            // A struct constructor must assign every field, so PageUrl is set to null explicitly
            // when no URL is given.
            this.PageUrl = null;
        }

        public ReplaceWindowInfo(Guid id, IntPtr hwnd, IntPtr formHwnd, Rectangle bounds,
            ReplaceSourceFlavor sourceFlavor, string pageUrl) {
            this.Id = id;
            this.Hwnd = hwnd;
            this.FormHwnd = formHwnd;
            this.Bounds = bounds;
            this.SourceFlavor = sourceFlavor;
            this.PageUrl = pageUrl;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ReplaceWindowInfo" /> structure and replaces its bounds
        ///     rectangle.
        /// </summary>
        /// <param name="windowInfo">Old <see cref="ReplaceWindowInfo" /> object.</param>
        /// <param name="bounds">New bounds rectangle.</param>
        public ReplaceWindowInfo(ReplaceWindowInfo windowInfo, Rectangle bounds) {
            this.Id = windowInfo.Id;
            this.Hwnd = windowInfo.Hwnd;
            this.FormHwnd = windowInfo.FormHwnd;
            this.SourceFlavor = windowInfo.SourceFlavor;
            this.Bounds = bounds;
            // PageUrl is not taken over from the source, so the copy always has a null PageUrl.
            this.PageUrl = null;
        }

        /// <summary>
        ///     Custom unique ID.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        ///     Window handle.
        /// </summary>
        public IntPtr Hwnd { get; private set; }

        /// <summary>
        ///     Owner form window handle.
        /// </summary>
        public IntPtr FormHwnd { get; private set; }

        /// <summary>
        ///     Display rectangle.
        /// </summary>
        public Rectangle Bounds { get; private set; }

        /// <summary>
        ///     Flavor of window addressing.
        /// </summary>
        public ReplaceSourceFlavor SourceFlavor { get; }

        /// <summary>
        /// The window's last known page URL.
        /// </summary>
        public string PageUrl { get; }

        /// <inheritdoc />
        public bool Equals(ReplaceWindowInfo o) {
            // Bounds and PageUrl are left out, so a window that moved, resized or navigated still
            // equals its earlier entry. The hash at the same fields agrees with this.
            return o.Id == this.Id
                   && o.Hwnd == this.Hwnd
                   && o.FormHwnd == this.FormHwnd
                   && o.SourceFlavor == this.SourceFlavor;
        }

        /// <inheritdoc />
        public override bool Equals(object obj) {
            var windowInfo = obj as ReplaceWindowInfo?;

            if (windowInfo == null) {
                return false;
            }

            return windowInfo.Value.Equals(this);
        }

        /// <inheritdoc />
        public override int GetHashCode() {
            return HashHelper.HashCode(this.Id, this.Hwnd, this.FormHwnd, this.SourceFlavor);
        }

        /// <inheritdoc />
        public override string ToString() {
            return string.Format("{0} {{ id = {1}, hwnd = {2}, hostHwnd = {3}, bounds = {4} }}",
                nameof(ReplaceWindowInfo), this.Id, this.Hwnd, this.FormHwnd, this.Bounds);
        }

        /// <summary>
        ///     Determines if this flavor of replacement is still valid, i.e. if the window exists.
        /// </summary>
        /// <returns>Replacement window is valid and can be translated into a native tab.</returns>
        public bool IsValid() {
            // Both the window and its owner form must still exist. A closed owner invalidates the
            // entry even if the window handle itself still passes.
            return NativeMethods.IsWindow(this.Hwnd) && NativeMethods.IsWindow(this.FormHwnd);
        }
    }
}
