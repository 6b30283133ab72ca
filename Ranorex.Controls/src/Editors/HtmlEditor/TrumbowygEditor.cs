/*
 * Windows Forms control that hosts an HTML editor page in a WebBrowser and talks to it only
 * through named script functions. Writes to Html are buffered and pushed into the page by a 500 ms
 * timer, which also polls the page for changes and raises HtmlChanged; the timer is enabled only
 * in OnLoad. The nested browser remembers the last clicked link and opens it on a double-click.
 */
using System;
using System.Windows.Forms;

using Ranorex.Core;

namespace Ranorex.Controls.Editors.HtmlEditor
{
	public class TrumbowygEditor : UserControl
	{
		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
		public event EventHandler HtmlChanged;

		/// <summary>
		/// A non-null value is a write that has not yet been pushed into the page.
		/// </summary>
		string htmlToSetOnNextUpdate;

		System.ComponentModel.IContainer components;
		System.Windows.Forms.Timer tContentChanged;
		TrumbowygBrowser webBrowser;

		public TrumbowygEditor()
		{
			InitializeComponent();
			
			webBrowser.DocumentText = EditorResources.editor_bundle;

			webBrowser.PreviewKeyDown += WebBrowser_PreviewKeyDown;
		}

		public string Html
		{
			get
			{
				// A pending write is returned first, so reading Html right after setting it gives
				// the new value before the timer has pushed it.
				if (htmlToSetOnNextUpdate != null)
					return htmlToSetOnNextUpdate;
				else
					return webBrowser.Document.InvokeScript("getHtml")?.ToString() ?? string.Empty;
			}
			// Only stores the value; the next timer tick sends it to the page.
			set { htmlToSetOnNextUpdate = value; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			tContentChanged.Enabled = true;
		}

		/// <summary>
		/// Polls for changes before pushing a pending write, so a push in this tick is not reported
		/// until a later tick. At most one push happens per tick, and the buffer is cleared
		/// afterwards.
		/// </summary>
		void HtmlUpdateTimerTick(object sender, EventArgs e)
		{
			// A missing document counts as unchanged, so no event is raised.
			if ((bool)(webBrowser.Document?.InvokeScript("hasEditorContentChanged") ?? false))
				HtmlChanged?.Invoke(this, EventArgs.Empty);

			// A write made before the page has a document stays buffered until a later tick.
			if (htmlToSetOnNextUpdate != null && webBrowser.Document != null)
			{
				webBrowser.Document.InvokeScript("setHtml", new object[] { htmlToSetOnNextUpdate });
				htmlToSetOnNextUpdate = null;
			}
		}

		void WebBrowser_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			const Keys openDevToolsKey = Keys.F12;

			// F12 only logs the script's detectIE result.
			if (e.KeyCode == openDevToolsKey)
				logger.Debug("IE " + webBrowser.Document.InvokeScript("detectIE")?.ToString());
		}

		/// <summary>
		/// The container owns the timer, so disposing it also stops the ticks.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.webBrowser = new TrumbowygBrowser();
			this.tContentChanged = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();

			this.webBrowser.Dock = DockStyle.Fill;
			this.webBrowser.Location = new System.Drawing.Point(0, 0);
			this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser.Name = "webBrowser";
			this.webBrowser.ScriptErrorsSuppressed = true;
			this.webBrowser.Size = new System.Drawing.Size(468, 287);
			this.webBrowser.TabIndex = 0;
			this.webBrowser.TabStop = false;

			this.tContentChanged.Interval = 500;
			this.tContentChanged.Tick += new EventHandler(this.HtmlUpdateTimerTick);

			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.webBrowser);
			this.Name = "TrumbowygEditor";
			this.Size = new System.Drawing.Size(468, 287);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Browser subclass that handles key routing and opens links on a double-click instead of
		/// navigating.
		/// </summary>
		sealed class TrumbowygBrowser : WebBrowser
		{
			string clickedLink;

			protected override void OnDocumentCompleted(WebBrowserDocumentCompletedEventArgs e)
			{
				// A single click only records the link under the pointer; the double-click handler
				// below opens it.
				Document.Click += Document_Click;

				Document.Body.AttachEventHandler("ondblclick", Document_DoubleClick);

				base.OnDocumentCompleted(e);
			}

			protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
			{
				// avoid IE issues with JS and fake/new lines
				if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.F5)
					e.IsInputKey = true;

				// Setting IsInputKey keeps the host from treating these keys as dialog keys, so
				// the page receives them.
				base.OnPreviewKeyDown(e);
			}

			/// <summary>
			/// Opens the link recorded by the preceding click. Any failure to open is swallowed,
			/// and the finally block clears the link so a later double-click without a new click
			/// opens nothing.
			/// </summary>
			void Document_DoubleClick(object sender, EventArgs e)
			{
				if (this.clickedLink != null)
				{
					try
					{
						BaseServices.Web.OpenUrl(this.clickedLink);
					}
					catch
					{ }
					finally
					{
						this.clickedLink = null;
					}
				}
			}

			void Document_Click(object sender, HtmlElementEventArgs e)
			{
				this.clickedLink = GetLinkFromPoint(e.ClientMousePosition);
			}

			/// <summary>
			/// Returns the href of an anchor directly under the point with every "about:" substring
			/// removed, for example "about:page.html" becomes "page.html". It returns null for
			/// non-anchors, for an empty href, or on any exception.
			/// </summary>
			string GetLinkFromPoint(System.Drawing.Point p)
			{
				try
				{
					HtmlElement element = Document.GetElementFromPoint(p);

					if (element != null && element.TagName.ToLowerInvariant() == "a")
					{
						string ret = element.GetAttribute("href");

						if (!String.IsNullOrEmpty(ret))
						{
							if (ret.StartsWith("about:"))
								ret = ret.Replace("about:", String.Empty);

							return ret;
						}
					}
				}
				catch { }

				return null;
			}
		}
	}
}
