/*
 * Wraps one QtQuick scene-graph item, reached through the injected automation proxies, as an
 * element. It maps the item's QML class list to a role and answers geometry and state queries from
 * "#"-prefixed quick properties. It also turns role attributes and actions into reads and writes
 * of QML properties. MapClassToRole stores mappedClazz as a side effect, and many attribute and
 * action branches compare against whatever value it last stored, so GetElementCapabilities or
 * ForceGeometricSearchAll has normally run first. Tab selection, list scrolling and list-view
 * style items climb the QtQuick container chain with VisitAncestors. The static role tables are
 * filled once by the type initializer.
 */
using System.Collections.Generic;
using System.Drawing;
using System;
using System.Globalization;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.QtInjector;

namespace Ranorex.Plugin
{
  /// <summary>
  /// Qt QtQuick FlavorElement
  /// </summary>
  ////////////////////////////////////////////////////////////////////////////////
  public class QtQuickFlavorElement : QtFlavorElement
  {
    /// <summary>
    /// Proxy for quick-specific properties, queried by this element's id. Nested elements share the
    /// same proxy through QtQuickProxy.
    /// </summary>
    protected readonly IQtQuickAutomation qtQuick;

    internal QtQuickFlavorElement(IQtBaseAutomation qtBase, IQtQuickAutomation qtQuick, FlavorElement container, Win32FlavorElement rootContainer, ObjInfo objInfo)
      : base(qtBase, container, rootContainer, objInfo)
    {
      this.qtQuick = qtQuick;

      { // identify QuickWidget controls
        // Inherits the enclosing QuickWidget from a QtQuick container. This way every item below
        // the widget carries it, and ElementRectangle can offset by it.
        var cft = container as QtQuickFlavorElement;
        if (cft != null && WidgetContainer == null) {
          WidgetContainer = cft.WidgetContainer;
        }
      }
    }

    public override Rectangle ElementRectangle
    {
      get
      {
        try {
          var containerRect = rootContainerFlavorElement.ElementClientRectangle;
          var elementRect = Rectangle.Empty;

          // In this class mappedClazz is "QQuickStyleItem" only through MapClassToRole's fallback,
          // when no type and no style element type matched. The cast throws if the container is
          // not a QtQuick element; the catch then returns Empty.
          if(mappedClazz == "QQuickStyleItem" && ((QtQuickFlavorElement)containerFlavorElement).mappedClazz == "QQuickListView") {
            // The visitor returns false at once, so only the nearest QtQuick ancestor is visited.
            // The style item takes that container's "#rect" as its own.
            VisitAncestors((id, elem) => {
              elementRect = (Rectangle) qtQuick.GetQuickProperty(id, "#rect");
              return false;
            });
          } else {
            // "#rect" is relative to the enclosing scene. A missing or non-Rectangle value yields
            // Empty, which is then offset like any other.
            elementRect = GetQuickPropOrDefault("#rect", Rectangle.Empty);
          }

          // Adds the origin of the scene's host. For example, "#rect" (10,20,50,15) under a root
          // client area at (100,200) becomes (110,220,50,15).
          if(WidgetContainer != null) {
            var widgetElem = WidgetContainer as QtWidgetWindowFlavorElement;
            // Widget windows contribute the screen position of their client area. Other widgets
            // contribute the location of their own element rectangle.
            if(widgetElem != null)
              elementRect.Offset(widgetElem.ClientAreaScreenRectangle.Location);
            else
              elementRect.Offset(WidgetContainer.ElementRectangle.Location);
          } else {
            elementRect.Offset(containerRect.Location);
          }

          return elementRect;
        } catch (Exception) {
          return Rectangle.Empty;
        }
      }
    }

    public override bool Enabled
    {
      get
      {
        try {
          // A missing "#enabled" value counts as enabled, and so does a failing query.
          return GetQuickPropOrDefault("#enabled", true);
        } catch (Exception) {
          return true;
        }
      }
    }

