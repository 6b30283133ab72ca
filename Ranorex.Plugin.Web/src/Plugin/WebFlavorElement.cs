using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Accessibility;
using mshtml;
using NLog;
using Ranorex.Core;
using Ranorex.Core.Injection;
using Ranorex.Core.WinApi;
using Ranorex.Libs;
using AccessibleRole = System.Windows.Forms.AccessibleRole;

namespace Ranorex.Plugin
{
  /// <summary>
  /// Represents a HTML web element in the <see cref="Ranorex.Core.Element"/> tree.</summary>
  public class WebFlavorElement : FlavorElement
  {
    internal readonly WebDocumentFlavorElement superParent;
    internal readonly WebFlavorElement parentFrameElement;

    private readonly IHTMLElement htmlElement;
    private readonly IHTMLDocument2 htmlParentDoc;
    private readonly string tag;
    private IHTMLWindow3 htmlWindow;
    private Dictionary<string, string> initialValues;

    private static readonly Logger logger = LogManager.GetCurrentClassLogger();

    internal WebFlavorElement(IHTMLElement element, IHTMLDocument2 parentDoc, WebDocumentFlavorElement superParent, WebFlavorElement parentFrameElement)
      : base("web")
    {
      string emptyToNull(string s) => string.IsNullOrEmpty(s) ? null : s;

      htmlElement = element;
      htmlParentDoc = parentDoc;
      this.superParent = superParent;
      this.parentFrameElement = parentFrameElement;

      if (superParent.IsEdgeOrSaneDocumentMode)
      {
        var info = CallJsFunction<string>(element, parentDoc, "_rx_get_elem_info").Split('\0');
        tag = info[0].ToLowerInvariant();
        initialValues = new Dictionary<string, string>(10, StringComparer.OrdinalIgnoreCase)
        {
          ["id"] = emptyToNull(info[1]),
          ["name"] = emptyToNull(info[2])
        };
        return;
      }

      tag = (element.tagName ?? "empty").ToLowerInvariant();
    }

    /// <summary>
    /// Gets the underlying <see cref="mshtml.IHTMLElement"/>.</summary>
    [CLSCompliant(false)]
    public IHTMLElement HtmlElement { get { return htmlElement; } }

    /// <summary>
    /// Gets the underlying <see cref="mshtml.IHTMLElement2"/>; must only be used for native IE documents.</summary>
    [CLSCompliant(false)]
    public IHTMLElement2 HtmlElement2
    {
      get
      {
        if (htmlElement2 == null)
          htmlElement2 = htmlElement as IHTMLElement2;
        return htmlElement2;
      }
    }
    private IHTMLElement2 htmlElement2;

    /// <summary>
    /// Gets the underlying <see cref="mshtml.IHTMLDocument2"/>.</summary>
    [CLSCompliant(false)]
    public IHTMLDocument2 HtmlParentDoc { get { return htmlParentDoc; } }

    /// <summary>
    /// Gets the HTML element's tag name.</summary>
    public string Tag { get { return tag; } }

    #region DOM element attribute handling

