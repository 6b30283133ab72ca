using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Flavor element for the document shown in a JavaFX web view.
	/// </summary>
	public class FxWebDocumentFlavorElement : JavaBaseFlavorElement
	{
		#region OVERRIDES of JavaBaseFlavorElement

		/// <summary>
		/// Creates a new JavaFXWebViewFlavorElement
		/// </summary>
		/// <param name="webView">The browser element this document element belongs to</param>
		/// <param name="engine">The web engine object</param>
		internal FxWebDocumentFlavorElement(FxFlavorElement webView, JavaObjectWrapper engine)
			: base(engine, webView, webView.RootContainerFlavorElement)
		{
			this.webView = webView;
			this.engine = engine;
		}
		
		/// <summary>
		/// Gets the screen-coordinates of the element. Client rectangle
		/// if <see cref="Ranorex.Core.FlavorElement.IsClientRectangle"/> is true.
		/// </summary>
		public override Rectangle ElementRectangle
		{
			get
			{
				// The document has no bounds of its own and takes the web view's.
				return webView.ElementRectangle;
			}
		}

		/// <summary>
		/// Returns true if the rectangle returned in <see cref="Ranorex.Core.FlavorElement.ElementRectangle"/> represents a client area.
		/// Returns false if the rectangle is not a client area or if the information is not available.
		/// </summary>
		public override bool IsClientRectangle
		{
			get { return false; }
		}
		
		/// <summary>
		/// Gets whether the element may receive input, i.e. is enabled.
		/// </summary>
		public override bool Enabled
		{
			get { return webView.Enabled; }
		}
		
		/// <summary>
		/// Gets whether the element has the focus.
		/// </summary>
		public override bool HasFocus
		{
			get { return webView.HasFocus; }
		}
		
		/// <inheritdoc/>
		public override bool Valid
		{
			get
			{
				try
				{
					// Validity comes from the engine object, not from the web view.
					return (bool)engine.InvokeGetSpecialProperty(FxFlavor.Property_Valid)[0];
				}
				catch(Exception)
				{
					return false;
				}
			}
		}

		/// <inheritdoc/>
		public override bool Visible
		{
			get
			{
				try
				{
					return webView.Visible;
				}
				catch(Exception)
				{
					return false;
				}
			}
		}

		/// <inheritdoc/>
		public override bool ForceGeometricSearchAll
		{
			get { return false; }
		}
		
		#region Implementation
		
		internal JavaObjectWrapper Engine
		{
			get { return engine; }
		}
		
		internal FxFlavorElement WebView
		{
			get { return webView;}
		}
		
		/// <inheritdoc/>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.Container;
			capabilities = new string[]{FlavorCapabilities.Webdocument};
			preferredCap = FlavorCapabilities.Webdocument;
		}
		
		/// <inheritdoc/>
		public override bool EnsureVisible()
		{
			try
			{
				return webView.EnsureVisible();
			}
			catch(Exception){ }
			return false;
		}
		
		/// <inheritdoc/>
		public override void Focus()
		{
			webView.Focus();
		}

		/// <inheritdoc/>
		public override object GetAttributeValue(Element element, string name)
		{
			// The caption is only answered with the page title when the element's role is
			// container.
			if(element.Role == Role.Container && Attributes.Caption == name)
			{
				return engine.Invoke<string>(FxFlavor.Method_WebView_GetTitle);
			}
			if(Attributes.Pageurl == name)
			{
				return engine.Invoke<string>(FxFlavor.Method_WebView_GetLocation);
			}
			if(Attributes.Domain == name)
			{
				// Domain, path and page are all derived from the engine's current location.
				return WebFlavor.GetDomainFromUrl(engine.Invoke<string>(FxFlavor.Method_WebView_GetLocation));
			}
			if(Attributes.Path == name)
			{
				return WebFlavor.GetPathFromUrl(engine.Invoke<string>(FxFlavor.Method_WebView_GetLocation));
			}
			if(Attributes.Page == name)
			{
				return WebFlavor.GetPageFromUrl(engine.Invoke<string>(FxFlavor.Method_WebView_GetLocation));
			}
			if (Attributes.State == name)
			{
				var state = engine.Invoke<JavaObjectWrapper>(FxFlavor.Method_WebView_GetDocument)
							.Invoke<string>(FxFlavor.Method_Document_GetReadyState);
				// An empty or null ready state is reported as "complete".
				return string.IsNullOrEmpty(state) ? "complete" : state;
			}
			if (Attributes.Fullscreen == name)
			{
				return false;
			}
			// Delegate all unsupported attributes into null
			if (Attributes.Browser == name)
				return null;
			if (Attributes.Browsername == name)
				return "JavaFX WebEngine";
			if (Attributes.Browserversion == name)
				return "Default";
			if (Attributes.Handle == name)
				return null;
			if (Attributes.Zoom == name)
				return 1d;
			// Generic props passed onto engine are just too weird to decipher without documentation.
			return engine.GetProperty(name);
		}

		/// <inheritdoc />
		public override object InvokeAction(Element element, string name, object[] args)
		{
			if ("gethtml" == name)
			{
				// "gethtml" accepts no arguments; AssertArgumentTypes checks this before the
				// document is read.
				AssertArgumentTypes(new Type[] { }, args);
				return engine.Invoke<JavaObjectWrapper>(FxFlavor.Method_WebView_GetDocument)
							.Invoke<JavaObjectWrapper>("getDocumentElement")
							.Invoke<string>("getOuterHTML");
			}
			if ("executescript" == name)
			{
				AssertArgumentTypes(new Type[] { typeof(string) }, args);
				var res = engine.Invoke<JavaObjectWrapper>(FxFlavor.Method_WebView_ExecuteScript, (string)args[0]);
				// A null script result is returned as null; other results are returned in string
				// form.
				return res == null ? null : res.ToString();
			}
			// Delegate all actions directly to the engine, no matter if existing or non-existing:
			// this is in the spirit of "for advanced and unusual tasks"
			return engine.InvokeMethod(name, args);
		}

		/// <inheritdoc/>
		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.None;
			// Returns null rather than an empty list, unlike the item elements.
			return null;
		}

		/// <inheritdoc/>
		protected override object[] GetRuntimeTokenValues()
		{
			return new object[] { "fxwebdocument", engine.ObjectId};
		}
		
		#endregion
		
		#endregion

		#region Privates

		readonly FxFlavorElement webView;
		readonly JavaObjectWrapper engine;

		#endregion
	}
}