    public override bool HasFocus
    {
      get
      {
        try {
          // Focus is reported only when the quick property is explicitly true.
          return GetQuickPropOrDefault("#hasfocus", false);
        } catch (Exception) {
          return false;
        }
      }
    }

    public override bool Valid
    {
      get
      {
        try {
          // The item is valid only while its root window is valid and "#valid" reports true. A
          // missing value counts as invalid.
          return rootContainerFlavorElement.Valid && GetQuickPropOrDefault("#valid", false);
        } catch (Exception) {
          return false;
        }
      }
    }

    public override bool Visible
    {
      get{
        try {
          // The default is true, so vis is false only when the quick property explicitly reported
          // false. Only then is the QObject property consulted, and only a bool result overrides
          // it.
          var vis = GetQuickPropOrDefault("#visible", true);
          if(!vis) {  // QML item doesn't have "visible" property, query QObject
            var obj = remoteObject.Get("visible");
            if(obj is bool)
              vis = (bool) obj;
          }
          return vis;
        } catch (Exception) {
          return false;
        }
      }
    }
    
    public override bool ForceGeometricSearchAll
    {
      get{
        // The item counts as a tree when its mapped role is Tree. This call also overwrites
        // mappedClazz.
        return MapClassToRole(out mappedClazz) == Role.Tree;
      }
    }
    
    internal IQtQuickAutomation QtQuickProxy {
      get { return qtQuick; }
    }
    
    /// <summary>
    /// The QuickWidget hosting this scene, or null when the scene is not widget-embedded.
    /// </summary>
    internal QtWidgetFlavorElement WidgetContainer { get; set; }

    protected internal override bool DontCache {
      get { return false; }
    }
    #region FlavorElement Members

    public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
    {
      // Sets mappedClazz, which the refinements below depend on.
      role = MapClassToRole(out mappedClazz);
      
      // refine "AbstractCheckable" node mapping:
      if("AbstractCheckable" == mappedClazz && GetProp<object>("exclusiveGroup") != null) {
        role = Role.RadioButton;
      }
      
      // refine "itemrow" ListRow nodes:
      if(role == Role.List && objName == "itemrow") {
        role = Role.Row;
      }
      
      // detect style texts
      if(role == Role.Unknown && objName == "textItem" && mappedClazz == "QQuickStyleItem") {
        role = Role.Text;
      }
      
      // Every QtQuick item exposes exactly the "qtelement" capability.
      capabilities = new[] {"qtelement"};
      preferredCap = null;
    }


    public override bool EnsureVisible()
    {
      try {
        // Row content items carry a parent pointer, and that parent holds "rowIndex". A zero
        // pointer or a missing index means nothing is scrolled and the method still returns true.
        var rowIndexPtr = GetPropOrDefault("parent", new ObjPtr(0));
        if(rowIndexPtr.Value != 0) {
          var ri = QtBaseProxy.GetObjectProperty(rowIndexPtr.Value, "rowIndex");
          if(ri != null) {
            var rowIndex = (int) ri;
            VisitAncestors((id, fe) => {
              // The "#types" string is matched against "QQuickListView;" with the semicolon
              // included. A null value becomes an empty string instead of throwing.
              if(((qtBase.GetObjectProperty(id, "#types") ?? "") + string.Empty).Contains("QQuickListView;")) {
                // Scrolls the nearest enclosing list view to the row and stops the walk. If no
                // list view encloses the item, nothing is invoked and the method still returns
                // true.
                qtBase.InvokeObjectMethod(id, "positionViewAtIndex(int,int)", new object[]{rowIndex, 0});
                return false;
              }
              return true;
            });
            return true;
          }
        }

        return true;
      } catch (Exception) {
        // False is returned only when a property read or the invocation throws.
        return false;
      }
    }

    public override void Focus()
    {
      try {
        // Failures are swallowed, so Focus never throws from this call.
        InvokeMeth("forceActiveFocus()");
      } catch (Exception) {
      }
    }

    internal delegate bool QuickAncestorVisitor(long currentId, QtQuickFlavorElement origElement);
    