    /// <inheritdoc/>
    public override Rectangle ElementRectangle
    {
      get
      {
        try
        {
          if (!IsEdgeOrSaneDocumentMode && (Tag == "option" || Tag == "optgroup"))
          {
            // special handling for option tags (they don't have DOM position information)
            var parentElement = new WebFlavorElement(this.htmlElement.parentElement, this.htmlParentDoc, this.superParent, this.parentFrameElement);
            if (parentElement.Tag == "optgroup")
              parentElement = new WebFlavorElement(this.htmlElement.parentElement.parentElement, this.htmlParentDoc, this.superParent, this.parentFrameElement);
            var pRect = parentElement.ElementRectangle;
            var pt = pRect.Location;
            pt.Offset(4, 4); // some offset to get in the element rectangle (first 4 px are reserved for the border etc.)

            try
            {
              int idChild = 0;
              var pc = Win32Flavor.GetClassName(Ranorex.Core.WinApi.Win32.WindowFromPoint(pt, superParent.IeHandle, false));
              if (pc != "Internet Explorer_Server" && pc != "Internet Explorer_TridentLstBox") // we are no longer hovering the select box... use a guess to identify the option element
                return Rectangle.Empty;

              Accessibility.IAccessible acc = Ranorex.Core.WinApi.Msaa.AccessibleObjectFromPoint(pt, out idChild);
              AccessibleRole role = (AccessibleRole)acc.get_accRole(idChild);
              if (role == AccessibleRole.ListItem && idChild == 0) // for some reason Window 10 returns 'ListItem' instead of the list
              { // so get one level up and use that instead
                acc = (Accessibility.IAccessible)acc.accParent; 
                role = (AccessibleRole)acc.get_accRole(idChild);
              }

              if (idChild != 0) // avoid infinite loop in next statement
                role = (AccessibleRole)acc.get_accRole(0);
              if (role == AccessibleRole.List || role == AccessibleRole.ComboBox) // the combo box list was found
              {
                int children = acc.accChildCount;
                var accNameToIdchild = new Dictionary<string, int>();
                // identify child elements of the combo box list, match by name and return result
                // note: when 'label' and 'text' attribute of the option differ, there are three attributes of interest:
                // 1. 'text' tag attribute
                // 2. 'label' tag attribute
                // 3. acc element by label name
                // 1. and 2. do match sometimes: when both attributes exist, 2. is used for the acc name, when only one exists, both are equal
                // when both tag attributes exist, then both attributes are different from 3.
                for (int child = 1; child < children + 1; child++)
                {
                  var accName = acc.get_accName(child);
                  int xscreen, yscreen, width, height;
                  acc.accLocation(out xscreen, out yscreen, out width, out height, child);
                  if (accName != null && width > 0 && height > 0) // only visible accs are of interest
                    accNameToIdchild[accName.ToLowerInvariant().Trim()] = child;
                }
                string nameOption = Tag == "option" ? htmlElement.innerText.ToLowerInvariant().Trim() : GetTagAttribute("label").ToLowerInvariant().Trim();
                string nameLabel = GetTagAttribute("label");
                if (nameLabel != null) nameLabel = nameLabel.ToLowerInvariant().Trim();
                if (accNameToIdchild.ContainsKey(nameOption))
                {
                  acc.accLocation(out int xscreen, out int yscreen, out int width, out int height, accNameToIdchild[nameOption]);
                  return new Rectangle(xscreen, yscreen, width, height);
                }
                else if (accNameToIdchild.ContainsKey(nameLabel))
                {
                  acc.accLocation(out int xscreen, out int yscreen, out int width, out int height, accNameToIdchild[nameLabel]);
                  return new Rectangle(xscreen, yscreen, width, height);
                }
              }
            }
            catch (Exception ex)
            {
              logger.Warn(() => "Failed to get ElementRectangle for OptionTag element: " + ex);
            }
            return Rectangle.Empty;
          }
          else if (!IsEdgeOrSaneDocumentMode && (Tag == "map" || Tag == "area"))
          {
            var mapName = this.Tag == "map" ? htmlElement.getAttribute("name", 2).ToString().ToLowerInvariant() : this.htmlElement.parentElement.getAttribute("name", 2).ToString().ToLowerInvariant();
            double zoom = GetZoom();
            var imgs = htmlParentDoc.all.tags("img") as IHTMLElementCollection;
            for (int i = 0, c = imgs.length; i < c; i++)
            {
              var img = imgs.item(i, i) as IHTMLImgElement;
              if (img != null && img.useMap != null && img.useMap.Substring(1).ToLowerInvariant() == mapName)
              {
                var rect2 = HtmlElement2.getBoundingClientRect();
                var imgBounds = new Rectangle(rect2.left, rect2.top, rect2.right - rect2.left, rect2.bottom - rect2.top);
                var imgRect = new WebFlavorElement(img as IHTMLElement, htmlParentDoc, superParent, parentFrameElement).ElementRectangle;
                imgBounds = WebFlavor.TransformToScreen(zoom, imgBounds);
                imgBounds.Location = imgBounds.Location + new Size(imgRect.Left, imgRect.Top);
                return imgBounds;
              }
            }
            return Rectangle.Empty;
          }

          Rectangle absRect;
          if (!IsEdgeOrSaneDocumentMode)
          {
            IHTMLRect rect = HtmlElement2.getBoundingClientRect();
            var left = rect.left;
            var top = rect.top;
            absRect = new Rectangle(left, top, rect.right - left, rect.bottom - top);
          }
          else
            absRect = this.GetRectWithJs();
          double scale = GetZoom();
          absRect = WebFlavor.TransformToScreen(scale, absRect);
          bool failed = true;
          try
          {
            if (htmlWindow == null)
              htmlWindow = (IHTMLWindow3)htmlParentDoc.parentWindow;
            if (parentFrameElement != null)
            {
              absRect.Offset(parentFrameElement.ElementRectangle.Location);
              absRect.Offset(WebFlavor.GetFrameContentOffset(parentFrameElement, scale));
            }
            else if (!IsEdgeOrSaneDocumentMode)
              absRect.Offset((int)(htmlWindow.screenLeft * scale), (int)(htmlWindow.screenTop * scale));
            else
            {
              absRect.Offset(this.superParent.ElementRectangle.Location);
            }
            failed = false;
          }
          catch (Exception)
          {// can result into javascript error 'Could not complete the operation due to error c00ce56e'
            htmlWindow = null;
          }
          if (failed)
          { // workaround: use position relative to the document root instead of the screen
            // e.g. results get wrong if scroll offset of the document root is not 0
            logger.Trace(() => "Web: getElementRectangle failed. Fallback to superParent.");
            if (parentFrameElement != null)
            {
              absRect.Offset(parentFrameElement.ElementRectangle.Location);
              absRect.Offset(WebFlavor.GetFrameContentOffset(parentFrameElement, scale));
            }
            else
            {
              Rectangle superParentRectangle = superParent.ElementRectangle;
              absRect.Offset(superParentRectangle.Left, superParentRectangle.Top);
            }
          }

          return absRect;
        }
        catch (COMException ex)
        {
          logger.Debug(() => "Failed to get ElementRectangle: " + ex);
        }
        catch (UnauthorizedAccessException ex)
        {
          logger.Debug(() => "Failed to get ElementRectangle: " + ex);
        }
        catch (Exception ex)
        {
          logger.Debug(() => "Failed to get ElementRectangle: " + ex);
        }
        return Rectangle.Empty;
      }
    }

    /// <inheritdoc/>
    public override bool IsClientRectangle { get { return false; } }

    /// <inheritdoc/>
    public override bool Enabled
    {
      get
      {
        try
        {
          if (this.tag == "button"    || this.tag == "fieldset" || this.tag == "input" ||
              this.tag == "command"   || this.tag == "keygen"   || this.tag == "select")
          {
            var disabled = GetTagAttribute("disabled");
            return string.IsNullOrEmpty(disabled) || disabled.ToLowerInvariant() == "false";
          }

          return true;
        }
        catch (Exception ex)
        {
          logger.Warn(() => "Element is Invalid: " + ex);
          return true;
        }
      }
    }

