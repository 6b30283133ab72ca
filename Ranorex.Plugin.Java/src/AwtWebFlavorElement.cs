/*
 * Exposes one element of an HTML document shown in a Java text pane as a web element, reading its
 * tag, attributes, text and screen bounds through calls on a wrapped Java object. The constructor
 * reads the element's attribute keys once, and attribute lookups and dynamic descriptors then work
 * from that map. Bounds come from GetElementClientRect, which maps the element's start and end
 * document offsets to view rectangles through the pane's modelToView and unions them with the
 * bounds of every child element. While a cache session is active, those offset rectangles are
 * shared per pane. Visibility tests those bounds against the pane's size.
 */
namespace Ranorex.Plugin
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Text;
	using System.Windows.Forms;

	using Ranorex;
	using Ranorex.Core;

	public class AwtWebFlavorElement : JavaBaseFlavorElement
	{
		private readonly string tag;
		private readonly AwtFlavorElement pane;
		private readonly JavaObjectWrapper htmlElement;

		// maps attr names (case-insensitive) to implementation keys
		private readonly Dictionary<string, object> attributeNameKeyMap =
			new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		internal AwtWebFlavorElement(string tag, JavaObjectWrapper element, AwtFlavorElement parentPane)
			: base(element, parentPane, parentPane.RootContainerFlavorElement)
		{
			// A null tag becomes "tag", and every tag is lowercased so the later checks against
			// "html", "body", "map" and "area" and the "<tag>tag" capability name match regardless
			// of case, e.g. "BODY" becomes "body".
			this.tag = (tag ?? "tag").ToLowerInvariant();

			pane = parentPane;
			htmlElement = element;
			JavaObjectWrapper attrNames =
				htmlElement.Invoke<JavaObjectWrapper>("getAttributeNames");
			// Walks the Java enumeration of attribute keys; if getAttributeNames returns null the
			// map stays empty and every HTML attribute lookup yields null.
			while (attrNames != null && attrNames.Invoke<bool>("hasMoreElements"))
			{
				object key = attrNames.Invoke<object>("nextElement");
				if (key != null)
				{
					string ks = key.ToString();
					// A key whose text is exactly "name" is not stored, so it is neither listed as
					// a descriptor nor readable through GetTagAttribute.
					if (ks != "name")
					{
						// The original Java key object is kept because getAttribute is later
						// called with that object, not with its string form; keys differing only
						// in case overwrite each other.
						attributeNameKeyMap[ks] = key;
					}
				}
			}
		}

		public override Rectangle ElementRectangle
		{
			get
			{
				// html and body take the whole pane's rectangle instead of a rectangle computed
				// from their text range.
				if (this.tag == "html" || this.tag == "body")
				{
					return this.pane.ElementRectangle;
				}
				else
				{
					// The computed rectangle is in pane coordinates, so it is shifted by the
					// pane's screen location.
					Rectangle rect = GetElementClientRect(this.htmlElement);
					rect.Offset(this.pane.ElementRectangle.Location);
					return rect;
				}
			}
		}

		public override bool IsClientRectangle
		{
			get { return false; }
		}

		public override bool Enabled
		{
			get { return true; }
		}

		public override bool HasFocus
		{
			get { return false; }
		}

		public override bool Valid
		{
			get
			{
				try
				{
					// The element counts as valid only while the pane is valid and the wrapper
					// still yields a non-empty string; any exception from the Java call means
					// invalid.
					return ParentPane.Valid && !string.IsNullOrEmpty(htmlElement.ToString());
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		public override bool Visible
		{
			get
			{
				if (tag == "html" || tag == "body")
				{
					return true;
				}
				try
				{
					return this.CalculateVisibility();
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		public override bool ForceGeometricSearchAll
		{
			get { return false; }
		}

		internal JavaObjectWrapper HtmlElement
		{
			get { return htmlElement; }
		}

		internal AwtFlavorElement ParentPane
		{
			get { return pane; }
		}

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			// The "<tag>tag" capability is offered only when the engine knows it, e.g. tag "a"
			// gives "atag"; otherwise only "webelement" is used.
			role = Role.Unknown;
			var tagCap = tag + "tag";
			if (ElementEngine.Instance.Capabilities.ContainsKey(tagCap))
			{
				capabilities = new[] { "webelement", tagCap };
				preferredCap = tagCap;
			}
			else
			{
				capabilities = new[] { "webelement" };
				preferredCap = "webelement";
			}
		}

		public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
		{
			attributes = new List<AttributeDescriptor>();
			actions = new List<ActionDescriptor>();
			// attribute support
			foreach (string name in attributeNameKeyMap.Keys)
			{
				// Each stored attribute key becomes a string attribute descriptor under the name
				// Java reported.
				attributes.Add(
					new AttributeDescriptor(
						name,
						"A HTML attribute.",
						typeof(string),
						0, true));
			}
		}

		public override bool EnsureVisible()
		{
			return false;
		}

		public override void Focus()
		{
		}

		public override object GetAttributeValue(Element element, string name)
		{
			// Names are compared case-sensitively here, and these pseudo-attributes are checked
			// before falling back to the HTML attributes.
			if (name == "tagname")
			{
				return this.tag;
			}
			else if (name == "tagvalue")
			{
				return this.GetTagAttribute("value");
			}
			else if (name == "innertext")
			{
				// Only direct children are read: text of each "content" child is taken from the
				// document by offset, whitespace-only runs are dropped and br or hr adds a line
				// break, so children "Hello", br, "World" give "Hello", a line break, "World"; the
				// result is trimmed, or null when nothing was collected.
				JavaObjectWrapper doc = this.pane.jow.Invoke<JavaObjectWrapper>("getDocument");
				int childCount = htmlElement.Invoke<int>("getElementCount");
				StringBuilder innerText = new StringBuilder();
				for (int i = 0; i < childCount; i++)
				{
					var e = htmlElement.Invoke<JavaObjectWrapper>("getElement", i);
					// A null child gives a null type and is skipped.
					var type = e?.Invoke<string>("getName");
					if (type == "content")
					{
						var start = e.Invoke<int>("getStartOffset");
						var end = e.Invoke<int>("getEndOffset");
						// getText takes an offset and a length, hence end minus start.
						var content = doc.Invoke<string>("getText", start, end - start);
						if (!string.IsNullOrWhiteSpace(content))
						{
							innerText.Append(content);
						}
					}
					else if (type == "br" || type == "hr")
					{
						innerText.AppendLine();
					}
				}

				return innerText.Length > 0 ? innerText.ToString().Trim() : null;
			}
			else if (name == "safeclass")
			{
				// Derived from the class attribute through the general lookup below.
				return PseudoAttributes.GetSafeClass(GetAttributeValue(element, "class") as string);
			}

			// Any other name goes to GetTagAttribute, which returns null for names not in the
			// attribute map.
			return this.GetTagAttribute(name);
		}

		public override void SetAttributeValue(Element element, string name, object value)
		{
			throw new NotSupportedException();
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			throw new NotSupportedException("The operation is not supported.");
		}

		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.None;
			return null;
		}

		protected override object[] GetRuntimeTokenValues()
		{
			return new object[] { "awtwebelem", this.tag, this.htmlElement.ObjectId };
		}

		/// <summary>
		/// Unions the rectangles of the element's first and last character with the rectangles of
		/// all descendants, found recursively with the same offset cache passed down; any failure
		/// yields Rectangle.Empty.
		/// </summary>
		private Rectangle GetElementClientRect(JavaObjectWrapper elem, Dictionary<int, Rectangle> rectCache = null)
		{
			try
			{
				var visCacheKey = $"javahtml:{this.pane.jow.ObjectId}";
				// Within a cache session the offset cache is stored under a key built from the
				// pane's object id, so all elements of one pane reuse each modelToView result;
				// without a session each top-level call starts a new dictionary.
				if (rectCache == null && CacheSessionContext.IsActive)
				{
					if (!CacheSessionContext.TryGetValue(visCacheKey, out var rectCaches))
					{
						rectCache = new Dictionary<int, Rectangle>();
						CacheSessionContext.Set(visCacheKey, rectCache);
					}
					else
					{
						// A stored value of another type becomes null here and is replaced by an
						// unshared dictionary on the next line.
						rectCache = rectCaches as Dictionary<int, Rectangle>;
					}
				}
				rectCache = rectCache ?? new Dictionary<int, Rectangle>();

				var startOffset = elem.Invoke<int>("getStartOffset");
				var endOffset = elem.Invoke<int>("getEndOffset");

				Rectangle startRect;
				if (!rectCache.TryGetValue(startOffset, out startRect))
				{
					startRect = this.pane.jow.Invoke<Rectangle>("modelToView", startOffset);
					rectCache[startOffset] = startRect;
				}

				Rectangle endRect;
				// The end offset lies just past the element, so its last character sits at
				// endOffset - 1; an element spanning offsets 10 to 15 looks up offsets 10 and 14.
				if (!rectCache.TryGetValue(endOffset - 1, out endRect))
				{
					endRect = this.pane.jow.Invoke<Rectangle>("modelToView", endOffset - 1);
					rectCache[endOffset - 1] = endRect;
				}

				Rectangle rect = Rectangle.Union(startRect, endRect);

				var count = elem.Invoke<int>("getElementCount");
				for (int i = 0; i < count; ++i)
				{
					var child = elem.Invoke<JavaObjectWrapper>("getElement", i);
					var childRect = this.GetElementClientRect(child, rectCache);
					rect = Rectangle.Union(rect, childRect);
				}
				return rect;
			}
			catch (Exception)
			{
				return Rectangle.Empty;
			}
		}

		private bool CalculateVisibility()
		{
			try
			{
				Rectangle clientRect = this.GetElementClientRect(this.htmlElement);
				// A zero-size element is invisible, except map and area, which go on to the
				// position test.
				if (clientRect.Width == 0 && clientRect.Height == 0
					&& this.tag != "map" && this.tag != "area")
				{
					return false;
				}

				// Only the pane's size matters, with a 2-pixel tolerance: on each axis one edge
				// must be at or after 0 and one at or before size + 2, so in a 300x200 pane a
				// rectangle spanning X -50 to -10 is invisible while one spanning Y 150 to 210
				// still passes.
				var docRect = this.pane.ElementRectangle;
				docRect.X = 0;
				docRect.Y = 0;
				int maxWidth = docRect.Width + 2;
				int maxHeight = docRect.Height + 2;

				return (clientRect.Left >= 0 || clientRect.Right >= 0)
					&& (clientRect.Left <= maxWidth || clientRect.Right <= maxWidth)
					&& (clientRect.Top >= 0 || clientRect.Bottom >= 0)
					&& (clientRect.Top <= maxHeight || clientRect.Bottom <= maxHeight);
			}
			catch (Exception)
			{
				return false;
			}
		}

		private string GetTagAttribute(string name)
		{
			try
			{
				// The lookup is case-insensitive and the stored Java key is handed to
				// getAttribute.
				if (!attributeNameKeyMap.ContainsKey(name))
				{
					return null;
				}
				string s = htmlElement.Invoke<object>("getAttribute", attributeNameKeyMap[name])?.ToString();
				// For attributes WebPlugin treats as valueless, a null or empty value is reported
				// as "False".
				if (WebPlugin.IsValuelessAttribute(name) && string.IsNullOrEmpty(s))
				{
					return "False";
				}

				return s;
			}
			catch
			{
				return null;
			}
		}
	}
}