    // roles and types
    static readonly Dictionary<string, Role> qmlTypeMap = new Dictionary<string, Role>();
    static readonly Dictionary<string, Role> styleElementTypeMap = new Dictionary<string, Role>();
    
    // child-less controls (styleitems etc.)
    static readonly HashSet<string> childFilterSet = new HashSet<string>();
    
    /// <summary>
    /// Fills the three lookup tables once, before any instance uses them.
    /// </summary>
    static QtQuickFlavorElement()
    {
      DefineRoles();
    }

    internal static bool AreChildrenFiltered(string qmlType) {
      // The QML suffix is stripped first, so "Button_QMLTYPE_7" is filtered like "Button".
      return childFilterSet.Contains(FilterType(qmlType));
    }

    internal static string FilterType(string qmlType)
    {
      // Cuts at "_QMLTYPE_" first and otherwise at "_QML_". For example, "Button_QMLTYPE_12"
      // becomes "Button" and "MyItem_QML_3" becomes "MyItem".
      var m = qmlType.IndexOf("_QMLTYPE_");
      if(m == -1)
        m = qmlType.IndexOf("_QML_");
      // No marker, or a marker at index 0, leaves the name unchanged, so the result is never empty
      // for a non-empty input.
      if(m <= 0)
        return qmlType;
      else
        return qmlType.Substring(0, m);
    }

    // map QML class name to Ranorex-Role
    internal Role MapClassToRole(out string mappedClazz)
    {
      // The first class in clazzes that maps wins. A table hit that maps to Unknown, such as
      // "Control", still ends the search.
      foreach(var o in clazzes) {
        var fp = FilterType(o);
        {
          Role mapping;
          if(qmlTypeMap.TryGetValue(fp, out mapping)) {
            mappedClazz = fp;
            return mapping;
          }
        }
        // Style items are classified by their "elementType" property, for example "tab" to
        // TabPage. That value becomes mappedClazz, and lookups are case-sensitive.
        if(o == "QQuickStyleItem") {
          fp = GetProp<string>("elementType");
          Role mapping;
          if(styleElementTypeMap.TryGetValue(fp, out mapping)) {
            mappedClazz = fp;
            return mapping;
          }
        }
      }
      // With no match, mappedClazz is the filtered first class. An empty clazzes array throws
      // here.
      mappedClazz = FilterType(clazzes[0]);
      return Role.Unknown;
    }
    