    /// <inheritdoc/>
    public override bool HasFocus
    {
      get
      {
        if (this.IsEdgeOrSaneDocumentMode)
          return this.CallJsFunction<bool>(this.htmlElement, this.htmlParentDoc, "_rx_isfocusedelem");

        // if this fails, we get a different, unique answer than later on
        try
        {
          IHTMLElement activeElement = htmlParentDoc.activeElement;
          if (activeElement == null)
            return false;

          if (activeElement is IHTMLDOMNode3 domNode)
            return domNode.isSameNode(htmlElement as IHTMLDOMNode3);

          return activeElement.sourceIndex == htmlElement.sourceIndex;
        }
        catch
        {
        }

        // this is the default case for normal DOM elements
        try
        {
          IHTMLElement activeElement = htmlParentDoc.activeElement;
          if (activeElement == null)
            return false;
          return (activeElement.tagName == htmlElement.tagName &&
            activeElement.offsetTop == htmlElement.offsetTop && activeElement.offsetLeft == htmlElement.offsetLeft &&
            activeElement.offsetHeight == htmlElement.offsetHeight && activeElement.offsetWidth == htmlElement.offsetWidth);
        }
        catch (Exception ex)
        {
          logger.Warn(() => "Element is Invalid: " + ex);
          return false;
        }
      }
    }

    /// <inheritdoc/>
    public override bool Valid
    {
      get
      {
        try
        {
          if (this.Tag == "param")
            return true;

          // Do not attempt to access the DOM until the document has been fully loaded... otherwise Ranorex might kill the running application!
          string state = htmlParentDoc.readyState;
          if (state == "loading" || state == "uninitialized")
            return false;

          if (!this.IsEdgeOrSaneDocumentMode)
            return ((IHTMLDocument3)htmlParentDoc).documentElement != null;
          else
            return this.CallJsFunction<string>(this.htmlElement, this.htmlParentDoc, "_rx_ping") != null;
        }
        catch (Exception ex)
        {
          logger.Debug(() => "Element is Invalid: " + ex);
          return false;
        }
      }
    }

    /// <inheritdoc/>
    public override bool Visible
    {
      get
      {
        return CalculateVisibility(false);
      }
    }

    /// <summary>Gets the element's inner text; null if such a text does not exist.</summary>
    public virtual string InnerText
    {
      get
      {
        try
        {
          if (IsEdgeOrSaneDocumentMode)
            return GetInnerTextWithJs();

          IHTMLDOMNode htmlNode = (IHTMLDOMNode)htmlElement;
          if (htmlNode.hasChildNodes())
          {
            IHTMLDOMChildrenCollection children = (IHTMLDOMChildrenCollection)htmlNode.childNodes;
            var childrenCount = children.length;
            if (childrenCount == 0)
              return null;
            if (childrenCount > 1 && ((IHTMLElementCollection)htmlElement.children).length == childrenCount)
              return null; // avoid usage of child item's texts, even when all children are text elements, e.g. <meta> etc.
            var bdr = new StringBuilder();
            for (int i = 0; i < childrenCount; i++)
            {
              var child = (IHTMLDOMNode)children.item(i);
              if (child.nodeType == 3) // text nodes only
              {
                string s = child.nodeValue?.ToString().Trim();
                if (s?.Length > 0)
                  bdr.Append(child.nodeValue);
              }
            }
            if (bdr.Length == 0)
            {
              return null;
            }
            return bdr.ToString();
          }
          else
          {
            var str = htmlElement.innerText;
            if (string.IsNullOrEmpty(str))
              return null;
            return str.Trim();
          }
        }
        catch (COMException ex)
        {
          logger.Debug(() => "Failed to get InnerText: " + ex);
          return string.Empty;
        }
        catch (UnauthorizedAccessException ex)
        {
          logger.Debug(() => "Failed to get InnerText: " + ex);
        }
        return null;
      }
    }

    private string GetInnerTextWithJs()
    {
      return this.CallJsFunction<string>(this.htmlElement, this.htmlParentDoc, "_rx_get_elem_text");
    }

    /// <summary>Gets the element's inner HTML; null if such a HTML does not exist.</summary>
    public virtual string InnerHtml
    {
      get
      {
        try
        {
          return HtmlElement.innerHTML;
        }
        catch (COMException)
        {
          // Ignore
        }

        return null;
      }
    }

    #endregion DOM element attribute handling

    #region Cached element handling

    /// <inheritdoc/>
    public override bool IsUidDomainRoot { get { return tag == "frame" || tag == "iframe"; } }


    internal Rectangle RawBoundingRect
    {
      get
      {
        try
        {
          var rect = HtmlElement2.getBoundingClientRect();
          return new Rectangle(rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top);
        }
        catch (Exception)
        {
          // access is denied on cross domain frames
          return Rectangle.Empty;
        }
      }
    }

    /// <inheritdoc/>
    protected internal override bool DontCache { get { return true; } }

    /// <inheritdoc/>
    public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
    {
      // assign role
      if (tag.Equals("button"))
        role = Role.Button;
      else
        role = Role.Unknown;

      // assign capabilities
      var cap = tag + "tag";
      if (ElementEngine.Instance.Capabilities.ContainsKey(cap))
      {
        capabilities = new string[2] { "webelement", cap };
        preferredCap = cap;
      }
      else
      {
        capabilities = new string[1] { "webelement" };
        preferredCap = "webelement";
      }
    }

