/*
 * Registers the web plugin with the element engine and adjusts how much weight three web element
 * attributes get when an element is identified. The base constructor receives the whole static
 * description: capabilities with their actions and attributes, one flavor, five lineage glue
 * rules, name-to-type pairs and five configuration switches. Initialize then attaches handlers to
 * the id, innertext and tagname attributes of the generic web element and fills a static set of
 * valueless attribute names. The id handler can drop an id's weight to 0 when the id is blank,
 * matches a fixed pattern, or is judged dynamic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Ranorex.Core;
using static Ranorex.Core.Configuration;

namespace Ranorex.Plugin
{
    /// <summary>
    /// FlavorPlugin subclass whose configuration all goes through the base constructor call. Its
    /// own behavior is Initialize plus static weight handlers, and they share the two static fields
    /// below and the thread-static guard flag. The helpers are static and keep no per-instance
    /// state; they act only on the element carried by each event. In the name-to-type list, keys
    /// use the same spelling as the capability names declared above, for example "ATag" paired with
    /// typeof(ATag), so a new capability needs a matching entry under the same name.
    /// </summary>
    public class WebPlugin : FlavorPlugin
    {
        /// <summary>
        /// Attribute names that count as valueless. The set uses OrdinalIgnoreCase, so "Disabled"
        /// and "disabled" are the same entry. It starts empty and is filled only by Initialize, so
        /// before that IsValuelessAttribute returns false for every name. The field is static, so
        /// every plugin instance shares one set. HashSet.Add ignores a name that is already
        /// present, so running Initialize again leaves the contents unchanged.
        /// </summary>
        private static readonly HashSet<string> valuelessAttributes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Patterns for id values that SetWeightOnFilteredValues rejects. Both are anchored with ^
        /// and $, so the whole value must match. "ms__id42" and "_win_bind7" match. "ms__id" does
        /// not, because at least one digit is required, and "xms__id1" does not, because of the
        /// leading character. In .NET, $ also matches before one trailing newline, so "ms__id42\n"
        /// still matches. The compiled regexes are built once when the class initializes, and Regex
        /// instances can be used for matching from several threads at once.
        /// </summary>
        private static readonly Regex[] filteredValues = new Regex[] {
            new Regex(@"^ms__id[0-9]+$", RegexOptions.Compiled),
            new Regex(@"^_win_bind[0-9]+$", RegexOptions.Compiled)
        };

        /// <summary>
        /// Passes the plugin's full static description to FlavorPlugin, and the empty body does no
        /// further work. The arguments are: the name "Web", two descriptive strings, the capability
        /// list, WebFlavor.Instance as the only flavor, five lineage glue rules, the name-to-type
        /// pairs, and five configuration parameters that all default to true. Some Capability calls
        /// end with one or two lowercase names, such as "alt" and "src" for ImgTag or "id" and
        /// "innertext" for WebElement. Each such name is an attribute declared by that same
        /// capability, so renaming the attribute means updating the trailing name too.
        /// </summary>
        public WebPlugin()
            : base("Web",
                   "A plugin for the Internet Explorer DOM.",
                   "http://www.vendor.example",
                   new List<Capability>
                   {
                       new Capability("WebElement",
                                      "Tag",
                                      "The element represents a web element (tag) inside of a web document DOM.",
                                      WebCapIcons.WebElement,
                                      false,
                                      new List<ActionDescriptor>
                                      {
                                          new ActionDescriptor("GetInnerHtml",
                                                               "Retrieves the inner HTML (including markup) of the web element.",
                                                               new ActionDescriptor.Argument("returns", typeof(string), "The inner HTML.")),
                                          new ActionDescriptor("GetStyle",
                                                               "Retrieves a CSS style attribute from an element (by name).",
                                                               new ActionDescriptor.Argument("returns", typeof(string), "The value of the CSS style attribute."),
                                                               new ActionDescriptor.Argument("name", typeof(string), "The name of the style.")),
                                          new ActionDescriptor("SetStyle",
                                                               "Sets a CSS style attribute of an element (by name).",
                                                               null,
                                                               new ActionDescriptor.Argument("name", typeof(string), "The name of the style."),
                                                               new ActionDescriptor.Argument("value", typeof(string), "The value to set the style to.")),
                                          new ActionDescriptor("PerformClick",
                                                               "Performs a click on the web element without using the mouse."),
                                          new ActionDescriptor("RaiseEvent",
                                                               "Raises an event on the web element (by name).",
                                                               null,
                                                               new ActionDescriptor.Argument("name", typeof(string), "The name of the event."))
                                       },
                                       new List<AttributeDescriptor>
                                       {
                                           new AttributeDescriptor("TagName", "The name of the HTML tag the webelement represents.", typeof(string), 1),
                                           new AttributeDescriptor("TagValue", "The contents of the tag value attribute.", typeof(string), 1, false, -1),
                                           new AttributeDescriptor("InnerText", "The inner text (without markup) of the web element.", typeof(string), 140, false, -1),
                                           new AttributeDescriptor("Id", "A unique id for the element.", typeof(string), 200, false),
                                           new AttributeDescriptor("Class", "The CSS class names of the element.", typeof(string), 90, false),
                                           new AttributeDescriptor("SafeClass", "The filtered and normalized CSS class names of the element.", typeof(string), 99, false),
                                           new AttributeDescriptor("ContentEditable", "Specifies if the user is allowed to edit the content or not.", typeof(string), 0, false),
                                           new AttributeDescriptor("ContextMenu", "Specifies the context menu for an element.", typeof(string), 89, false),
                                           new AttributeDescriptor("Draggable", "Specifies whether or not a user is allowed to drag an element.", typeof(string), 1, false),
                                           new AttributeDescriptor("Hidden", "Specifies that the element is not relevant. Hidden elements are not displayed.", typeof(string), 1, false),
                                       },
                                       "id", "innertext"),
                       new Capability("WebDocument",
                                      "Dom",
                                      "The element represents a web document opened as a browser tab or embedded in another application.",
                                      WebCapIcons.WebDocument,
                                      true,
                                      new List<ActionDescriptor>
                                      {
                                          new ActionDescriptor("GetHtml",
                                                               "Retrieves the HTML source text of the web document.",
                                                               new ActionDescriptor.Argument("returns", typeof(string), "The HTML source text.")),
                                          new ActionDescriptor("ExecuteScript",
                                                               "Executes javascript code inside the web document.",
                                                               new ActionDescriptor.Argument("returns", typeof(string), "The JS return statement expression result."),
                                                               new ActionDescriptor.Argument("code", typeof(string), "The javascript code chunk.")),
                                          new ActionDescriptor("Close",
                                                               "Closes the browser window or tab.")
                                      },
                                      new List<AttributeDescriptor>
                                      {
                                          new AttributeDescriptor("PageUrl", "The url of the web document.", typeof(string), 100, false),
                                          new AttributeDescriptor("State", "The current load state of the web document (invalid, loading, loaded, interactive, complete).", typeof(string), 5),
                                          new AttributeDescriptor("FullScreen", "True if the browser is in full screen mode.", typeof(bool), 9, false),
                                          new AttributeDescriptor("Browser", "The browser form that this document is shown in.", typeof(Form), 9),
                                          new AttributeDescriptor("BrowserName", "The name of the browser that this document is shown in.", typeof(string), 101),
                                          new AttributeDescriptor("BrowserVersion", "The version of the browser that this document is shown in.", typeof(string), 99),
                                          new AttributeDescriptor("Domain", "The domain name part of the PageUrl.", typeof(string), 125),
                                          new AttributeDescriptor("Path", "The path part of the PageUrl.", typeof(string), 105),
                                          new AttributeDescriptor("Page", "The page part of the PageUrl.", typeof(string), 110),
                                          new AttributeDescriptor("ProcessId", "The process id of the browser window.", typeof(string), 9)
                                      },
                                      null, null),
                       new Capability("ATag", "A","The HTML 'a' tag.",WebCapIcons.WebElement_Anchor,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1),new AttributeDescriptor("Name", "The 'name' attribute of the element.", typeof(string), 60, false),new AttributeDescriptor("Href", "The 'href' attribute of the element.", typeof(string), 120, false, -1),new AttributeDescriptor("Target", "The 'target' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Type", "The 'type' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Rel", "The 'rel' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Rev", "The 'rev' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Tabindex", "The 'tabindex' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Media", "The 'media' attribute of the element.", typeof(string), 105, false),new AttributeDescriptor("Ping", "The 'ping' attribute of the element.", typeof(string), 105, false)},"title",null),
                       new Capability("AbbrTag", "Abbr","The HTML 'abbr' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 190, false, -1)}),
                       new Capability("AcronymTag", "Acronym","The HTML 'acronym' tag.",WebCapIcons.WebElement,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 190, false, -1)}),
                       new Capability("AddressTag", "Address","The HTML 'address' tag.",WebCapIcons.WebElement,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 190, false, -1)}),
                       new Capability("AlertBox", "AlertBox","The JavaScript alert box.",WebCapIcons.WebElement,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 190, false, -1)}),
                       new Capability("AppletTag", "Applet","The HTML 'applet' tag.",WebCapIcons.WebElement_RichContent,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 190, false, -1),new AttributeDescriptor("Name", "The 'name' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Alt", "The 'alt' attribute of the element.", typeof(string), 40, false),new AttributeDescriptor("Object", "The 'object' attribute of the element.", typeof(string), 30, false),new AttributeDescriptor("Code", "The 'code' attribute of the element.", typeof(string), 20, false),new AttributeDescriptor("Codebase", "The 'codebase' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Archive", "The 'archive' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Width", "The 'width' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Height", "The 'height' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("AreaTag", "Area","The HTML 'area' tag.",WebCapIcons.WebElement,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Alt", "The 'alt' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Coords", "The 'coords' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Tabindex", "The 'tabindex' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Shape", "The 'shape' attribute of the element.", typeof(string), 40, false),new AttributeDescriptor("Target", "The 'target' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("HrefLang", "The 'hreflang' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("Media", "The 'media' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("Ping", "The 'ping' attribute of the element.", typeof(string), 100, false),new AttributeDescriptor("Rel", "The 'rel' attribute of the element.", typeof(string), 100, false),new AttributeDescriptor("Type", "The 'type' attribute of the element.", typeof(string), 100, false)},"title",null),
                       new Capability("BTag", "B","The HTML 'b' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("BaseTag", "Base","The HTML 'base' tag.",WebCapIcons.WebElement_Meta,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Href", "The 'href' attribute of the element.", typeof(string), 200, false, -1),new AttributeDescriptor("Target", "The 'target' attribute of the element.", typeof(string), 190, false)}),
                       new Capability("BaseFontTag", "Basefont","The HTML 'basefont' tag.",WebCapIcons.WebElement_Meta,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Face", "The 'face' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Size", "The 'size' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Color", "The 'color' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("BdoTag", "Bdo","The HTML 'bdo' tag.",WebCapIcons.WebElement,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 190, false, -1)}),
                       new Capability("BigTag", "Big","The HTML 'big' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 190, false, -1)}),
                       new Capability("BlockQuoteTag", "Blockquote","The HTML 'blockquote' tag.",WebCapIcons.WebElement_TextContent,true,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Cite", "The 'cite' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("BodyTag", "Body","The HTML 'body' tag.",WebCapIcons.WebElement,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("BrTag", "Br","The HTML 'br' tag.",WebCapIcons.WebElement,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Clear", "The 'clear' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("ButtonTag", "Button","The HTML 'button' tag.",WebCapIcons.WebElement_Input,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Value", "The 'value' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 170, false, -1),new AttributeDescriptor("Name", "The 'name' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Type", "The 'type' attribute of the element.", typeof(string), 40, false),new AttributeDescriptor("AutoFocus", "The 'autofocus' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("Disabled", "The 'disabled' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("FormAction", "The 'formaction' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("FormEncType", "The 'formenctype' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("FormMethod", "The 'formmethod' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("FormNoValidate", "The 'formnovalidate' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("FormTarget", "The 'formtarget' attribute of the element.", typeof(string), 9, false)}),
                       new Capability("CaptionTag", "Caption","The HTML 'caption' tag.",WebCapIcons.WebElement_TextContent,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("CenterTag", "Center","The HTML 'center' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("CiteTag", "Cite","The HTML 'cite' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("CodeTag", "Code","The HTML 'code' tag.",WebCapIcons.WebElement_TextContent,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("ColTag", "Col","The HTML 'col' tag.",WebCapIcons.WebElement_Containers,true,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Width", "The 'width' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Valign", "The 'valign' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Span", "The 'span' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("ColGroupTag", "Colgroup","The HTML 'colgroup' tag.",WebCapIcons.WebElement_Containers,true,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Width", "The 'width' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Valign", "The 'valign' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("DdTag", "Dd","The HTML 'dd' tag.",WebCapIcons.WebElement_ListItems,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("DelTag", "Del","The HTML 'del' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Cite", "The 'cite' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Datetime", "The 'datetime' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("DfnTag", "Dfn","The HTML 'dfn' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("DirTag", "Dir","The HTML 'dir' tag.",WebCapIcons.WebElement_Containers,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("DivTag", "Div","The HTML 'div' tag.",WebCapIcons.WebElement_Containers,true,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("DlTag", "Dl","The HTML 'dl' tag.",WebCapIcons.WebElement_Lists,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("DtTag", "Dt","The HTML 'dt' tag.",WebCapIcons.WebElement_ListItems,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("EmTag", "Em","The HTML 'em' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("EmbedTag", "Embed","The HTML 'embed' tag.",WebCapIcons.WebElement_RichContent,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Name", "The 'name' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Src", "The 'src' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Href", "The 'href' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Width", "The 'width' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Height", "The 'height' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Pluginurl", "The 'pluginurl' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Pluginspage", "The 'pluginspage' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Autostart", "The 'autostart' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Loop", "The 'loop' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Playcount", "The 'playcount' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("FieldSetTag", "Fieldset","The HTML 'fieldset' tag.",WebCapIcons.WebElement_Containers,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Disabled", "The 'disabled' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("Name", "The 'name' attribute of the element.", typeof(string), 150, false)}),
                       new Capability("FontTag", "Font","The HTML 'font' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Face", "The 'face' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Size", "The 'size' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Color", "The 'color' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("FormTag", "Form","The HTML 'form' tag.",WebCapIcons.WebElement_Form,true,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Name", "The 'name' attribute of the element.", typeof(string), 170, false),new AttributeDescriptor("Action", "The 'action' attribute of the element.", typeof(string), 150, false),new AttributeDescriptor("Method", "The 'method' attribute of the element.", typeof(string), 135, false),new AttributeDescriptor("Enctype", "The 'enctype' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Target", "The 'target' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("AutoComplete", "The 'autocomplete' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("NoValidate", "The 'novalidate' attribute of the element.", typeof(string), 9, false)},"name",null),
                       new Capability("FrameTag", "Frame","The HTML 'frame' tag.",WebCapIcons.WebElement_Frames,true,new List<ActionDescriptor>{new ActionDescriptor("GetDocHtml","Retrieves the HTML source text of the frame web document.",new ActionDescriptor.Argument("returns", typeof(string), "The HTML source text.")),new ActionDescriptor("ExecuteScript", "Executes javascript code inside the iframe content web document.",new ActionDescriptor.Argument("returns", typeof(string), "The JS return statement expression result."),new ActionDescriptor.Argument("code", typeof(string), "The javascript code chunk."))},new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Name", "The 'name' attribute of the element.", typeof(string), 170, false),new AttributeDescriptor("Frameborder", "The 'frameborder' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Longdesc", "The 'longdesc' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Scrolling", "The 'scrolling' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Src", "The 'src' attribute of the element.", typeof(string), 120, false)},"name",null),
                       new Capability("FramesetTag", "Frameset","The HTML 'frameset' tag.",WebCapIcons.WebElement_Frames,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Cols", "The 'cols' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Rows", "The 'rows' attribute of the element.", typeof(string), 5, false)},"title",null),
                       new Capability("H1Tag", "H1","The HTML 'h1' tag.",WebCapIcons.WebElement_Headers,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 50, false)}),
                       new Capability("H2Tag", "H2","The HTML 'h2' tag.",WebCapIcons.WebElement_Headers,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("H3Tag", "H3","The HTML 'h3' tag.",WebCapIcons.WebElement_Headers,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("H4Tag", "H4","The HTML 'h4' tag.",WebCapIcons.WebElement_Headers,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("H5Tag", "H5","The HTML 'h5' tag.",WebCapIcons.WebElement_Headers,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("H6Tag", "H6","The HTML 'h6' tag.",WebCapIcons.WebElement_Headers,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("HeadTag", "Head","The HTML 'head' tag.",WebCapIcons.WebElement_Meta,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Profile", "The 'profile' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("HrTag", "hr","The HTML 'hr' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Size", "The 'size' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Width", "The 'width' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("IHtmlTag", "Html","The HTML 'html' tag.",WebCapIcons.WebElement,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Version", "The 'version' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("ITag", "I","The HTML 'i' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("IFrameTag", "IFrame","The HTML 'iframe' tag.",WebCapIcons.WebElement_Frames,true,new List<ActionDescriptor>{new ActionDescriptor("GetDocHtml","Retrieves the HTML source text of the iframe content web document.",new ActionDescriptor.Argument("returns", typeof(string), "The HTML source text.")),new ActionDescriptor("ExecuteScript", "Executes javascript code inside the iframe content web document.",new ActionDescriptor.Argument("returns", typeof(string), "The JS return statement expression result."),new ActionDescriptor.Argument("code", typeof(string), "The javascript code chunk."))},new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Name", "The 'name' attribute of the element.", typeof(string), 170, false),new AttributeDescriptor("Src", "The 'src' attribute of the element.", typeof(string), 150, false),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Frameborder", "The 'frameborder' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Width", "The 'width' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Height", "The 'height' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Marginwidth", "The 'marginwidth' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Marginheight", "The 'marginheight' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Scrolling", "The 'scrolling' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("SandBox", "The 'sandbox' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("Seamless", "The 'seamless' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("SrcDoc", "The 'srcdoc' attribute of the element.", typeof(string), 9, false)},"name",null),
                       new Capability("ImgTag", "Img","The HTML 'img' tag.",WebCapIcons.WebElement_Images,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Alt", "The 'alt' attribute of the element.", typeof(string), 170, false, -1),new AttributeDescriptor("Name", "The 'name' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Src", "The 'src' attribute of the element.", typeof(string), 140, false),new AttributeDescriptor("Usemap", "The 'usemap' attribute of the element.", typeof(string), 130, false),new AttributeDescriptor("Width", "The 'width' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Height", "The 'height' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Border", "The 'border' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Hspace", "The 'hspace' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Vspace", "The 'vspace' attribute of the element.", typeof(string), 5, false)},"alt","src"),
                       new Capability("InputTag", "Input","The HTML 'input' tag.",WebCapIcons.WebElement_Input,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Name", "The 'name' attribute of the element.", typeof(string), 170, false),new AttributeDescriptor("Type", "The 'type' attribute of the element.", typeof(string), 160, false),new AttributeDescriptor("Src", "The 'src' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Value", "The 'value' attribute of the element.", typeof(string), 130, false, -1),new AttributeDescriptor("Checked", "The 'checked' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Maxlength", "The 'maxlength' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Accept", "The 'accept' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Alt", "The 'alt' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Size", "The 'size' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Tabindex", "The 'tabindex' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("AutoComplete", "The 'autocomplete' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("AutoFocus", "The 'autofocus' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("Disabled", "The 'disabled' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("FormAction", "The 'formaction' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("FormEncType", "The 'formenctype' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("FormMethod", "The 'formmethod' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("FormNoValidate", "The 'formnovalidate' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("FormTarget", "The 'formtarget' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("Height", "The 'height' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("List", "The 'list' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("Max", "The 'max' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("Min", "The 'min' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("Multiple", "The 'multiple' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("Pattern", "The 'pattern' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("Placeholder", "The 'placeholder' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("Required", "The 'required' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("Step", "The 'step' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("Width", "The 'width' attribute of the element.", typeof(string), 9, false)},"name","value"),
                       new Capability("InsTag", "Ins","The HTML 'ins' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Cite", "The 'cite' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Datetime", "The 'datetime' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("IsIndexTag", "IsIndex","The HTML 'isindex' tag.",WebCapIcons.WebElement,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Prompt", "The 'prompt' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("KbdTag", "Kbd","The HTML 'kbd' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("LabelTag", "Label","The HTML 'label' tag.",WebCapIcons.WebElement_TextContent,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("For", "The 'for' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("LegendTag", "Legend","The HTML 'legend' tag.",WebCapIcons.WebElement,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("LiTag", "Li","The HTML 'li' tag.",WebCapIcons.WebElement_ListItems,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Type", "The 'type' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Value", "The 'value' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("LinkTag", "Link","The HTML 'link' tag.",WebCapIcons.WebElement_Meta,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Href", "The 'href' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Media", "The 'media' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Rel", "The 'rel' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Rev", "The 'rev' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Type", "The 'type' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Target", "The 'target' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Charset", "The 'charset' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Sizes", "The 'sizes' attribute of the element.", typeof(string), 9, false)}),
                       new Capability("MapTag", "Map","The HTML 'map' tag.",WebCapIcons.WebElement_Images,true,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Name", "The 'name' attribute of the element.", typeof(string), 160, false)},"name",null),
                       new Capability("MenuTag", "Menu","The HTML 'menu' tag.",WebCapIcons.WebElement_Containers,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Label", "The 'label' attribute of the element.", typeof(string), 150, false),new AttributeDescriptor("Type", "The 'type' attribute of the element.", typeof(string), 100, false)}),
                       new Capability("MetaTag", "Meta","The HTML 'meta' tag.",WebCapIcons.WebElement_Meta,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Name", "The 'name' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Content", "The 'content' attribute of the element.", typeof(string), 40, false),new AttributeDescriptor("Http-equiv", "The 'http-equiv' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Scheme", "The 'scheme' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("CharSet", "The 'charset' attribute of the element.", typeof(string), 9, false)}),
                       new Capability("NoFramesTag", "NoFrames","The HTML 'noframes' tag.",WebCapIcons.WebElement,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("NoScriptTag", "NoScript","The HTML 'noscript' tag.",WebCapIcons.WebElement,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("ObjectTag", "Object","The HTML 'object' tag.",WebCapIcons.WebElement_RichContent,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Name", "The 'name' attribute of the element.", typeof(string), 170, false),new AttributeDescriptor("Classid", "The 'classid' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Codebase", "The 'codebase' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Codetype", "The 'codetype' attribute of the element.", typeof(string), 30, false),new AttributeDescriptor("Type", "The 'type' attribute of the element.", typeof(string), 120, false),new AttributeDescriptor("Data", "The 'data' attribute of the element.", typeof(string), 110, false, -1),new AttributeDescriptor("Archive", "The 'archive' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Width", "The 'width' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Height", "The 'height' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Standby", "The 'standby' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Hspace", "The 'hspace' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Vspace", "The 'vspace' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("OlTag", "Ol","The HTML 'ol' tag.",WebCapIcons.WebElement_Lists,true,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Type", "The 'type' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Start", "The 'start' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Reversed", "The 'reversed' attribute of the element.", typeof(string), 9, false)}),
                       new Capability("OptGroupTag", "OptGroup","The HTML 'optgroup' tag.",WebCapIcons.WebElement_Input,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Label", "The 'label' attribute of the element.", typeof(string), 100, false)}),
                       new Capability("OptionTag", "Option","The HTML 'option' tag.",WebCapIcons.WebElement_Input,false,new List<ActionDescriptor>{new ActionDescriptor("Select","Selects the option tag and raises a change event.",null)},new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Label", "The 'label' attribute of the element.", typeof(string), 40, false),new AttributeDescriptor("Value", "The 'value' attribute of the element.", typeof(string), 150, false, -1)},"value",null),
                       new Capability("PTag", "P","The HTML 'p' tag.",WebCapIcons.WebElement_Containers,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("ParamTag", "param","The HTML 'param' tag.",WebCapIcons.WebElement_Meta,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Name", "The 'name' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Type", "The 'type' attribute of the element.", typeof(string), 40, false),new AttributeDescriptor("Valuetype", "The 'valuetype' attribute of the element.", typeof(string), 30, false),new AttributeDescriptor("Value", "The 'value' attribute of the element.", typeof(string), 5, false)},"value","value"),
                       new Capability("PreTag", "Pre","The HTML 'pre' tag.",WebCapIcons.WebElement_TextContent,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Width", "The 'width' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("QTag", "Q","The HTML 'q' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Cite", "The 'cite' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("STag", "S","The HTML 's' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("SampTag", "Samp","The HTML 'samp' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("ScriptTag", "Script","The HTML 'script' tag.",WebCapIcons.WebElement_Meta,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("For", "The 'for' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Type", "The 'type' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Src", "The 'src' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Language", "The 'language' attribute of the element.", typeof(string), 40, false),new AttributeDescriptor("Event", "The 'event' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Async", "The 'async' attribute of the element.", typeof(string), 9, false)}),
                       new Capability("SelectTag", "Select","The HTML 'select' tag.",WebCapIcons.WebElement_Input,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Name", "The 'name' attribute of the element.", typeof(string), 170, false),new AttributeDescriptor("Size", "The 'size' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Tabindex", "The 'tabindex' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("AutoFocus", "The 'autofocus' attribute of the element.", typeof(string), 9, false)}),
                       new Capability("SmallTag", "Small","The HTML 'small' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("SpanTag", "Span","The HTML 'span' tag.",WebCapIcons.WebElement_TextContent,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("StrikeTag", "Strike","The HTML 'strike' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("StrongTag", "Strong","The HTML 'strong' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("StyleTag", "Style","The HTML 'style' tag.",WebCapIcons.WebElement_Meta,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 190, false, -1),new AttributeDescriptor("Type", "The 'type' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Media", "The 'media' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Scoped", "The 'scoped' attribute of the element.", typeof(string), 9, false)}),
                       new Capability("SubTag", "Sub","The HTML 'sub' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("SupTag", "Sup","The HTML 'sup' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("TableTag", "Table","The HTML 'table' tag.",WebCapIcons.WebElement_Table,true,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Frame", "The 'frame' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Rules", "The 'rules' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Border", "The 'border' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Width", "The 'width' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Cellpadding", "The 'cellpadding' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Cellspacing", "The 'cellspacing' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Summary", "The 'summary' attribute of the element.", typeof(string), 50, false)}),
                       new Capability("TBodyTag", "TBody","The HTML 'tbody' tag.",WebCapIcons.WebElement_Containers,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Valign", "The 'valign' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("TdTag", "TD","The HTML 'td' tag.",WebCapIcons.WebElement_TableCell,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Abbr", "The 'abbr' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Axis", "The 'axis' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Colspan", "The 'colspan' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Headrs", "The 'headrs' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Height", "The 'height' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Rowspan", "The 'rowspan' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Scope", "The 'scope' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Valign", "The 'valign' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Width", "The 'width' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("TextAreaTag", "TextArea","The HTML 'textarea' tag.",WebCapIcons.WebElement_TextContent,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Name", "The 'name' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Cols", "The 'cols' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Rows", "The 'rows' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Tabindex", "The 'tabindex' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("AutoFocus", "The 'autofocus' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("MaxLength", "The 'maxlength' attribute of the element.", typeof(string), 9, false),new AttributeDescriptor("Placeholder", "The 'placeholder' attribute of the element.", typeof(string), 100, false),new AttributeDescriptor("Required", "The 'required' attribute of the element.", typeof(string), 100, false),new AttributeDescriptor("Wrap", "The 'wrap' attribute of the element.", typeof(string), 100, false)}),
                       new Capability("TFootTag", "TFoot","The HTML 'tfoot' tag.",WebCapIcons.WebElement_Containers,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Valign", "The 'valign' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("ThTag", "TH","The HTML 'th' tag.",WebCapIcons.WebElement_TableCell,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Abbr", "The 'abbr' attribute of the element.", typeof(string), 40, false),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Axis", "The 'axis' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Colspan", "The 'colspan' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Headers", "The 'headers' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Height", "The 'height' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Rowspan", "The 'rowspan' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Scope", "The 'scope' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Valign", "The 'valign' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Width", "The 'width' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("THeadTag", "THead","The HTML 'thead' tag.",WebCapIcons.WebElement_Containers,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 50, false),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Valign", "The 'valign' attribute of the element.", typeof(string), 5, false)}),
                       new Capability("TitleTag", "Title","The HTML 'title' tag.",WebCapIcons.WebElement_Meta,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>()),
                       new Capability("TrTag", "TR","The HTML 'tr' tag.",WebCapIcons.WebElement_TableRow,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Align", "The 'align' attribute of the element.", typeof(string), 5, false),new AttributeDescriptor("Valign", "The 'valign' attribute of the element.", typeof(string), 5, false)},"title",null),
                       new Capability("TtTag", "TT","The HTML 'tt' tag.",WebCapIcons.WebElement,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("UTag", "U","The HTML 'u' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("UlTag", "Ul","The HTML 'ul' tag.",WebCapIcons.WebElement_Lists,true,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1),new AttributeDescriptor("Type", "The 'type' attribute of the element.", typeof(string), 50, false)}),
                       new Capability("VarTag", "Var","The HTML 'var' tag.",WebCapIcons.WebElement_TextFormat,false,new List<ActionDescriptor>(),new List<AttributeDescriptor>{new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 180, false, -1)}),
                       new Capability("ArticleTag", "Article", "The HTML5 'article' tag.", WebCapIcons.WebElement_Containers, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1) }, "title") ,
                       new Capability("AsideTag", "Aside", "The HTML5 'aside' tag.", WebCapIcons.WebElement_Containers, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1) }, "title") ,
                       new Capability("AudioTag", "Audio", "The HTML5 'audio' tag.", WebCapIcons.WebElement_RichContent, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1), new AttributeDescriptor("Autoplay", "The 'autoplay' attribute of the element.", typeof(string), 9, false), new AttributeDescriptor("Controls", "The 'controls' attribute of the element.", typeof(string), 9, false), new AttributeDescriptor("Loop", "The 'loop' attribute of the element.", typeof(string), 9, false), new AttributeDescriptor("Preload", "The 'preload' attribute of the element.", typeof(string), 9, false), new AttributeDescriptor("Src", "The 'src' attribute of the element.", typeof(string), 100, false) }, "title") ,
                       new Capability("CanvasTag", "Canvas", "The HTML5 'canvas' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1), new AttributeDescriptor("Width", "The 'width' attribute of the element.", typeof(string), 5, false), new AttributeDescriptor("Height", "The 'height' attribute of the element.", typeof(string), 5, false) }, "title") ,
                       new Capability("CommandTag", "Command", "The HTML5 'command' tag.", WebCapIcons.WebElement, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1), new AttributeDescriptor("Checked", "The 'checked' attribute of the element.", typeof(string), 5, false), new AttributeDescriptor("Disabled", "The 'disabled' attribute of the element.", typeof(string), 5, false), new AttributeDescriptor("Icon", "The 'icon' attribute of the element.", typeof(string), 100, false), new AttributeDescriptor("Label", "The 'label' attribute of the element.", typeof(string), 150, false), new AttributeDescriptor("RadioGroup", "The 'radiogroup' attribute of the element.", typeof(string), 40, false), new AttributeDescriptor("Type", "The 'type' attribute of the element.", typeof(string), 100, false) }, "title") ,
                       new Capability("DataListTag", "DataList", "The HTML5 'datalist' tag.", WebCapIcons.WebElement_Lists, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1) }, "title") ,
                       new Capability("DetailsTag", "Details", "The HTML5 'details' tag.", WebCapIcons.WebElement, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1), new AttributeDescriptor("Open", "The 'open' attribute of the element.", typeof(string), 5, false) }, "title") ,
                       new Capability("FigureTag", "Figure", "The HTML5 'figure' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1) }, "title") ,
                       new Capability("FigCaptionTag", "FigCaption", "The HTML5 'figcaption' tag.", WebCapIcons.WebElement_TextContent, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1) }, "title") ,
                       new Capability("FooterTag", "Footer", "The HTML5 'footer' tag.", WebCapIcons.WebElement_Headers, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1) }, "title") ,
                       new Capability("HeaderTag", "Header", "The HTML5 'header' tag.", WebCapIcons.WebElement_Headers, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1) }, "title") ,
                       new Capability("HGroupTag", "HGroup", "The HTML5 'hgroup' tag.", WebCapIcons.WebElement_Containers, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1) }, "title") ,
                       new Capability("KeyGenTag", "KeyGen", "The HTML5 'keygen' tag.", WebCapIcons.WebElement, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1), new AttributeDescriptor("AutoFocus", "The 'autofocus' attribute of the element.", typeof(string), 5, false), new AttributeDescriptor("Challenge", "The 'challenge' attribute of the element.", typeof(string), 5, false), new AttributeDescriptor("Disabled", "The 'disabled' attribute of the element.", typeof(string), 5, false), new AttributeDescriptor("KeyType", "The 'keytype' attribute of the element.", typeof(string), 5, false), new AttributeDescriptor("Name", "The 'name' attribute of the element.", typeof(string), 150, false) }, "title") ,
                       new Capability("MarkTag", "Mark", "The HTML5 'mark' tag.", WebCapIcons.WebElement, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1) }, "title") ,
                       new Capability("MeterTag", "Meter", "The HTML5 'meter' tag.", WebCapIcons.WebElement, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1), new AttributeDescriptor("High", "The 'high' attribute of the element.", typeof(string), 5, false), new AttributeDescriptor("Low", "The 'low' attribute of the element.", typeof(string), 5, false), new AttributeDescriptor("Max", "The 'max' attribute of the element.", typeof(string), 5, false), new AttributeDescriptor("Min", "The 'min' attribute of the element.", typeof(string), 5, false), new AttributeDescriptor("Optimum", "The 'optimum' attribute of the element.", typeof(string), 5, false), new AttributeDescriptor("Value", "The 'value' attribute of the element.", typeof(string), 5, false) }, "title") ,
                       new Capability("NavTag", "Nav", "The HTML5 'nav' tag.", WebCapIcons.WebElement_Containers, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1) }, "title") ,
                       new Capability("OutputTag", "Output", "The HTML5 'output' tag.", WebCapIcons.WebElement, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1), new AttributeDescriptor("For", "The 'for' attribute of the element.", typeof(string), 5, false), new AttributeDescriptor("Name", "The 'name' attribute of the element.", typeof(string), 150, false) }, "title") ,
                       new Capability("ProgressTag", "Progress", "The HTML5 'progress' tag.", WebCapIcons.WebElement, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1), new AttributeDescriptor("Max", "The 'max' attribute of the element.", typeof(string), 5, false), new AttributeDescriptor("Value", "The 'value' attribute of the element.", typeof(string), 5, false) }, "title") ,
                       new Capability("RpTag", "Rp", "The HTML5 'rp' tag.", WebCapIcons.WebElement, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("RtTag", "Rt", "The HTML5 'rt' tag.", WebCapIcons.WebElement, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("RubyTag", "Ruby", "The HTML5 'ruby' tag.", WebCapIcons.WebElement, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("SectionTag", "Section", "The HTML5 'section' tag.", WebCapIcons.WebElement_Containers, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1), new AttributeDescriptor("Cite", "The 'cite' attribute of the element.", typeof(string), 5, false) }, "title") ,
                       new Capability("SourceTag", "Source", "The HTML5 'source' tag.", WebCapIcons.WebElement_Meta, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1), new AttributeDescriptor("Media", "The 'media' attribute of the element.", typeof(string), 5, false), new AttributeDescriptor("Source", "The 'source' attribute of the element.", typeof(string), 5, false), new AttributeDescriptor("SrcSet", "The 'srcset' attribute of the element.", typeof(string), 11, false), new AttributeDescriptor("Sizes", "The 'sizes' attribute of the element.", typeof(string), 11, false), new AttributeDescriptor("Type", "The 'type' attribute of the element.", typeof(string), 50, false) }, "title") ,
                       new Capability("SummaryTag", "Summary", "The HTML5 'summary' tag.", WebCapIcons.WebElement_TextContent, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1) }, "title") ,
                       new Capability("TimeTag", "Time", "The HTML5 'time' tag.", WebCapIcons.WebElement, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1), new AttributeDescriptor("DateTime", "The 'datetime' attribute of the element.", typeof(string), 5, false) }, "title") ,
                       new Capability("VideoTag", "Video", "The HTML5 'video' tag.", WebCapIcons.WebElement_RichContent, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 130, false, -1), new AttributeDescriptor("Autoplay", "The 'autoplay' attribute of the element.", typeof(string), 9, false), new AttributeDescriptor("Controls", "The 'controls' attribute of the element.", typeof(string), 9, false), new AttributeDescriptor("Loop", "The 'loop' attribute of the element.", typeof(string), 9, false), new AttributeDescriptor("Preload", "The 'preload' attribute of the element.", typeof(string), 9, false), new AttributeDescriptor("Src", "The 'src' attribute of the element.", typeof(string), 100, false), new AttributeDescriptor("Width", "The 'width' attribute of the element.", typeof(string), 9, false), new AttributeDescriptor("Height", "The 'height' attribute of the element.", typeof(string), 9, false) }, "title") ,
                       new Capability("WbrTag", "Wbr", "The HTML5 'wbr' tag.", WebCapIcons.WebElement_TextFormat, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("TemplateTag", "Template", "The HTML 'template' tag.", WebCapIcons.WebElement, true , new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 150, false, -1) }),
                       new Capability("PictureTag", "Picture", "The HTML 'picture' tag.", WebCapIcons.WebElement_Images, true , new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 150, false, -1) }),
                       new Capability("TrackTag", "Track", "The HTML 'tack' tag.", WebCapIcons.WebElement, true , new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 150, false, -1), new AttributeDescriptor("Default", "The 'default' attribute of the element.", typeof(string), 90, false), new AttributeDescriptor("Kind", "The 'kind' attribute of the element.", typeof(string), 100, false), new AttributeDescriptor("Label", "The 'label' attribute of the element.", typeof(string), 140, false), new AttributeDescriptor("Src", "The 'src' attribute of the element.", typeof(string), 90, false), new AttributeDescriptor("SrcLang", "The 'srclang' attribute of the element.", typeof(string), 100, false) }),
                       new Capability("MainTag", "Main", "The HTML 'main' tag.", WebCapIcons.WebElement_Containers, true , new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 150, false, -1) }),
                       new Capability("DialogTag", "Dialog", "The HTML 'dialog' tag.", WebCapIcons.WebElement_Containers, true , new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 150, false, -1), new AttributeDescriptor("Open", "The 'open' attribute of the element.", typeof(string), 9, false) }),
                       new Capability("DataTag", "Data", "The HTML 'data' tag.", WebCapIcons.WebElement, true , new List<ActionDescriptor>(), new List<AttributeDescriptor>() { new AttributeDescriptor("Title", "The 'title' attribute of the element.", typeof(string), 150, false, -1), new AttributeDescriptor("Value", "The 'value' attribute of the element.", typeof(string), 90, false, -1) }),
                       new Capability("SvgTag", "Svg", "The HTML5 'svg' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("AltGlyphTag", "AltGlyph", "The HTML5 'altGlyph' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("AltGlyphDefTag", "AltGlyphDef", "The HTML5 'altGlyphDef' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("AltGlyphItemTag", "AltGlyphItem", "The HTML5 'altGlyphItem' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("AnimateTag", "Animate", "The HTML5 'animate' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("AnimateColorTag", "AnimateColor", "The HTML5 'animateColor' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("AnimateMotionTag", "AnimateMotion", "The HTML5 'animateMotion' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("AnimateTransformTag", "AnimateTransform", "The HTML5 'animateTransform' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("CircleTag", "Circle", "The HTML5 'circle' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("ClipPathTag", "ClipPath", "The HTML5 'clipPath' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("ColorProfileTag", "Color-profile", "The HTML5 'color-profile' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("CursorTag", "Cursor", "The HTML5 'cursor' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("DefsTag", "Defs", "The HTML5 'defs' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("DescTag", "Desc", "The HTML5 'desc' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("EllipseTag", "Ellipse", "TheHTML5'ellipse' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeBlendTag", "FeBlend", "The HTML5 'feBlend' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeColorMatrixTag", "FeColorMatrix", "The HTML5 'feColorMatrix' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeComponentTransferTag", "FeComponentTransfer", "The HTML5 'feComponentTransfer' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeCompositeTag", "FeComposite", "The HTML5 'feComposite' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeConvolveMatrixTag", "FeConvolveMatrix", "The HTML5 'feConvolveMatrix' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeDiffuseLightingTag", "FeDiffuseLighting", "The HTML5 'feDiffuseLighting' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeDisplacementMapTag", "FeDisplacementMap", "The HTML5 'feDisplacementMap' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeDistantLightTag", "FeDistantLight", "The HTML5 'feDistantLight' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeFloodTag", "FeFlood", "The HTML5 'feFloodtag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeFuncATag", "FeFuncA", "The HTML5 'feFuncAtag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeFuncBTag", "FeFuncB", "The HTML5 'feFuncBtag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeFuncGTag", "FeFuncG", "The HTML5 'feFuncGtag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeFuncRTag", "FeFuncR", "The HTML5 'feFuncRtag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeGaussianBlurTag", "FeGaussianBlur", "The HTML5 'feGaussianBlur' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeImageTag", "FeImage", "The HTML5 'feImage' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeMergeTag", "FeMerge", "The HTML5 'feMerge' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeMergeNodeTag", "FeMergeNode", "The HTML5 'feMergeNode' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeMorphologyTag", "FeMorphology", "The HTML5 'feMorphology' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeOffsetTag", "FeOffset", "The HTML5 'feOffset' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FePointLightTag", "FePointLight", "The HTML5 'fePointLight' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeSpecularLightingTag", "FeSpecularLighting", "The HTML5 'feSpecularLighting' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeSpotLightTag", "FeSpotLight", "The HTML5 'feSpotLight' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeTileTag", "FeTile", "The HTML5 'feTile' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FeTurbulenceTag", "FeTurbulence", "The HTML5 'feTurbulence' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FilterTag", "Filter", "The HTML5 'filter' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FontFaceTag", "Font-face", "The HTML5 'font-face' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FontFaceFormatTag", "Font-face-format", "The HTML5 'font-face-format' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FontFaceNameTag", "Font-face-name", "The HTML5 'font-face-name' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FontFaceSrcTag", "Font-face-src", "The HTML5 'font-face-src' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("FontFaceUriTag", "Font-face-uri", "The HTML5 'font-face-uri' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("ForeignObjectTag", "ForeignObject", "The HTML5 'foreignObject' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("GTag", "G", "The HTML5 'g' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("GlyphTag", "Glyph", "The HTML5 'glyph' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("GlyphRefTag", "GlyphRef", "The HTML5 'glyphRef' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("HkernTag", "Hkern", "The HTML5 'hkern' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("ImageTag", "Image", "The HTML5 'image' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("LineTag", "Line", "The HTML5 'line' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("LinearGradientTag", "LinearGradient", "The HTML5 'linearGradient' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("MarkerTag", "Marker", "The HTML5 'marker' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("MaskTag", "Mask", "The HTML5 'mask' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("MetadataTag", "Metadata", "The HTML5 'metadata' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("MissingGlyphTag", "Missing-glyph", "The HTML5 'missing-glyph' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("MpathTag", "Mpath", "The HTML5 'mpath' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("PathTag", "Path", "The HTML5 'path' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("PatternTag", "Pattern", "The HTML5 'pattern' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("PolygonTag", "Polygon", "The HTML5 'polygon' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("PolylineTag", "Polyline", "The HTML5 'polyline' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("RadialGradientTag", "RadialGradient", "The HTML5 'radialGradient' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("RectTag", "Rect", "The HTML5 'rect' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("SetTag", "Set", "The HTML5 'set' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("StopTag", "Stop", "The HTML5 'stop' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("SwitchTag", "Switch", "The HTML5 'switch' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("SymbolTag", "Symbol", "The HTML5 'symbol' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("TextPathTag", "TextPath", "The HTML5 'textPath' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("TrefTag", "Tref", "The HTML5 'tref' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("TspanTag", "Tspan", "The HTML5 'tspan' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("UseTag", "Use", "The HTML5 'use' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("ViewTag", "View", "The HTML5 'view' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                       new Capability("VkernTag", "Vkern", "The HTML5 'vkern' tag.", WebCapIcons.WebElement_Images, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>()),
                   },
                   new List<Flavor> { WebFlavor.Instance },
                   new List<LineageGlueRule>{
                       new WebDocumentRule(),
                       new WebChildrenRule(),
                       new WebDocumentTopLevelRule(),
                       new WebObjectChildrenRule(),
                       new WebWinFormsChildrenRule()
                   },
                   new List<KeyValuePair<string, Type>> {
                       new KeyValuePair<string, Type>("AbbrTag", typeof (AbbrTag) ),
                       new KeyValuePair<string, Type>("AcronymTag", typeof (AcronymTag) ),
                       new KeyValuePair<string, Type>("AddressTag", typeof (AddressTag) ),
                       new KeyValuePair<string, Type>("AlertBox", typeof (AlertBox) ),
                       new KeyValuePair<string, Type>("AppletTag", typeof (AppletTag) ),
                       new KeyValuePair<string, Type>("AreaTag", typeof (AreaTag) ),
                       new KeyValuePair<string, Type>("ATag", typeof (ATag) ),
                       new KeyValuePair<string, Type>("BaseFontTag", typeof (BaseFontTag) ),
                       new KeyValuePair<string, Type>("BaseTag", typeof (BaseTag) ),
                       new KeyValuePair<string, Type>("BdoTag", typeof (BdoTag) ),
                       new KeyValuePair<string, Type>("BigTag", typeof (BigTag) ),
                       new KeyValuePair<string, Type>("BlockQuoteTag", typeof (BlockQuoteTag) ),
                       new KeyValuePair<string, Type>("BodyTag", typeof (BodyTag) ),
                       new KeyValuePair<string, Type>("BrTag", typeof (BrTag) ),
                       new KeyValuePair<string, Type>("BTag", typeof (BTag) ),
                       new KeyValuePair<string, Type>("ButtonTag", typeof (ButtonTag) ),
                       new KeyValuePair<string, Type>("CaptionTag", typeof (CaptionTag) ),
                       new KeyValuePair<string, Type>("CenterTag", typeof (CenterTag) ),
                       new KeyValuePair<string, Type>("CiteTag", typeof (CiteTag) ),
                       new KeyValuePair<string, Type>("CodeTag", typeof (CodeTag) ),
                       new KeyValuePair<string, Type>("ColGroupTag", typeof (ColGroupTag) ),
                       new KeyValuePair<string, Type>("ColTag", typeof (ColTag) ),
                       new KeyValuePair<string, Type>("DdTag", typeof (DdTag) ),
                       new KeyValuePair<string, Type>("DelTag", typeof (DelTag) ),
                       new KeyValuePair<string, Type>("DfnTag", typeof (DfnTag) ),
                       new KeyValuePair<string, Type>("DirTag", typeof (DirTag) ),
                       new KeyValuePair<string, Type>("DivTag", typeof (DivTag) ),
                       new KeyValuePair<string, Type>("DlTag", typeof (DlTag) ),
                       new KeyValuePair<string, Type>("DtTag", typeof (DtTag) ),
                       new KeyValuePair<string, Type>("EmbedTag", typeof (EmbedTag) ),
                       new KeyValuePair<string, Type>("EmTag", typeof (EmTag) ),
                       new KeyValuePair<string, Type>("FieldSetTag", typeof (FieldSetTag) ),
                       new KeyValuePair<string, Type>("FontTag", typeof (FontTag) ),
                       new KeyValuePair<string, Type>("FormTag", typeof (FormTag) ),
                       new KeyValuePair<string, Type>("FramesetTag", typeof (FramesetTag) ),
                       new KeyValuePair<string, Type>("FrameTag", typeof (FrameTag) ),
                       new KeyValuePair<string, Type>("H1Tag", typeof (H1Tag) ),
                       new KeyValuePair<string, Type>("H2Tag", typeof (H2Tag) ),
                       new KeyValuePair<string, Type>("H3Tag", typeof (H3Tag) ),
                       new KeyValuePair<string, Type>("H4Tag", typeof (H4Tag) ),
                       new KeyValuePair<string, Type>("H5Tag", typeof (H5Tag) ),
                       new KeyValuePair<string, Type>("H6Tag", typeof (H6Tag) ),
                       new KeyValuePair<string, Type>("HeadTag", typeof (HeadTag) ),
                       new KeyValuePair<string, Type>("HrTag", typeof (HrTag) ),
                       new KeyValuePair<string, Type>("IFrameTag", typeof (IFrameTag) ),
                       new KeyValuePair<string, Type>("IHtmlTag", typeof (IHtmlTag) ),
                       new KeyValuePair<string, Type>("ImgTag", typeof (ImgTag) ),
                       new KeyValuePair<string, Type>("InputTag", typeof (InputTag) ),
                       new KeyValuePair<string, Type>("InsTag", typeof (InsTag) ),
                       new KeyValuePair<string, Type>("IsIndexTag", typeof (IsIndexTag) ),
                       new KeyValuePair<string, Type>("ITag", typeof (ITag) ),
                       new KeyValuePair<string, Type>("KbdTag", typeof (KbdTag) ),
                       new KeyValuePair<string, Type>("LabelTag", typeof (LabelTag) ),
                       new KeyValuePair<string, Type>("LegendTag", typeof (LegendTag) ),
                       new KeyValuePair<string, Type>("LinkTag", typeof (LinkTag) ),
                       new KeyValuePair<string, Type>("LiTag", typeof (LiTag) ),
                       new KeyValuePair<string, Type>("MapTag", typeof (MapTag) ),
                       new KeyValuePair<string, Type>("MenuTag", typeof (MenuTag) ),
                       new KeyValuePair<string, Type>("MetaTag", typeof (MetaTag) ),
                       new KeyValuePair<string, Type>("NoFramesTag", typeof (NoFramesTag) ),
                       new KeyValuePair<string, Type>("NoScriptTag", typeof (NoScriptTag) ),
                       new KeyValuePair<string, Type>("ObjectTag", typeof (ObjectTag) ),
                       new KeyValuePair<string, Type>("OlTag", typeof (OlTag) ),
                       new KeyValuePair<string, Type>("OptGroupTag", typeof (OptGroupTag) ),
                       new KeyValuePair<string, Type>("OptionTag", typeof (OptionTag) ),
                       new KeyValuePair<string, Type>("ParamTag", typeof (ParamTag) ),
                       new KeyValuePair<string, Type>("PreTag", typeof (PreTag) ),
                       new KeyValuePair<string, Type>("PTag", typeof (PTag) ),
                       new KeyValuePair<string, Type>("QTag", typeof (QTag) ),
                       new KeyValuePair<string, Type>("SampTag", typeof (SampTag) ),
                       new KeyValuePair<string, Type>("ScriptTag", typeof (ScriptTag) ),
                       new KeyValuePair<string, Type>("SelectTag", typeof (SelectTag) ),
                       new KeyValuePair<string, Type>("SmallTag", typeof (SmallTag) ),
                       new KeyValuePair<string, Type>("SpanTag", typeof (SpanTag) ),
                       new KeyValuePair<string, Type>("STag", typeof (STag) ),
                       new KeyValuePair<string, Type>("StrikeTag", typeof (StrikeTag) ),
                       new KeyValuePair<string, Type>("StrongTag", typeof (StrongTag) ),
                       new KeyValuePair<string, Type>("StyleTag", typeof (StyleTag) ),
                       new KeyValuePair<string, Type>("SubTag", typeof (SubTag) ),
                       new KeyValuePair<string, Type>("SupTag", typeof (SupTag) ),
                       new KeyValuePair<string, Type>("TableTag", typeof (TableTag) ),
                       new KeyValuePair<string, Type>("TBodyTag", typeof (TBodyTag) ),
                       new KeyValuePair<string, Type>("TdTag", typeof (TdTag) ),
                       new KeyValuePair<string, Type>("TextAreaTag", typeof (TextAreaTag) ),
                       new KeyValuePair<string, Type>("TFootTag", typeof (TFootTag) ),
                       new KeyValuePair<string, Type>("THeadTag", typeof (THeadTag) ),
                       new KeyValuePair<string, Type>("ThTag", typeof (ThTag) ),
                       new KeyValuePair<string, Type>("TitleTag", typeof (TitleTag) ),
                       new KeyValuePair<string, Type>("TrTag", typeof (TrTag) ),
                       new KeyValuePair<string, Type>("TtTag", typeof (TtTag) ),
                       new KeyValuePair<string, Type>("UTag", typeof (UTag) ),
                       new KeyValuePair<string, Type>("UlTag", typeof (UlTag) ),
                       new KeyValuePair<string, Type>("VarTag", typeof (VarTag) ),
                       new KeyValuePair<string, Type>("WebDocument", typeof (WebDocument) ),
                       new KeyValuePair<string, Type>("WebElement", typeof (WebElement) ),
                       new KeyValuePair<string, Type>("ArticleTag", typeof (ArticleTag) ) ,
                       new KeyValuePair<string, Type>("AsideTag", typeof (AsideTag) ) ,
                       new KeyValuePair<string, Type>("AudioTag", typeof (AudioTag) ) ,
                       new KeyValuePair<string, Type>("CanvasTag", typeof (CanvasTag) ) ,
                       new KeyValuePair<string, Type>("CommandTag", typeof (CommandTag) ) ,
                       new KeyValuePair<string, Type>("DataListTag", typeof (DataListTag) ) ,
                       new KeyValuePair<string, Type>("DetailsTag", typeof (DetailsTag) ) ,
                       new KeyValuePair<string, Type>("FigCaptionTag", typeof (FigCaptionTag) ) ,
                       new KeyValuePair<string, Type>("FigureTag", typeof (FigureTag) ) ,
                       new KeyValuePair<string, Type>("FooterTag", typeof (FooterTag) ) ,
                       new KeyValuePair<string, Type>("HeaderTag", typeof (HeaderTag) ) ,
                       new KeyValuePair<string, Type>("HGroupTag", typeof (HGroupTag) ) ,
                       new KeyValuePair<string, Type>("KeyGenTag", typeof (KeyGenTag) ) ,
                       new KeyValuePair<string, Type>("MarkTag", typeof (MarkTag) ) ,
                       new KeyValuePair<string, Type>("MeterTag", typeof (MeterTag) ) ,
                       new KeyValuePair<string, Type>("NavTag", typeof (NavTag) ) ,
                       new KeyValuePair<string, Type>("OutputTag", typeof (OutputTag) ) ,
                       new KeyValuePair<string, Type>("ProgressTag", typeof (ProgressTag) ) ,
                       new KeyValuePair<string, Type>("RpTag", typeof (RpTag) ) ,
                       new KeyValuePair<string, Type>("RtTag", typeof (RtTag) ) ,
                       new KeyValuePair<string, Type>("RubyTag", typeof (RubyTag) ) ,
                       new KeyValuePair<string, Type>("SectionTag", typeof (SectionTag) ) ,
                       new KeyValuePair<string, Type>("SourceTag", typeof (SourceTag) ) ,
                       new KeyValuePair<string, Type>("SummaryTag", typeof (SummaryTag) ) ,
                       new KeyValuePair<string, Type>("TimeTag", typeof (TimeTag) ) ,
                       new KeyValuePair<string, Type>("VideoTag", typeof (VideoTag) ) ,
                       new KeyValuePair<string, Type>("WbrTag", typeof (WbrTag) ) ,
                       new KeyValuePair<string, Type>("TemplateTag", typeof (TemplateTag) ) ,
                       new KeyValuePair<string, Type>("PictureTag", typeof (PictureTag) ) ,
                       new KeyValuePair<string, Type>("TrackTag", typeof (TrackTag) ) ,
                       new KeyValuePair<string, Type>("MainTag", typeof (MainTag) ) ,
                       new KeyValuePair<string, Type>("DialogTag", typeof (DialogTag) ) ,
                       new KeyValuePair<string, Type>("DataTag", typeof (DataTag) ) ,
                       new KeyValuePair<string, Type>("SvgTag", typeof (SvgTag) ) ,
                       new KeyValuePair<string, Type>("AltGlyphTag", typeof (AltGlyphTag) ) ,
                       new KeyValuePair<string, Type>("AltGlyphDefTag", typeof (AltGlyphDefTag) ) ,
                       new KeyValuePair<string, Type>("AltGlyphItemTag", typeof (AltGlyphItemTag) ) ,
                       new KeyValuePair<string, Type>("AnimateTag", typeof (AnimateTag) ) ,
                       new KeyValuePair<string, Type>("AnimateColorTag", typeof (AnimateColorTag) ) ,
                       new KeyValuePair<string, Type>("AnimateMotionTag", typeof (AnimateMotionTag) ) ,
                       new KeyValuePair<string, Type>("AnimateTransformTag", typeof (AnimateTransformTag) ) ,
                       new KeyValuePair<string, Type>("CircleTag", typeof (CircleTag) ) ,
                       new KeyValuePair<string, Type>("ClipPathTag", typeof (ClipPathTag) ) ,
                       new KeyValuePair<string, Type>("ColorProfileTag", typeof (ColorProfileTag) ) ,
                       new KeyValuePair<string, Type>("CursorTag", typeof (CursorTag) ) ,
                       new KeyValuePair<string, Type>("DefsTag", typeof (DefsTag) ) ,
                       new KeyValuePair<string, Type>("DescTag", typeof (DescTag) ) ,
                       new KeyValuePair<string, Type>("EllipseTag", typeof (EllipseTag) ) ,
                       new KeyValuePair<string, Type>("FeBlendTag", typeof (FeBlendTag) ) ,
                       new KeyValuePair<string, Type>("FeColorMatrixTag", typeof (FeColorMatrixTag) ) ,
                       new KeyValuePair<string, Type>("FeComponentTransferTag", typeof (FeComponentTransferTag) ) ,
                       new KeyValuePair<string, Type>("FeCompositeTag", typeof (FeCompositeTag) ) ,
                       new KeyValuePair<string, Type>("FeConvolveMatrixTag", typeof (FeConvolveMatrixTag) ) ,
                       new KeyValuePair<string, Type>("FeDiffuseLightingTag", typeof (FeDiffuseLightingTag) ) ,
                       new KeyValuePair<string, Type>("FeDisplacementMapTag", typeof (FeDisplacementMapTag) ) ,
                       new KeyValuePair<string, Type>("FeDistantLightTag", typeof (FeDistantLightTag) ) ,
                       new KeyValuePair<string, Type>("FeFloodTag", typeof (FeFloodTag) ) ,
                       new KeyValuePair<string, Type>("FeFuncATag", typeof (FeFuncATag) ) ,
                       new KeyValuePair<string, Type>("FeFuncBTag", typeof (FeFuncBTag) ) ,
                       new KeyValuePair<string, Type>("FeFuncGTag", typeof (FeFuncGTag) ) ,
                       new KeyValuePair<string, Type>("FeFuncRTag", typeof (FeFuncRTag) ) ,
                       new KeyValuePair<string, Type>("FeGaussianBlurTag", typeof (FeGaussianBlurTag) ) ,
                       new KeyValuePair<string, Type>("FeImageTag", typeof (FeImageTag) ) ,
                       new KeyValuePair<string, Type>("FeMergeTag", typeof (FeMergeTag) ) ,
                       new KeyValuePair<string, Type>("FeMergeNodeTag", typeof (FeMergeNodeTag) ) ,
                       new KeyValuePair<string, Type>("FeMorphologyTag", typeof (FeMorphologyTag) ) ,
                       new KeyValuePair<string, Type>("FeOffsetTag", typeof (FeOffsetTag) ) ,
                       new KeyValuePair<string, Type>("FePointLightTag", typeof (FePointLightTag) ) ,
                       new KeyValuePair<string, Type>("FeSpecularLightingTag", typeof (FeSpecularLightingTag) ) ,
                       new KeyValuePair<string, Type>("FeSpotLightTag", typeof (FeSpotLightTag) ) ,
                       new KeyValuePair<string, Type>("FeTileTag", typeof (FeTileTag) ) ,
                       new KeyValuePair<string, Type>("FeTurbulenceTag", typeof (FeTurbulenceTag) ) ,
                       new KeyValuePair<string, Type>("FilterTag", typeof (FilterTag) ) ,
                       new KeyValuePair<string, Type>("FontFaceTag", typeof (FontFaceTag) ) ,
                       new KeyValuePair<string, Type>("FontFaceFormatTag", typeof (FontFaceFormatTag) ) ,
                       new KeyValuePair<string, Type>("FontFaceNameTag", typeof (FontFaceNameTag) ) ,
                       new KeyValuePair<string, Type>("FontFaceSrcTag", typeof (FontFaceSrcTag) ) ,
                       new KeyValuePair<string, Type>("FontFaceUriTag", typeof (FontFaceUriTag) ) ,
                       new KeyValuePair<string, Type>("ForeignObjectTag", typeof (ForeignObjectTag) ) ,
                       new KeyValuePair<string, Type>("GTag", typeof (GTag) ) ,
                       new KeyValuePair<string, Type>("GlyphTag", typeof (GlyphTag) ) ,
                       new KeyValuePair<string, Type>("GlyphRefTag", typeof (GlyphRefTag) ) ,
                       new KeyValuePair<string, Type>("HkernTag", typeof (HkernTag) ) ,
                       new KeyValuePair<string, Type>("ImageTag", typeof (ImageTag) ) ,
                       new KeyValuePair<string, Type>("LineTag", typeof (LineTag) ) ,
                       new KeyValuePair<string, Type>("LinearGradientTag", typeof (LinearGradientTag) ) ,
                       new KeyValuePair<string, Type>("MarkerTag", typeof (MarkerTag) ) ,
                       new KeyValuePair<string, Type>("MaskTag", typeof (MaskTag) ) ,
                       new KeyValuePair<string, Type>("MetadataTag", typeof (MetadataTag) ) ,
                       new KeyValuePair<string, Type>("MissingGlyphTag", typeof (MissingGlyphTag) ) ,
                       new KeyValuePair<string, Type>("MpathTag", typeof (MpathTag) ) ,
                       new KeyValuePair<string, Type>("PathTag", typeof (PathTag) ) ,
                       new KeyValuePair<string, Type>("PatternTag", typeof (PatternTag) ) ,
                       new KeyValuePair<string, Type>("PolygonTag", typeof (PolygonTag) ) ,
                       new KeyValuePair<string, Type>("PolylineTag", typeof (PolylineTag) ) ,
                       new KeyValuePair<string, Type>("RadialGradientTag", typeof (RadialGradientTag) ) ,
                       new KeyValuePair<string, Type>("RectTag", typeof (RectTag) ) ,
                       new KeyValuePair<string, Type>("SetTag", typeof (SetTag) ) ,
                       new KeyValuePair<string, Type>("StopTag", typeof (StopTag) ) ,
                       new KeyValuePair<string, Type>("SwitchTag", typeof (SwitchTag) ) ,
                       new KeyValuePair<string, Type>("SymbolTag", typeof (SymbolTag) ) ,
                       new KeyValuePair<string, Type>("TextPathTag", typeof (TextPathTag) ) ,
                       new KeyValuePair<string, Type>("TrefTag", typeof (TrefTag) ) ,
                       new KeyValuePair<string, Type>("TspanTag", typeof (TspanTag) ) ,
                       new KeyValuePair<string, Type>("UseTag", typeof (UseTag) ) ,
                       new KeyValuePair<string, Type>("ViewTag", typeof (ViewTag) ) ,
                       new KeyValuePair<string, Type>("VkernTag", typeof (VkernTag) )
                   },
                   new List<CustomConfigurationParam> {
                        new CustomConfigurationParam ("plugins.web.EnableEmbeddedWebDocuments",
                            "Enable automation of embedded IE web documents",
                            "Web",
                            "Enable automation of Internet Explorer web documents embedded in other applications.",
                            true) ,
                       new CustomConfigurationParam ("plugins.web.EnableJsAcceleration",
                            "Enable JS acceleration for IE9+ without addon",
                            "Web",
                            "Enable JavaScript acceleration library for Internet Explorer 9+ when not using an addon.",
                            true) ,
                       new CustomConfigurationParam ("plugins.web.EnableIeAddon",
                            "Enable usage of IE addon if available",
                            "Web",
                            "When enabled, tries to use the Internet Explorer addon for much better automation performance.",
                            true) ,
                       new CustomConfigurationParam ("plugins.web.DynamicIdDetection",
                           "Enable dynamic id detection.",
                           "Web",
                           "When enabled, tries to automatically detect and reject dynamic ids when building paths.",
                           true),
                       new CustomConfigurationParam ("plugins.web.EnableRxPathJs",
                           "Enable JS-based RanoreXPath evaluation.",
                           "Web",
                           "When enabled, RanoreXPaths are evaluated directly inside the browser DOM for all supported web plugins.",
                           true)
                   })
        {
        }

        /// <summary>
        /// Answers whether an attribute name is in the valueless set. The lookup ignores case, so
        /// "AutoFocus" and "autofocus" both return true once Initialize has run. Before Initialize
        /// the set is empty and every name returns false, so callers that depend on this answer
        /// must run after plugin initialization. Names are matched as whole strings only: "disabled
        /// " with a trailing space or "data-disabled" are not found.
        /// </summary>
        public static bool IsValuelessAttribute(string name)
        {
            // A HashSet lookup, so the cost stays flat as more names are added.
            return valuelessAttributes.Contains(name);
        }

        /// <summary>
        /// Runs after construction. It first lets the base plugin set itself up, then attaches the
        /// three weight handlers, then fills the valueless set. Each += adds another subscription,
        /// so calling Initialize a second time would attach every handler again and run each one
        /// twice per resolution. Adding names to the set is harmless when repeated. The capability
        /// and attribute keys used below are lowercase forms of names declared in the constructor:
        /// "WebElement" becomes "webelement" and "InnerText" becomes "innertext".
        /// </summary>
        public override void Initialize()
        {
            // Called before anything else, so the base class finishes its own setup before the
            // capability table is read by name in the lines below.
            base.Initialize();

            // Only the generic web element's id attribute gets the three-stage id check. Other
            // capabilities that declare their own attributes, such as Name or Title on tag
            // capabilities, get no handler here and keep whatever weight the engine resolves for
            // them. If the "Id" descriptor in the constructor is renamed, this "id" key must
            // change with it.
            ElementEngine.Instance.Capabilities["webelement"].Attributes["id"].WeightResolving += WebPlugin_WeightResolving_Id;
            // Inner text gets only the blank-value check. Empty or whitespace-only text is given
            // weight 0, and any other text is left to the engine. Pattern and dynamic checks do
            // not apply to inner text.
            ElementEngine.Instance.Capabilities["webelement"].Attributes["innertext"].WeightResolving += WebPlugin_WeightResolving_InnerText;
            // The tag name handler never rejects a value. It can only set the weight to 100, and
            // only for elements whose preferred capability is the generic web element.
            ElementEngine.Instance.Capabilities["webelement"].Attributes["tagname"].WeightResolving += WebPlugin_WeightResolving_TagName;

            // The names added here are lowercase, but lookups ignore case. The set includes names
            // that have no descriptor in the capability lists above, such as "readonly",
            // "selected" and "ismapped". So the set is not built from those lists and must be
            // edited here by hand when a name is added or removed.
            valuelessAttributes.Add("autofocus");
            valuelessAttributes.Add("required");
            valuelessAttributes.Add("seamless");
            valuelessAttributes.Add("disabled");
            valuelessAttributes.Add("multiple");
            valuelessAttributes.Add("readonly");
            valuelessAttributes.Add("novalidate");
            valuelessAttributes.Add("hidden");
            valuelessAttributes.Add("autoplay");
            valuelessAttributes.Add("controls");
            valuelessAttributes.Add("loop");
            valuelessAttributes.Add("checked");
            valuelessAttributes.Add("open");
            valuelessAttributes.Add("challenge");
            valuelessAttributes.Add("preload");
            valuelessAttributes.Add("selected");
            valuelessAttributes.Add("ismapped");
            valuelessAttributes.Add("async");
            valuelessAttributes.Add("draggable");
        }

        /// <summary>
        /// Runs the three id checks in a fixed order. None of them reads e.Weight or stops the
        /// others, so all three run even after one has set 0. Each check can only lower the weight
        /// to 0, so the final result is 0 if any check rejects the id. Order therefore affects
        /// cost, not the result: the dynamic check is last because it may call into the page.
        /// Example: "ms__id3" passes the blank check, is zeroed by the pattern check, and is still
        /// examined by the dynamic check afterwards.
        /// </summary>
        private static void WebPlugin_WeightResolving_Id(object sender, AttributeDescriptor.WeightResolvingEventArgs e)
        {
            // A blank id such as "   " is zeroed here. SetWeightOnDynamicIds then returns early
            // through IsNullOrWhiteSpace, so blank ids never reach the page script or the session
            // cache.
            SetWeightOnWhitespaceValue(e, "id");
            // The value is read through the element indexer and ToString, so an id that is not a
            // string is still matched as text here. The dynamic check below reads it with an as
            // cast and skips non-string ids.
            SetWeightOnFilteredValues(e, "id");
            // Last in the chain because it is the only check that may run a page script and write
            // to the session cache. Its cost is paid for every non-blank string id, even when the
            // pattern check above has already given it weight 0.
            SetWeightOnDynamicIds(e);
        }

        /// <summary>
        /// Inner text handler: only the blank check applies. Text like "\r\n  " trims to empty and
        /// gets weight 0. A null value leaves the weight alone, and text with at least one visible
        /// character keeps the weight the engine resolved.
        /// </summary>
        private static void WebPlugin_WeightResolving_InnerText(object sender, AttributeDescriptor.WeightResolvingEventArgs e)
        {
            // The lowercase name matches the key used when this handler was attached, and it is
            // what the element indexer is asked for.
            SetWeightOnWhitespaceValue(e, "innertext");
        }

        /// <summary>
        /// Sets a fixed weight of 100 instead of lowering it, making this the only handler here
        /// that can raise a value. Elements resolved to a specific tag capability are left
        /// untouched, so their tag name keeps the engine's weight. For example, an element whose
        /// preferred capability is the one for 'a' tags is unaffected.
        /// </summary>
        private static void WebPlugin_WeightResolving_TagName(object sender, AttributeDescriptor.WeightResolvingEventArgs e)
        {
            // prefer "lowest differentiator" in case of the web plugin;
            // we override the default here, because in some cases the wrong tag attribute will be chosen
            if (e.Element != null && e.Element.PreferredCapability.Name == "webelement") {
                // The == comparison is ordinal and case-sensitive, so this line runs only when the
                // preferred capability name is exactly "webelement". A null element is caught by
                // the first condition, and && short-circuits, so PreferredCapability is not read
                // on a null element.
                e.Weight = 100;
            }
        }

        /// <summary>
        /// Sets the weight to 0 when the attribute's text matches any pattern in filteredValues. A
        /// missing element, a missing value, or no match leaves e.Weight unchanged. Example:
        /// "_win_bind12" fails the first pattern, matches the second, the weight becomes 0 and the
        /// method returns. "main_nav" matches neither pattern and keeps its weight.
        /// </summary>
        private static void SetWeightOnFilteredValues(AttributeDescriptor.WeightResolvingEventArgs e, string attrName)
        {
            // The event may carry no element. Then there is nothing to read and the weight stays
            // as it was resolved.
            if (e.Element != null) {
                // The element indexer returns object, so the value may be of any type. ToString
                // below turns it into text so the regexes can test it.
                object val = e.Element[attrName];
                // A missing attribute gives null. Skipping it avoids calling ToString on null and
                // leaves the weight as resolved.
                if (val != null) {
                    // Converted once before the loop, so every pattern tests the same text.
                    string stringVal = val.ToString();
                    // Patterns are tried in array order. Any match gives the same outcome, so the
                    // order only decides how soon the loop can stop.
                    foreach (var filteredValue in filteredValues) {
                        // IsMatch needs the whole value to fit because both patterns are anchored.
                        // A partial match inside a longer id does not count.
                        if (filteredValue.IsMatch(stringVal)) {
                            e.Weight = 0;
                            // Returns on the first match, so later patterns are not evaluated once
                            // the weight is already 0.
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the weight to 0 when the attribute value, converted with ToString and trimmed, is
        /// empty. Both "" and " \t" become 0, while null and "a" leave the weight unchanged. The id
        /// and innertext handlers both use this, passing the attribute name to read, and a
        /// non-string value is judged by its ToString text.
        /// </summary>
        private static void SetWeightOnWhitespaceValue(AttributeDescriptor.WeightResolvingEventArgs e, string attrName)
        {
            // Without an element there is no value to test, so the weight is left as it was
            // resolved.
            if (e.Element != null) {
                // Read through the same indexer the other helpers use, keyed by the lowercase name
                // the caller passed.
                object val = e.Element[attrName];
                // The null test comes first, so ToString is never called on a missing value. Trim
                // removes Unicode white space from both ends, so a value made only of spaces, tabs
                // or line breaks counts as empty.
                if (val != null && val.ToString().Trim() == string.Empty) {
                    // Zero weight marks the blank value as unusable. Nothing here raises the
                    // weight back for non-blank values.
                    e.Weight = 0;
                }
            }
        }

        /// <summary>
        /// Sets an id's weight to 0 when the id is judged dynamic or, on the first look at a page,
        /// appears more than once. It returns with no change when detection is off, the element or
        /// its string id is missing or blank, or no uid domain root is found. Snapshot and remote
        /// roots use only the static LinearSvmIdClassifier. Live local roots also use an
        /// IdClassifier trained on every id the page reports, built once per root, cached in
        /// CacheSessionContext and reused by later calls.
        /// </summary>
        private static void SetWeightOnDynamicIds(AttributeDescriptor.WeightResolvingEventArgs e)
        {
            // Read from the current configuration on every call, so changing the setting takes
            // effect on the next resolution without running Initialize again. When it is false,
            // ids keep their weight and no page script runs.
            if (!Configuration.Current.Get<bool>("plugins.web.DynamicIdDetection")) {
                return;
            }

            // With no element there is no id and no root to look up, so the weight stays
            // unchanged.
            if (e.Element == null) {
                return;
            }

            // The as cast gives null both for a missing id and for any value that is not a string,
            // and either case ends the check below. This differs from the other id helpers, which
            // use ToString and still see such values.
            string id = e.Element["id"] as string;

            // Blank ids were already zeroed by SetWeightOnWhitespaceValue. Returning here keeps
            // them away from the root lookup, the page script and the cache.
            if (string.IsNullOrWhiteSpace(id)) {
                return;
            }

            // The classifier is trained per uid root, not per element, so all elements under the
            // same root share one cached classifier and one script run. A null root means neither
            // the element nor any ancestor is a uid domain root, and the method then ends with no
            // change.
            Element uidRoot = FindUidRoot(e.Element);
            
            // Without a root there is no page to collect ids from, so neither classifier is
            // consulted and the weight stays as resolved.
            if (uidRoot != null) {
                // Snapshot and remote roots take a path with no page script: no page ids are
                // collected, nothing is written to the cache, and no duplicate check is done. Only
                // the static classifier decides for these roots.
                if (uidRoot.IsSnapshot || uidRoot.IsRemote) {
                        // The static classifier looks only at the id string itself, so it needs no
                        // page access. That is why it is the only test here.
                        if (LinearSvmIdClassifier.Classify(id)) {
                            e.Weight = 0;
                        }
                    // Returns whether or not the id was zeroed, so the cached-classifier path
                    // below runs only for live local roots.
                    return;
                }

                // only consider classification results from top element
                IdClassifier value;
                // cache classification result in session context, if there is no cached one
                var key = new Tuple<Element, string>(uidRoot, "#rxuidlist");
                // Receives the cached object for this root. The key pairs the root with a fixed
                // string, and Tuple equality compares each component with Equals, so keys for the
                // same root find the same entry.
                Object val;
                // A miss means no classifier exists yet for this root in the current session
                // context. Only then is the page script run, so on one thread it normally runs
                // once per root. A call on another thread can still run it at the same time,
                // because the guard flag is per thread.
                if (!CacheSessionContext.TryGetValue(key, out val)) {
                    // Returning here leaves the weight unchanged. An id looked at during the
                    // nested call is neither rejected by the dynamic check nor cached.
                    if(isCurrentlyResolvingDynamicIds) {
                        // prevents element analysis while the page ids are being retrieved
                        return;
                    }

                    // set a flag, so that we do not try to analyze web elements while getting
                    // or analyzing the page DOM, because this would lead to an endless loop.
                    try {
                        // Set just before the script call and cleared in the finally block. This
                        // resets the flag even when InvokeAction, the cast or Split throws, so
                        // later calls on this thread are not blocked.
                        isCurrentlyResolvingDynamicIds = true;
                        // Runs Js.PageIds through the root's "executescript" action and splits the
                        // returned string at tab characters. The cast needs a string result. A
                        // non-string result makes the cast throw, and a null result makes Split
                        // throw; either exception leaves the method before anything is cached. An
                        // empty string splits into a single empty entry. Example: "nav\tmain\tnav"
                        // gives ["nav", "main", "nav"].
                        var ids = ((string)(uidRoot.InvokeAction(
                            "executescript",
                            Js.PageIds
                            ))).Split('\t');
                        // A fresh classifier for this root. It is not shared with other roots,
                        // which get their own entry under their own key.
                        value = new IdClassifier();
                        // Trained before it is stored, so any later reader of the cache always
                        // gets an already trained classifier, never a half-built one.
                        value.Train(ids);
                        // Stored before the duplicate check. Even when this call returns early
                        // with weight 0, later calls for the same root find the classifier and
                        // skip the script.
                        CacheSessionContext.Set(key, value);
                        // if duplicated ids on a page, reject all ids
                        if (ids.Count(v => id == v) > 1) {
                            // Example: with ids ["nav", "main", "nav"] and id "nav", Count is 2,
                            // so the weight becomes 0 and no classifier is consulted for this
                            // call. A count of 1, or 0 when the script did not report this id,
                            // falls through to the classifier test. The check runs only on the
                            // call that fills the cache; later calls for the same root take the
                            // cached branch and rely on the classifiers alone.
                            e.Weight = 0;
                            // This return still passes through the finally block, which clears the
                            // guard flag.
                            return;
                        }
                    } finally {
                        // Always reached, whether the try block ends normally, returns early or
                        // throws. This keeps the per-thread flag from staying set.
                        isCurrentlyResolvingDynamicIds = false;
                    }
                } else {
                    // Cache hit: no script runs. The as cast gives null if the stored object is
                    // not an IdClassifier.
                    value = val as IdClassifier;
                }

                // The || short-circuits, so IsDynamic on the cached classifier runs only when the
                // static LinearSvmIdClassifier says the id is not dynamic. If either answers true,
                // the weight becomes 0. If both answer false, the weight keeps the value it had
                // when this check began.
                if (LinearSvmIdClassifier.Classify(id) || value.IsDynamic(id)) {
                    // Only lowers the weight. An id that passes both classifiers is never given a
                    // higher weight here.
                    e.Weight = 0;
                }
            }
        }

        /// <summary>
        /// [ThreadStatic] gives each thread its own copy of this flag, starting as false. The
        /// re-entry guard in SetWeightOnDynamicIds therefore stops only nested calls on the same
        /// thread; calls running on other threads are not blocked by it.
        /// </summary>
        [ThreadStatic]
        private static bool isCurrentlyResolvingDynamicIds = false;

        /// <summary>
        /// Returns the nearest ancestor that is a uid domain root, falling back to the element
        /// itself only when no ancestor is one, and otherwise null. The search starts at the
        /// parent, so an ancestor root wins even when the element is itself a root. Example: for a
        /// div inside a body inside a root document, the document is returned. A root document with
        /// no root above it returns itself. A non-root element with no root ancestors gives null.
        /// </summary>
        private static Element FindUidRoot(Element elem)
        {
            // A null element has no ancestors to search.
            if (elem == null) {
                // Null is the "no root" answer, which makes the dynamic-id check leave the weight
                // unchanged.
                return null;
            }
            // Reading Parent first skips the element itself, which is checked only if no ancestor
            // qualifies.
            var parent = elem.Parent;
            // Stops at the first ancestor with IsUidDomainRoot, or once it passes the topmost
            // element, whose Parent is null. Each step moves one level up, so the cost grows with
            // the element's depth.
            while (parent != null && !parent.IsUidDomainRoot) {
                // Moves one level up the tree per pass.
                parent = parent.Parent;
            }
            // The ancestor the walk stopped at, or null when it reached the top without finding a
            // root.
            Element uidRoot = parent;
            // Only when no ancestor qualified is the element's own flag consulted.
            if (parent == null) {
                // An element that is itself a root and has no root above it becomes its own uid
                // root, so its id is judged against ids from its own page.
                if (elem.IsUidDomainRoot) {
                    // Falls back to the element itself.
                    uidRoot = elem;
                } else {
                    // Neither the element nor any ancestor is a uid root. The dynamic-id check
                    // then returns with no change.
                    return null;
                }
            }
            // At this point the result is either the nearest ancestor root or the element itself,
            // never null.
            return uidRoot;
        }
    }
}