    // setup mapping table
    static void DefineRoles()
    {
      qmlTypeMap["ApplicationWindow"] = Role.Form;
      qmlTypeMap["ToolBar"] = Role.ToolBar;
      qmlTypeMap["TabView"] = Role.Container;
      qmlTypeMap["ContentItem"] = Role.Container;
      qmlTypeMap["TabBar"] = Role.TabPageList;
      qmlTypeMap["Tab"] = Role.Container;
      qmlTypeMap["Button"] = Role.Button;
      qmlTypeMap["BasicButton"] = Role.Button;
      
      // concrete types from info modules
      qmlTypeMap["Control"] = Role.Unknown;
      qmlTypeMap["CheckBox"] = Role.CheckBox;
      qmlTypeMap["AbstractCheckable"] = Role.CheckBox;
      qmlTypeMap["ComboBox"] = Role.ComboBox;
      qmlTypeMap["TextField"] = Role.Text;
      qmlTypeMap["ProgressBar"] = Role.ProgressBar;
      qmlTypeMap["Slider"] = Role.Slider;
      qmlTypeMap["GroupBox"] = Role.Container;
      qmlTypeMap["TextArea"] = Role.Text;
      qmlTypeMap["ScrollView"] = Role.Container;
      qmlTypeMap["SpinBox"] = Role.Text;
      qmlTypeMap["BusyIndicator"] = Role.Picture;
      qmlTypeMap["ScrollBar"] = Role.ScrollBar;
      qmlTypeMap["TableView"] = Role.Table;
      
      qmlTypeMap["QQuickListView"] = Role.List;
      qmlTypeMap["QQuickRowLayout"] = Role.Container;
      qmlTypeMap["QQuickColumnLayout"] = Role.Container;
      qmlTypeMap["QQuickGridLayout"] = Role.Container;
      qmlTypeMap["QQuickTextEdit"] = Role.Text;
      qmlTypeMap["QQuickText"] = Role.Text;
      qmlTypeMap["QQuickTextInput"] = Role.Text;
      qmlTypeMap["QQuickRow"] = Role.List;
      qmlTypeMap["QQuickRectangle"] = Role.Container;
      qmlTypeMap["QQuickImage"] = Role.Picture;
      qmlTypeMap["QQuickMenuPopupWindow"] = Role.ContextMenu;

      // child-less items
      childFilterSet.Add("Button");
      childFilterSet.Add("CheckBox");
      childFilterSet.Add("ComboBox");
      childFilterSet.Add("ProgressBar");
      childFilterSet.Add("SpinBox");        
      childFilterSet.Add("AbstractCheckable");
      childFilterSet.Add("SpinBox");
      childFilterSet.Add("TextField");
      childFilterSet.Add("Slider");

      //
      // "mappedTypesByClassificationMap"
      //
      styleElementTypeMap["menuitem"] = Role.MenuItem;
      styleElementTypeMap["itemrow"] = Role.Container;
      styleElementTypeMap["header"] = Role.Container;
      styleElementTypeMap["groupbox"] = Role.Container;
      styleElementTypeMap["tab"] = Role.TabPage;
      styleElementTypeMap["tabframe"] = Role.Container;
      styleElementTypeMap["comboboxitem"] = Role.ListItem;
      styleElementTypeMap["toolbar"] = Role.ToolBar;
      styleElementTypeMap["toolbutton"] = Role.Button;
      styleElementTypeMap["slider"] = Role.Slider;
      styleElementTypeMap["combobox"] = Role.ComboBox;
      styleElementTypeMap["splitter"] = Role.Grip;
      styleElementTypeMap["progressbar"] = Role.ProgressBar;
      styleElementTypeMap["button"] = Role.Button;
      styleElementTypeMap["checkbox"] = Role.CheckBox;
      styleElementTypeMap["radiobutton"] = Role.RadioButton;
      styleElementTypeMap["edit"] = Role.Text;
      styleElementTypeMap["spinbox"] = Role.Text;
      styleElementTypeMap["scrollbar"] = Role.ScrollBar;
      styleElementTypeMap["widget"] = Role.Unknown;
      styleElementTypeMap["dial"] = Role.Slider;
      styleElementTypeMap["statusbar"] = Role.StatusBar;
      styleElementTypeMap["scrollareacorner"] = Role.Grip;
      styleElementTypeMap["menubaritem"] = Role.MenuItem;
    }
    