    /// <inheritdoc/>
    public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
    {
      base.GetDynamicDescriptors(out attributes, out actions);
      
      if (!IsEdgeOrSaneDocumentMode)// inherited actions are used for IsEdgeOrSaneDocumentMode
      {
        // add dynamic attributes
        string[] dynAttributes = WebFlavor.GetDynamicAttributes(htmlElement as IHTMLDOMNode).ToArray();
        foreach (string attrName in dynAttributes)
          attributes.Add(new AttributeDescriptor(attrName, "Dynamic HTML attribute.", typeof(string)));
      }
      else
      {
        string[] attrNames = CallJsFunction<string>(this.htmlElement, this.htmlParentDoc, "_rx_get_elem_attributes").Split(',');
        foreach (string attrName in attrNames)
        {
          if (attrName == "")
            continue;
          if (attrName == "data-rxuid")
            continue; // ignore uid's as attributes
          if (attrName == "data-rxres")
            continue; // ignore these helpers as attributes
          if (attrName == "style") 
            continue; // style is a pseudo attribute for Edge  
          attributes.Add(new AttributeDescriptor(attrName, "Dynamic HTML attribute.", typeof(string)));
        }
      }
    }

    /// <inheritdoc/>
    public override object GetAttributeValue(Element element, string name)
    {
      if (name == "tagname")
        return tag;
      if (name == "tagvalue")
      {
        // select's special treatment: get the value of the selected option (or if none, the first one)
        var tagvalue = GetTagAttribute("value");
        if (tag == "select" && string.IsNullOrEmpty(tagvalue))
          return WebFlavor.GetSelectValue(htmlElement);
        if (tag == "input" && tagvalue == null)
          return "";
        return tagvalue;
      }
      if (name == "innertext")
        return InnerText;
      if (name == "nativeobject")
      {
        IHTMLObjectElement obj = htmlElement as IHTMLObjectElement;
        if (obj != null)
          return obj.@object;

        IHTMLEmbedElement emb = htmlElement as IHTMLEmbedElement;
        if (emb != null)
          return emb;
      }
      if (name == "handle")
        return this.superParent.IeHandle;
      if (name == "safeclass")
        return PseudoAttributes.GetSafeClass((GetAttributeValue(element, "class")) as string);

      // otherwise handle native HTML element attribute
      var value = GetTagAttribute(name);
      var val = string.IsNullOrEmpty(value) ? null : value;
      if (val == null && !WebFlavor.KnownAttributeNames.Contains(name))
      { // attribute was probably specified as wrong case; fallback to check style attribute
        var css = GetStyleAttribute(name);
        return !string.IsNullOrEmpty(css) ? css : null;
      }
      return val;
    }

    /// <inheritdoc/>
    public override void SetAttributeValue(Element element, string name, object value)
    {
      // handle tag value
      if (name == "tagvalue")
      {
        AssertArgumentType(typeof(string), value, true);
        SetTagAttribute("value", (string)value);
        if (tag == "select")
          WebFlavor.RaiseDomUiEvent(element, "onSelectChange");
        else if (tag == "input")
          WebFlavor.RaiseDomUiEvent(element, "change");

        return;
      }

      // handle inner text
      if (name == "innertext")
      {
        AssertArgumentType(typeof(string), value, true);
        SetTagAttribute("innerText", (string)value);
        return;
      }

      // handle "Selected" tag attribute
      if (name == "selected" && this.tag == "option")
      {
        if (value is string)
          value = ValueConverter.FromString((string)value, typeof(Boolean));
        else if (value == null)
        {
          value = false;
        }

        AssertArgumentType(typeof(Boolean), value);
        SetTagAttribute(name, (Boolean)value ? "True" : "False");
        WebFlavor.RaiseSelectValueChangedEvent(element, "change");
        return;
      }

      // otherwise handle native HTML element attributes
      if (value == null)
        SetTagAttribute(name, "");
      else if (value is bool)
        SetTagAttribute(name, WebPlugin.IsValuelessAttribute(WebFlavor.FixTagAttributeNameIe(tag, name)) ? ((bool)value ? "true" : "false") : ((bool)value ? name : "")); // in HTML the value of boolean attributes is equal to their name (if set to false, it is empty); valueless attributes take "true"/"false"
      else
      {
        AssertArgumentType(typeof(string), value, true);
        SetTagAttribute(name, (string)value);
      }
    }

    /// <inheritdoc/>
    public override object InvokeAction(Element element, string name, object[] args)
    {
      if (name == "getinnerhtml")
      {
        AssertArgumentTypes(new Type[0], args);
        return InnerHtml;
      }
      else if (name == "getstyle")
      {
        AssertArgumentTypes(new Type[] { typeof(string) }, args);
        return GetStyleAttribute((string)args[0]);
      }
      else if (name == "setstyle")
      {
        AssertArgumentTypes(new Type[] { typeof(string), typeof(string) }, args, new bool[] { false, true });
        SetStyleAttribute((string)args[0], args[1] as string);
        return null;
      }
      else if (name == "performclick" || name == "press")
      {
        AssertArgumentTypes(new Type[0], args);
        htmlElement.click();
        return null;
      }
      else if (name == "getdochtml")
      {
        AssertArgumentTypes(new Type[] { }, args);
        if (this.htmlElement is IHTMLFrameBase2)
        {
          mshtml.IHTMLElement documentElement = ComUtil.GetDocumentElementFromFrameElement((IHTMLFrameBase2)this.htmlElement);
          if (documentElement != null)
            return documentElement.outerHTML;
          else
            return null;
        }
        else
          return null;
      }
      else if (name == "executescript")
      {
        if (this.htmlElement is IHTMLFrameBase2)
        {
          AssertArgumentTypes(new Type[] { typeof(string) }, args);
          mshtml.IHTMLElement documentElement = ComUtil.GetDocumentElementFromFrameElement((IHTMLFrameBase2)this.htmlElement);
          return WebFlavor.ExecuteUserScript((string)args[0], (mshtml.IHTMLDocument2)documentElement.document);
        }
      }
      else if (name == "select" && this.tag == "option")
      {
        SetTagAttribute("selected", "True");
        WebFlavor.RaiseSelectValueChangedEvent(element, "change");
        return null;
      }
      else if (name == "raiseevent")
      {
        AssertArgumentTypes(new Type[] { typeof(string) }, args);
        WebFlavor.RaiseDomUiEvent(element, (string)args[0]);
        return null;
      }
      throw new NotSupportedException("The operation is not supported.");
    }

