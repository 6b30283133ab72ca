using System.Windows.Forms;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
    /// <summary>
    /// Adapter class wrapping the WebDocument tag.
    /// </summary>
    /// <remarks>
    /// Represents web document.
    /// </remarks>
	public partial class WebDocument : Adapter
	{
		#region Constructors

		// inherited constructor
		protected WebDocument() : base() {}
		// inherited constructor
		public WebDocument(Element element) : base(element) {}

		#endregion

		#region Element Properties

		/// <summary>
		/// Gets the browser form which contains this document.
		/// </summary>
		/// <value>Returns the browser form which contains this document.</value>
		public virtual Form Browser
		{
			get
			{
				return GetAttributeValue<Form>("browser");
			}
		}

		/// <summary>
		/// Gets the name of the browser that owns this document.
		/// </summary>
		/// <value>Returns the name of the browser that owns this document.</value>
		public virtual string BrowserName
		{
			get
			{
				return GetAttributeValue<string>("browsername");
			}
		}

		/// <summary>
		/// Gets the version of browser that owns this document.
		/// </summary>
		/// <value>Returns the version of browser that owns this document.</value>
		public virtual string BrowserVersion
		{
			get
			{
				return GetAttributeValue<string>("browserversion");
			}
		}

		/// <summary>
		/// Gets the domain of this document.
		/// </summary>
		/// <value>Returns the domain of this document.</value>
		public virtual string Domain
		{
			get
			{
				return GetAttributeValue<string>("domain");
			}
		}

		/// <summary>
		/// Gets or sets the fullscreen mode of the browser.
		/// </summary>
		/// <value>Returns the fullscreen mode of the browser.</value>
		public virtual bool FullScreen
		{
			get
			{
				return GetAttributeValue<bool>("fullscreen");
			}
            set
			{
				Element.SetAttributeValue("fullscreen", value);
			}
		}

		/// <summary>
		/// Gets the name of the page of this document.
		/// </summary>
		/// <value>Returns the name of the page of this document.</value>
		public virtual string Page
		{
			get
			{
				return GetAttributeValue<string>("page");
			}
		}

		/// <summary>
		/// Gets or sets the URL of this page.
		/// </summary>
		/// <value>Returns the URL of this page.</value>
		public virtual string PageUrl
		{
			get
			{
				return GetAttributeValue<string>("pageurl");
			}
            set
			{
				Element.SetAttributeValue("pageurl", value);
			}
		}

		/// <summary>
		/// Gets the full path of this document.
		/// </summary>
		/// <value>Returns the full path of this document.</value>
		public virtual string Path
		{
			get
			{
				return GetAttributeValue<string>("path");
			}
		}

		/// <summary>
		/// Gets the process Id of the web browser.
		/// </summary>
		/// <value>Returns the process Id of the web browser.</value>
		public virtual string ProcessId
		{
			get
			{
				return GetAttributeValue<string>("processid");
			}
		}

		/// <summary>
		/// Gets the document state.
		/// </summary>
		/// <value>Returns the document state.</value>
		public virtual string State
		{
			get
			{
				return GetAttributeValue<string>("state");
			}
		}

		#endregion

		#region Element Actions

		/// <summary>
		/// Closes this document.
		/// </summary>
		public virtual void Close()
		{
			Element.InvokeAction("close");
		}

		/// <summary>
		/// Executes the specified java script code in the document.
		/// </summary>
		/// <param name="code">The code to be executed in the web document.</param>
		/// <returns>Return value of the script. The value is a string.</returns>
		public virtual string ExecuteScript(string code)
		{
			return (string)Element.InvokeAction("executescript", code);
		}

		/// <summary>
		/// Retrieves the hypertext markup language of this document as string.
		/// </summary>
		/// <returns>The content of this document as string.</returns>
		public virtual string GetHtml()
		{
			return (string)Element.InvokeAction("gethtml");
		}

		#endregion

        protected override string[] RequiredCapabilities { get { return new string[] { "webdocument" }; } }
        #region Operator overloads

        public static implicit operator WebDocument(string path)
        {
            return FromPath(path);
        }
        public static WebDocument FromPath(string path)
        {
            return new WebDocument(Ranorex.Core.Element.FromPath(path));
        }
        public static implicit operator WebDocument(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }
        public static WebDocument FromElement(Ranorex.Core.Element element)
        {
            return new WebDocument(element);
        }
        #endregion
	}
}