    public override object GetAttributeValue(Element element, string name)
    {
      if(element.HasCapability("qtelement")) {
        if(name == "name") {
          if(mappedClazz == "QQuickStyleItem") {
            // Generic style item names are hidden so they do not become the identifying name.
            if(objName == "styleitem" || objName == "textItem") {
              return null;
            }
          }
          // An empty object name is reported as null.
          return EmptyToNull(objName);
        } else if(name == "basetype")
          return String.Join(";", clazzes);
        else if(name == "type")
          return FilterType(clazzes[0]);
        else if(name == "accessiblename")
          return GetQuickPropOrDefault<string>("#accname", null);
        else if(name == "accessibledescription") {
          return GetQuickPropOrDefault<string>("#accdesc", null);
        }
      }

      if(element.Role == Role.Text) {
        if(name == "caption") {
          if(mappedClazz == "QQuickText" || mappedClazz == "QQuickStyleItem") {
            return GetProp<string>("text");
          }
        }
        // Only editable text types read their selection. For example, selectionStart 3 and
        // selectionEnd 7 give length 4.
        if(mappedClazz == "QQuickTextEdit" || mappedClazz == "TextArea" || mappedClazz == "TextField") {
          if(name == "selectionlength")
            return GetProp<int>("selectionEnd") - GetProp<int>("selectionStart");
          else if(name == "selectiontext")
            return GetProp<string>("selectedText");
        } else {
          // Read-only texts report an empty selection at 0.
          if(name == "selectionlength")
            return 0;
          if(name == "selectionstart")
            return 0;
          if(name == "selectiontext")
            return null;
        }
        if(mappedClazz == "SpinBox" && name == "text") {
          // The SpinBox number is reported as text. A null value gives an empty string.
          return GetProp<object>("value") + string.Empty;
        }
      } else if(element.Role == Role.CheckBox) {
        if(name == "checkstate") {
          // 2 means Checked and 1 means Indeterminate. Anything else, including a missing value
          // that defaults to 0, is Unchecked.
          var c = GetPropOrDefault("checkedState", 0);
          if(c == 2)
            return CheckState.Checked;
          if(c == 1)
            return CheckState.Indeterminate;
          return CheckState.Unchecked;
        }
      } else if(element.Role == Role.Slider || element.Role == Role.ProgressBar || element.Role == Role.ScrollBar) {
        if(name == "minvalue")
          return GetProp<double>("minimumValue");
        if(name == "maxvalue")
          return GetProp<double>("maximumValue");
        if(name == "pagesize")
          return (double) GetProp<object>("singleStep");
        if(name == "style")
          return (Role.ScrollBarStyle) GetProp<int>("orientation");
      } else if(element.Role == Role.ComboBox) {
        if(name == "dropdownvisible")
          return GetProp<bool>("pressed");
        if(name == "text")
          return GetProp<string>("editText");
        if(name == "selecteditemtext")
          return GetProp<string>("currentText");
        if(name == "selecteditemindex")
          return GetProp<int>("currentIndex");
      } else if(element.Role == Role.MenuItem) {
        if(name == "checked")
          return GetPropOrDefault("checked", false);
      } else if(element.Role == Role.TabPage) {
        if(name == "index")
          return element.ChildIndex;
        if(name == "title")
          return GetProp<string>("text");
      } else if(element.Role == Role.Container) {
        if(name == "caption")
          return GetProp<string>("text");
      } else if(element.Role == Role.Row){
        
        var rowItemParent = GetPropOrDefault("parent", new ObjPtr(0));
        // The row's index and selection state live on the parent item, not on this one.
        if(rowItemParent.Value != 0) {      // we're the inner ListItemRowContainer
          if(name == "index") {
            return (int) QtBaseProxy.GetObjectProperty(rowItemParent.Value, "rowIndex");
          }
          if(name == "selected") {
            return (bool) QtBaseProxy.GetObjectProperty(rowItemParent.Value, "itemSelected");
          }
        }
        
      }
      
      // Attributes not answered above, including unmatched names inside handled roles, go to the
      // base class.
      return base.GetAttributeValue(element, name);
    }



    public override void SetAttributeValue(Element element, string name, object value)
    {
      if(element.Role == Role.Text) {
        if(mappedClazz == "QQuickTextEdit" || mappedClazz == "TextArea" || mappedClazz == "TextField") {
          if(name == "selectionlength")
            SetProp("selectionEnd", GetProp<int>("selectionStart") + (int)value);
        }
        if(mappedClazz == "SpinBox" && name == "text")
          SetProp("value", double.Parse(value.ToString(), CultureInfo.InvariantCulture));
      } else if(element.Role == Role.CheckBox) {
        if(name == "checkstate") {
          // A value of the wrong type stops at the assert before the cast.
          AssertArgumentType(typeof(CheckState), value);
          var cstate = (CheckState)value;
          // The inverse of the read mapping: Checked writes 2, Indeterminate writes 1, Unchecked
          // writes 0.
          if(cstate == CheckState.Checked)
            SetProp("checkedState", 2);
          else if(cstate == CheckState.Indeterminate)
            SetProp("checkedState", 1);
          else
            SetProp("checkedState", 0);
        }
      } else if(element.Role == Role.ComboBox) {
        if(name == "text") {
          AssertArgumentType(typeof(string), value);
          SetProp("editText", (string)value);
        } else if(name == "selecteditemtext") {
          AssertArgumentType(typeof(string), value);
          SetProp("editText", (string)value);
        } else if(name == "selecteditemindex") {
          AssertArgumentType(typeof(int), value);
          SetProp("currentIndex", (int)value);
        }
      } else if(element.Role == Role.Row) {
        
        var rowItemParent = GetPropOrDefault("parent", new ObjPtr(0));
        
        if(rowItemParent.Value != 0 &&  name == "selected") {
          AssertArgumentType(typeof(bool), value);
          // Selection is written on the row's parent item, the same one the read side uses.
          QtBaseProxy.SetObjectProperty(rowItemParent.Value, "itemSelected", (bool)value);
        }
        
      }

      // The base setter runs after every branch here, including the ones already handled above.
      base.SetAttributeValue(element, name, value);
    }