    /// <inheritdoc/>
    public override bool EnsureVisible()
    {
      try
      {
        if (!CalculateVisibility(true))
          htmlElement.scrollIntoView(true);
        return true;
      }
      catch (Exception ex)
      {
        logger.Info(() => "Failed to execute scrollIntoView(): " + ex);
        return false;
      }
    }

    /// <inheritdoc/>
    public override void Focus()
    {
      try
      {
        HtmlElement2.focus();
      }
      catch (Exception ex)
      {
        logger.Info(() => "Failed to execute focus(): " + ex);
      }
    }

    /// <inheritdoc/>
    public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
    { // deeper elements not handled here
      refineMode = FindRefineMode.None;
      return new LinkedList<FlavorElement>();
    }

    /// <inheritdoc/>
    public override LinkedList<FlavorElement> GetChildLineageFromUid(string uidValue, out UidFindResult result)
    {
      if (this.tag != "frame" && this.tag != "iframe")
      {
        result = UidFindResult.NotFound;
        return null;
      }

      // get contained document
      IHTMLFrameBase2 frame = htmlElement as IHTMLFrameBase2;
      if (frame != null)
      {
        IHTMLElement documentElement = ComUtil.GetDocumentElementFromFrameElement(frame);
        if (documentElement != null)
        {
          IHTMLDocument3 doc = documentElement.document as IHTMLDocument3;
          return WebFlavor.GetDocumentChildLineageFromUid(uidValue, doc, this.superParent, this, out result);
        }
      }

      // unable to traverse document
      result = UidFindResult.NotSupported;
      return null;
    }

    /// <inheritdoc/>
    public override bool SupportsNativePathSearch
    {
      get { return this.IsEdgeOrSaneDocumentMode && this.IsFrameElement && this.IsEdgeOrSaneDocumentMode; }
    }

    /// <inheritdoc/>
    public override IList<LinkedList<FlavorElement>> GetChildLineagesFromPath(RxPath path, int startIndex, bool findSingle, out int consumedSteps)
    {
      // get contained document
      IHTMLFrameBase2 frame = htmlElement as IHTMLFrameBase2;
      if (frame != null)
      {
        IHTMLElement documentElement = ComUtil.GetDocumentElementFromFrameElement(frame);
        if (documentElement != null)
        {
          IHTMLDocument2 doc = documentElement.document as IHTMLDocument2;
          return superParent.GetChildLineagesFromPathInternal(doc, this, path, startIndex, findSingle, out consumedSteps);
        }
      }

      // unable to traverse document
      consumedSteps = 0;
      return null;
    }

    #endregion Cached element handling

    #region FlavorElement overrides

    /// <inheritdoc/>
    public override bool IsEqual(FlavorElement flavorElem)
    {
      try
      {
        if (flavorElem == this)
          return true;

        if (this.Tag == "html") // special case: document
        {
          WebDocumentFlavorElement other_doc = flavorElem as WebDocumentFlavorElement;
          if (other_doc != null)
            return this.htmlParentDoc.url == other_doc.RootDocument.url;

          var other_we = flavorElem as WebFlavorElement;
          if (other_we != null && (other_we.Tag == "frame" || other_we.Tag == "iframe"))
          {
            IHTMLFrameBase2 frame = other_we.htmlElement as IHTMLFrameBase2;
            var container = htmlElement as IHTMLDOMNode3;
            if (container != null)
              return container.isSameNode(ComUtil.GetDocumentElementFromFrameElement(frame)
                          as IHTMLDOMNode3);
            else
              return ((ComUtil.GetDocumentElementFromFrameElement(frame).document as IHTMLDocument2).url == htmlParentDoc.url);
          }
        }

        var we = flavorElem as WebFlavorElement;
        if (we == null) // other element is of another plugin
          return false;

        if (we.Tag == this.Tag)
        {
          int sourceIndex = -1;
          int sourceIndexOther = -1;

          var myNode = htmlElement as IHTMLDOMNode3;
          if (myNode != null)
          {
            // faster, more accurate
            return myNode.isSameNode(we.htmlElement as IHTMLDOMNode3);
          }
          try
          {
            sourceIndex = htmlElement.sourceIndex;
            sourceIndexOther = we.htmlElement.sourceIndex;
          }
          catch { }

          if (sourceIndexOther == sourceIndex)
            if (we.RawBoundingRect.Equals(this.RawBoundingRect))
              if (we.parentFrameElement != null || this.parentFrameElement != null)
                if (we.parentFrameElement != null && this.parentFrameElement != null)
                  return (we.parentFrameElement.IsEqual(this.parentFrameElement));
                else
                  return false;
              else
                return true;
          else
            return false;
        }
        return false;
      }
      catch (Exception ex)
      {
        logger.Warn(() => "Unexpected error in IsEqual: " + ex);
        return false;
      }
    }

    #endregion FlavorElement overrides

    /// <summary>
    /// Invokes JavaScript function "_rx_flashinvoke" for Edge (only for Edge documents!).
    /// </summary>
    public string InvokeEdgeFlashCallFunction(string args)
    {
        return this.CallJsFunction<string>(this.htmlElement, this.htmlParentDoc, "_rx_flashinvoke", args);
    }

    internal static string ParseAttributeValueFromOuterHtml(string name, string html)
    {
      if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(html))
        return null;

      var propName1 = name.ToLowerInvariant() + "=\""; // name="value"
      int index = html.IndexOf(propName1, StringComparison.OrdinalIgnoreCase);
      if (index == -1) // not found;
      {
        // check if single quoted (e.g. <div class='tlayer' id='hintLayer'></div>)
        //  Note: IE special, Firefox converts all attr into lower case 
        var propName2 = name.ToLowerInvariant() + "='"; // name='value'
        index = html.IndexOf(propName2, StringComparison.OrdinalIgnoreCase);
      }
      if (index != -1)
      {
        index = index + propName1.Length;
        for (int i = index; i < html.Length - 1; i++)
        {// go char by char until html is not ending or attribute is not ending
          if (html[i] == '\"' || html[i] == '\'')
            if (html[i + 1] == ' ' || html[i + 1] == '>')
            {
              return html.Substring(index, i - index);
            }
        }
      }
      return null;
    }

    internal double GetZoom()
    {
      // As .LogicalXdpi returns the nicely rounded value, the real displayscale is never visible
      // so we have to calculate it from the browsers zoom and the screens physical detail level - sigh!
      try
      {
        if (IsEdgeOrSaneDocumentMode)
          return superParent.GetZoomViaJs();

        var screen = htmlParentDoc.parentWindow.screen as IHTMLScreen2;
        if (screen != null)
          return Math.Truncate(100 * (screen.deviceXDPI + 0.4) / screen.logicalXDPI) / 100;
        else
          return 1.0; // default scale - just for safety
      }
      catch (Exception ex)
      {
        logger.Warn(() => "Failed to get IHTMLScreen2 from document: " + ex);
        return 1.0; // default scale - just for safety
      }
    }


    #region Edge documents specific handling...
    public bool IsEdge => this.superParent.IsEdge;

    /// <summary>
    /// This property is true if the document for this element has been opened by Ranorexspy (and not because of cross-domain security). 
    /// </summary>
    internal bool IsEdgeOrSaneDocumentMode => this.superParent.IsEdgeOrSaneDocumentMode;

    internal bool IsFrameElement => this.Tag == "frame" || this.Tag == "iframe";

    internal string GetStyleWithJs(IHTMLElement elem, IHTMLDocument2 doc, string name)
    {
      name = name.Replace("'", "").Replace("\"", "");
      return this.CallJsFunction<string>(elem, doc, "_rx_get_elem_style", name);
    }

    internal Rectangle GetRectWithJs()
    {
      var parts = this.CallJsFunction<string>(this.htmlElement, this.htmlParentDoc, "_rx_get_elem_rect").Split(';');
      return new Rectangle(Int32.Parse(parts[0]), Int32.Parse(parts[1]), Int32.Parse(parts[2]), Int32.Parse(parts[3]));
    }

    internal T CallJsFunction<T>(IHTMLElement elem, IHTMLDocument2 doc, string func, params string[] args)
    {
      var result = CallJsFunctionInternal(elem, doc, func, args, true);
      if(result is T)
        return (T)result;
      return default(T);
    }

    internal static object CallJsFunctionInternal(object elem, IHTMLDocument2 doc, string func, object[] args, bool retry)
    {
      try
      {
        object[] myargs = new Object[args.Length + 1];
        myargs[0] = elem; // args have to passed separately, otherwise escaping is required
        Array.Copy(args, 0, myargs, 1, args.Length);
        return doc.GetType().InvokeMember(func,
                                          BindingFlags.InvokeMethod | BindingFlags.Instance,
                  null, doc, myargs); // first argument is always current element;
      }
      catch (COMException e)
      {
        if (retry && e.HResult == unchecked((int)0x80020006))
        {// helper functions not yet injected into the document
          doc.parentWindow.execScript(Js.Polyfill + Js.RxPathLib + Js.HelperLib, "JScript");
          return CallJsFunctionInternal(elem, doc, func, args, false);
        }
        else
          throw;
      }
    }

    protected override object[] GetRuntimeTokenValues()
    {
      try
      {
        if (IsEdgeOrSaneDocumentMode)
        {
          string uid = this.CallJsFunction<string>(this.htmlElement, this.HtmlParentDoc, "_rx_get_elem_token");
          return new object[] { this.tag, uid };
        }
        else
        {
          return new object[] { this.tag, RawBoundingRect };
        }
      }
      catch
      {
        // if above code fails, fallback to:
        return new object[] { tag, -1, Rectangle.Empty };
      }
    }