    public override object InvokeAction(Element element, string name, object[] args)
    {
      if(element.Role == Role.Button) {
        if(name == "press")
          InvokeMeth("accessiblePressAction()");
      } else if(element.Role == Role.TabPage) {
        // When "elementType" is missing, the default "nix" keeps this branch from running.
        if(name == "select" && GetPropOrDefault("elementType", "nix") == "tab") {
          // elementType is set to "tab" for tuib from QML-controlled TabView
          VisitAncestors((id, fe) => {
            if(((qtBase.GetObjectProperty(id, "#types") ?? "") + string.Empty).Contains("TabView_")) {
              // Selects the tab by setting the nearest enclosing TabView's currentIndex to this
              // element's child index. The action then returns true without reaching the base
              // class.
              qtBase.SetObjectProperty(id, "currentIndex", element.ChildIndex);
              return false;
            }
            return true;
          });
          return true;
        }
      } else if(element.Role == Role.Row && name == "select") {
        var rowItemParent = GetPropOrDefault("parent", new ObjPtr(0));
        if(rowItemParent.Value != 0) {
          // Selects the row through its parent item, then continues into the base action.
          QtBaseProxy.SetObjectProperty(rowItemParent.Value, "itemSelected", true);
        }
      }
      return base.InvokeAction(element, name, args);
    }

    public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
    {
      // The element does no point-based child lookup of its own and returns no lineage.
      refineMode = FindRefineMode.None;
      return null;
    }


    #endregion

    #region Util Functions

    internal T GetQuickPropOrDefault<T>(string name, T defValue)
    {
      var res = qtQuick.GetQuickProperty(id, name);
      // Any result that is not a T, including null or a different numeric type such as long for
      // int, yields defValue.
      if(!(res is T))
        return defValue;
      return (T)res;
    }
    
    internal bool SetQuickProp(string name, object value)
    {
      return qtQuick.SetQuickProperty(id, name, value);
    }
    #endregion

    protected internal override bool HitTest(Point localPoint)
    {
      // Items mapped as "DragManager" are never hit by point tests.
      if(MappedClazz == "DragManager")
        return false; 
      else
        return base.HitTest(localPoint);
    }

    protected override object[] GetRuntimeTokenValues()
    {
      // The runtime token pairs the "qtquick" tag with this item's id.
      return new object[] {"qtquick", id};
    }

    /// <summary>
    /// Calls the visitor with each QtQuick ancestor (id, element), nearest first, until it returns false.
    /// </summary>
    void VisitAncestors(Func<long, QtQuickFlavorElement, bool> visitor)
    {
      // The walk stops at the first container that is not a QtQuick element, so it never leaves
      // the QtQuick tree.
      for (var ancestor = containerFlavorElement as QtQuickFlavorElement; ancestor != null;
           ancestor = ancestor.containerFlavorElement as QtQuickFlavorElement)
      {
        if (!visitor(ancestor.id, ancestor))
          return;
      }
    }
  }
  
}