    bool CalculateVisibility(bool requireTotalVisibility)
    {
      try
      {
        if (tag == "map" || tag == "area")
          return true; // always visible for simplicity
        if (tag == "option" || tag == "optgroup")
          return !this.ElementRectangle.Size.IsEmpty;
        Rectangle absRect;

        if (!this.IsEdgeOrSaneDocumentMode)
        {
          IHTMLRect htmlRect = HtmlElement2.getBoundingClientRect();
          var left = htmlRect.left;
          var top = htmlRect.top;

          absRect = new Rectangle(left, top, htmlRect.right - left, htmlRect.bottom - top);
        }
        else
        {
          absRect = this.GetRectWithJs();
        }

        if (absRect.Width == 0 && absRect.Height == 0)
          return false; // not displayed at all

        bool visible = false;

        bool onScreen = (absRect.Left >= 0 || absRect.Right >= 0) && (absRect.Top >= 0 || absRect.Bottom >= 0);
        // visibility info requires relatively complicated handling of global and custom scroll offsets
        if (onScreen)
        {
          // IE special handling for Browser elements (main or frames)
          IHTMLDocument3 doc = htmlParentDoc as IHTMLDocument3;
          IHTMLElement2 rootElement = (IHTMLElement2)doc.documentElement;
          if (rootElement == null)
            return false; // root element is not available

          int maxWidth = rootElement.clientWidth;
          int maxHeight = rootElement.clientHeight;
          if (maxHeight == 0 || maxWidth == 0)
          {
            try
            { // some websites cannot be handled by standard method, so first handle #document child element (eg Ohim)
              IHTMLElement2 htmlNode = (IHTMLElement2)((IHTMLDOMChildrenCollection)((IHTMLDOMNode)rootElement).childNodes).item(1);
              maxWidth = htmlNode.clientWidth;
              maxHeight = htmlNode.clientHeight;
            }
            catch { }
            if (maxHeight == 0 || maxWidth == 0)
            { // no size found by childNode's, use HTML element's size
              IHTMLRect rect = rootElement.getBoundingClientRect();
              maxWidth = rect.right - rect.left;
              maxHeight = rect.bottom - rect.top;
            }
          }
          bool isOutsideViewportAndScrollable = false;
          if (requireTotalVisibility)
          {
            IHTMLElement parent = this.htmlElement.parentElement;
            var intersections = absRect;
            while (parent != null)
            {
              string tagName = (parent.tagName ?? "").ToLowerInvariant();
              if (tagName == "body" || tagName == "html")
                break; // finally reached the top
              string overflowValue = null;
              if (!this.IsEdgeOrSaneDocumentMode)
              {
                IHTMLCurrentStyle style = ((IHTMLElement2)parent).currentStyle;
                if (style != null)
                {
                  overflowValue = (style.getAttribute("overflow", 2) as string);
                  if (overflowValue == null)
                    overflowValue = (style.getAttribute("overflow", 0) as string);
                }
              }
              else
              {
                overflowValue = this.GetStyleWithJs(parent, parent.document as IHTMLDocument2, "overflow");
              }
              if (overflowValue != null)
              {
                if (overflowValue.StartsWith("scroll") || overflowValue == "auto")
                {
                  IHTMLRect rect = ((IHTMLElement2)parent).getBoundingClientRect();
                  var left = rect.left;
                  var top = rect.top;
                  Rectangle scroller = new Rectangle(left, top, rect.right - left, rect.bottom - top);
                  intersections.Intersect(scroller); // resize to intersection
                  isOutsideViewportAndScrollable = true;
                  if (intersections.Width < absRect.Width || intersections.Height < absRect.Height)
                  {
                    Rectangle outerV = scroller;
                    outerV.Intersect(absRect);
                    if ((outerV.Width < absRect.Width && outerV.Width < scroller.Width && absRect.Width < scroller.Width) ||
                        (outerV.Height < absRect.Height && outerV.Height < scroller.Height && absRect.Height < scroller.Height))
                    { // a scroller was not fully overlapping, but partially and the rect fits into the parent scroller
                      return false; // not visible
                    }
                  }
                }
              }
              parent = parent.parentElement;
            }
          }

          // also handle incomplete overlaps, eg on www.onvista.de (see Youtube #476... caused by 1 px border)
          maxWidth += 2;
          maxHeight += 2;

          var intersectsUpperLeftCorner = (absRect.Left <= maxWidth || absRect.Right <= maxWidth)
                                       && (absRect.Top <= maxHeight || absRect.Bottom <= maxHeight);

          if (!requireTotalVisibility)
            visible = intersectsUpperLeftCorner;
          else
          {
            bool intersectsLowerRightCorner = absRect.Left >= 0 && absRect.Right <= maxWidth && absRect.Top >= 0 && absRect.Bottom <= maxHeight;
            bool intersectsCornersOfParentScroller = maxHeight < absRect.Height || maxWidth < absRect.Width;
            if (intersectsCornersOfParentScroller || isOutsideViewportAndScrollable)
              visible = intersectsUpperLeftCorner;
            else
              visible = intersectsUpperLeftCorner && intersectsLowerRightCorner;
          }
        }

        if (!visible)
          return false; // no need to check further attributes, but might be visible in a scrollable parent

        IHTMLElement e = htmlElement;
        while (e != null)
        {
          // visibility
          string visibility = "";
          if (!this.IsEdgeOrSaneDocumentMode)
          {
            IHTMLCurrentStyle style = ((IHTMLElement2)e).currentStyle;
            if (style == null)
              break;
            visibility = style.visibility;
          }
          else
          {
            var doc = e == this.htmlElement ? this.htmlParentDoc : e.document as IHTMLDocument2;
            visibility = this.GetStyleWithJs(e, doc, "visibility");
          }
          if (visibility == "hidden")
            return false; // that is all we need to know!
          if (visibility == "visible" || visibility != "inherit")
            break; // only continue if '_inherit'_ed
          e = e.parentElement;
        }

        return true;
      }
      catch (COMException ex)
      {
        logger.Debug(() => "Failed to get element visibility: " + ex);
        return false;
      }
      catch (UnauthorizedAccessException ex)
      {
        logger.Debug(() => "Failed to get element visibility: " + ex);
        return false;
      }
      catch (Exception ex)
      {
        logger.Warn(() => "Unexpected error in Webflavorelement.Visible: " + ex);
        return false;
      } 
    } // CalculateVisibility(...)


    private string GetStyleAttribute(string name)
    {
      try
      {
        if (!this.IsEdgeOrSaneDocumentMode)
        {
          IHTMLCurrentStyle style = HtmlElement2.currentStyle;
          if (style == null)
            return null;

          //Convert between js an IE convention (e.g. background-color -> backgroundColor)
          name = Libs.WebUtil.FixStyleName(name);
          object value = style.getAttribute(name, 2); //Represents the attribute as the HTML DOM defines.
          if (value == null)
            value = style.getAttribute(name, 0); //Represents the attribute as the document author typed it.
          return value != null ? value.ToString() : null;
        }
        else
        {
          return this.GetStyleWithJs(this.htmlElement, this.htmlParentDoc, name); 
        }
      }
      catch (InvalidCastException)
      {
        return null;
      }
      catch (NotImplementedException)
      {
        // Unknown attribute name... undefined???
        return null;
      }
      catch (COMException)
      {
        return null;
      }
      catch (UnauthorizedAccessException)
      {// attribute not exists???
        return null;
      }
    }

    private void SetStyleAttribute(string name, string value)
    {
      if (this.IsEdgeOrSaneDocumentMode)
      {
        this.CallJsFunction<object>(this.htmlElement, this.htmlParentDoc, "_rx_set_elem_style", name, value);
        return;
      }

      //Convert between js an IE convention (e.g. background-color -> backgroundColor)
      name = WebUtil.FixStyleName(name);
      htmlElement.style.setAttribute(name, value, 0);
    }

    private string GetTagAttribute(string name)
    {

      if (this.IsEdgeOrSaneDocumentMode)
      {

        if (name == "checked" || name == "value" || name == "selected" || name == "hspace" || name == "vspace" || name == "size")
        {
            // this is one of the few properties that differ in Firefox or Edge from getAttribute 
            // --> and they are used for Ranorex searchability
            if (name == "value" &&
                this.tag != "button" && this.tag != "input" && this.tag != "li" && this.tag != "param"
                && this.tag != "progress" && this.tag != "meter" && this.tag != "textarea" && this.tag != "option")
              return null;

            try
            {// first try Ranorex special provided values... 
              var result = this.htmlElement.GetType().InvokeMember(name, BindingFlags.Instance | BindingFlags.GetProperty, null, this.htmlElement, new Object[0]);
              if (result is bool)
              {
                var bval = (bool)result;
                return bval ? "True" : "False";
              }
              else if (result is double) // lis where e.g. val (100.23213312) is e.g. (100.232), exactly like the maximum is shown in FF
                return ((double)result).ToString(CultureInfo.InvariantCulture);
              else if (result is int)
                return ((int)result).ToString(CultureInfo.InvariantCulture);
              else
                return result as string;
            }
            catch (COMException)
            {
              return null; //Looks like Firefox does not provide this attribute for some elements (eg HTMLLIElement: value missing) -> same as Chrome/HTMLUnit
            }
          }
      }


      if (this.IsEdgeOrSaneDocumentMode)
      { // JSHandling
        if (!WebPlugin.IsValuelessAttribute(name))
          return this.CallJsFunction<string>(this.htmlElement, this.htmlParentDoc, "_rx_get_attr", name);
        else
          return this.CallJsFunction<string>(this.htmlElement, this.htmlParentDoc, "_rx_get_attr_vl", name);   // special handling for 'checked' attribute
      } // JSHandling--


      //Fix tag attribute names that do not match html interface (ie case sensitive or special form-of interface name).
      name = WebFlavor.FixTagAttributeNameIe(tag, name);

      try
      {
        if (name.StartsWith("on") || name == "placeholder")
        {
          //Using outer html, as it is seems more stable than using attachEvent (infos about events are still obtainable).
          var outerHtml = htmlElement.outerHTML;
          return ParseAttributeValueFromOuterHtml(name, outerHtml);
        }

        //Read all tag attribute values (specified or not) as raw strings (use 0 as param).
        object res = htmlElement.getAttribute(name, 0);
        if (name == "id" && !(res is string))
        { //special case, id can be attribute or property
          return htmlElement.id;
        }
        else if (name == "value" && tag == "select" && (res == null || res.ToString() == "") )
        {
          res = htmlElement.GetType().InvokeMember("value", BindingFlags.Instance | BindingFlags.GetProperty, null, htmlElement, new object[0]);
        }
        else if(name == "maxlength" && tag == "textarea" && (res == null || res.ToString() == "") )
        {
          res = htmlElement.GetType().InvokeMember("maxLength", BindingFlags.Instance | BindingFlags.GetProperty, null, htmlElement, new object[0]);
        }
        return res != null ? res.ToString() : null;
      }
      catch (InvalidCastException)
      {
        return null; //ok, value not exists
      }
      catch (NotImplementedException)
      {
        // Unknown attribute name... undefined???
        return null;
      }
      catch (COMException)
      {
        return null; //ok, value not exists
      }
      catch (UnauthorizedAccessException)
      {// attribute not exists???
        return null;
      }
    }

    private void SetTagAttribute(string name, string value)
    {
      // Find the correct name - ignore case.
      name = WebFlavor.FixTagAttributeNameIe(tag, name);
      if (WebPlugin.IsValuelessAttribute(name))
      {
        if (this.IsEdgeOrSaneDocumentMode)
        {
          this.CallJsFunction<string>(this.htmlElement, this.htmlParentDoc, "_rx_set_attr_vl", name, value.ToLowerInvariant());
        }
        else
        {// IE
          htmlElement.setAttribute(name, value.ToLowerInvariant() == "true" ? name : "", 0);
        }
      }
      else if (name == "value" && tag == "select")
      {
        WebFlavor.SetSelectValue(htmlElement, value, this.IsEdgeOrSaneDocumentMode);
      }
      // JS Handling 
      else if (this.IsEdgeOrSaneDocumentMode && name == "innerText")
      {
        this.CallJsFunction<string>(this.htmlElement, this.htmlParentDoc, "_rx_set_innertext", value);
      }
      // JS Handling --
      else
      {
        htmlElement.setAttribute(name, value, 0);
      }
    }

    #endregion //Edge documents...
  }
}
