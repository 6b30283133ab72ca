/*
 * Wraps one SAP GUI scripting component (GuiVComponent) as a Ranorex flavor element, so the
 * automation core can read and write its attributes, invoke actions, and query its geometry, focus
 * and visibility. The role comes from the component's Type string through a static table, but
 * shell components are first told apart by their Text. InvokeAction, GetAttributeValue and
 * SetAttributeValue then dispatch on that role and on the attribute or action name, reaching typed
 * SAP interfaces through a per-element SapInstanceCache. Each element keeps a link to its
 * container element, and EnsureVisible, Visible and HasFocus walk that chain upward. Many COM
 * calls are wrapped so a vanished component yields a default value instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using NLog;
using Interop.SAPFEWSELib;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using System.Windows.Forms;

namespace Ranorex.Plugin
{
    /// <summary>
    /// SAP UI flavor element.
    /// </summary>
    public partial class SapFlavorElement : FlavorElement
    {
        /// <summary>
        /// Used only to log COM failures raised while reading role-specific attributes in
        /// GetAttributeValue.
        /// </summary>
        private static readonly Logger logger;
        /// <summary>
        /// Pixel amount subtracted from a container's rectangle for each visible scrollbar, both
        /// when scrolling in EnsureVisible and when clipping in CalcAncestorIntersection.
        /// </summary>
        private const int ScrollbarThickness=18;
        /// <summary>
        /// Maps a SAP component Type string to a Ranorex role. The default comparer makes lookups
        /// case-sensitive, and a type missing from the table gets Role.Unknown in MapClassToRole.
        /// </summary>
        private static readonly Dictionary<string, Role> classRoleMap;
        private readonly SapInstanceCache instanceCache;
        protected GuiVComponent sapComp;
        /// <summary>
        /// Captured at construction so GetRuntimeTokenValues can still build a token after the live
        /// component stops answering.
        /// </summary>
        private readonly string sapCompType;
        private string id;
        /// <summary>
        /// Parent link for the element tree. EnsureVisible, CalcAncestorIntersection and
        /// ContainerWindowFlavorElement climb it, and a tab uses its container's rectangle as its
        /// own.
        /// </summary>
        private FlavorElement containerFlavorElement;

        /// <summary>
        /// Fills the role table once per process. Several mappings are not one to one: GuiMenu
        /// becomes MenuItem, GuiOkCodeField becomes ComboBox, GuiLabel becomes Text, and plain
        /// GuiShell falls back to Container when MapClassToRole does not recognize the shell's
        /// Text.
        /// </summary>
        static SapFlavorElement()
        {
            logger=LogManager.GetCurrentClassLogger();
            classRoleMap=new Dictionary<string, Role>();
            classRoleMap["GuiBox"]=Role.Container;
            classRoleMap["GuiButton"]=Role.Button;
            classRoleMap["GuiCheckBox"]=Role.CheckBox;
            classRoleMap["GuiComboBox"]=Role.ComboBox;
            classRoleMap["GuiContainer"]=Role.Container;
            classRoleMap["GuiContainerShell"]=Role.Container;
            classRoleMap["GuiContextMenu"]=Role.ContextMenu;
            classRoleMap["GuiCTextField"]=Role.Text;
            classRoleMap["GuiCustomControl"]=Role.Unknown;
            classRoleMap["GuiDialogShell"]=Role.Container;
            classRoleMap["GuiDockShell"]=Role.Container;
            classRoleMap["GuiFrameWindow"]=Role.Form;
            classRoleMap["GuiGOSShell"]=Role.Container;
            classRoleMap["GuiLabel"]=Role.Text;
            classRoleMap["GuiListContainer"]=Role.List;
            classRoleMap["GuiMainWindow"]=Role.Form;
            classRoleMap["GuiMenu"]=Role.MenuItem;
            classRoleMap["GuiMenubar"]=Role.MenuBar;
            classRoleMap["GuiMessageWindow"]=Role.Form;
            classRoleMap["GuiModalWindow"]=Role.Form;
            classRoleMap["GuiOkCodeField"]=Role.ComboBox;
            classRoleMap["GuiPasswordField"]=Role.Text;
            classRoleMap["GuiRadioButton"]=Role.RadioButton;
            classRoleMap["GuiScrollbar"]=Role.ScrollBar;
            classRoleMap["GuiScrollContainer"]=Role.Container;
            classRoleMap["GuiShell"]=Role.Container;
            classRoleMap["GuiSimpleContainer"]=Role.Container;
            classRoleMap["GuiSplitterShell"]=Role.Container;
            classRoleMap["GuiStatusbar"]=Role.StatusBar;
            classRoleMap["GuiStatusPane"]=Role.Container;
            classRoleMap["GuiTab"]=Role.TabPage;
            classRoleMap["GuiTableControl"]=Role.Table;
            classRoleMap["GuiTabStrip"]=Role.TabPageList;
            classRoleMap["GuiTextField"]=Role.Text;
            classRoleMap["GuiTitlebar"]=Role.TitleBar;
            classRoleMap["GuiToolbar"]=Role.ToolBar;
            classRoleMap["GuiUserArea"]=Role.Container;
            classRoleMap["GuiVContainer"]=Role.Container;
        }

        /// <summary>
        /// Reads Type and Id from the COM object at once, so constructing requires a live
        /// component. The instance cache is built for this same component.
        /// </summary>
        internal SapFlavorElement(GuiVComponent sapComp, FlavorElement containerFlavorElement)
            : base("sap")
        {
            this.containerFlavorElement=containerFlavorElement;
            this.sapComp=sapComp;
            sapCompType=sapComp.Type;
            id=sapComp.Id;
            instanceCache=new SapInstanceCache(sapComp);
        }

        /// <summary>
        /// Matches the element's role and the action name case by case, and each matching branch
        /// forwards to the typed SAP method. Any combination not listed throws
        /// NotSupportedException, including a supported name used on the wrong role.
        /// </summary>
        public override object InvokeAction(Element element, string name, object[] args)
        {
            if(element.Role==Role.Button&&name=="press")
            {
                // Action takes no arguments; the assertion rejects any argument list that does not
                // match the empty type list.
                AssertArgumentTypes(new Type[]{}, args);
                instanceCache.Get<GuiButton>().Press();
                return null;
            }
            if(element.Role==Role.RadioButton&&name=="select")
            {
                AssertArgumentTypes(new Type[]{}, args);
                instanceCache.Get<GuiRadioButton>().Select();
                return null;
            }
            if(element.Role==Role.TabPage&&name=="select")
            {
                AssertArgumentTypes(new Type[]{}, args);
                instanceCache.Get<GuiTab>().Select();
                return null;
            }
            if(element.Role==Role.MenuItem&&name=="select")
            {
                AssertArgumentTypes(new Type[]{}, args);
                instanceCache.Get<GuiMenu>().Select();
                return null;
            }
            // Available on every element carrying the sapelement capability, which
            // GetElementCapabilities always reports for this flavor.
            if(element.HasCapability("sapelement")&&name=="showcontextmenu")
            {
                AssertArgumentTypes(new Type[]{typeof(string)}, args, new bool[]{false});
                sapComp.ShowContextMenu();
                return null;
            }
            throw new NotSupportedException("The operation is not supported.");
        }

        /// <summary>
        /// Role-specific names are answered first. If no branch returns, control falls through to
        /// the generic sapelement names and then to a late-bound property lookup. A COMException
        /// anywhere in this path is logged and turned into null.
        /// </summary>
        public override object GetAttributeValue(Element element, string name)
        {
            try
            {
                if(element.Role==Role.Button)
                {
                    // Buttons are always reported as not pressed.
                    if(name=="pressed")
                        return false;
                    if(name=="text")
                        return sapComp.Text;
                }
                else if(element.Role==Role.CheckBox)
                {
                    if(name=="text")
                        return sapComp.Text;
                    if(name=="checked")
                        return instanceCache.Get<GuiCheckBox>().Selected!=0;
                    if(name=="checkstate")
                        return instanceCache.Get<GuiCheckBox>().Selected!=0 ? CheckState.Checked : CheckState.Unchecked;
                }
                else if(element.Role==Role.ComboBox)
                {
                    // An OK-code field is mapped to ComboBox but has no entry list, so the list
                    // attributes return fixed values meaning no selection, and only text is live.
                    if(sapComp is GuiOkCodeField)
                    {
                        if(name=="dropdownvisible")
                            return false;
                        if(name=="selecteditemindex")
                            return -1;
                        if(name=="selecteditemtext")
                            return "";
                        if(name=="text")
                            return instanceCache.Get<GuiOkCodeField>().Text;
                    }
                    else
                    {
                        if(name=="dropdownvisible")
                            return instanceCache.Get<GuiComboBox>().IsListBoxActive!=0;
                        // The SAP entry position is shifted down by one, so Pos 3 reports index 2.
                        // This matches the zero-based list index used when setting
                        // selecteditemindex.
                        if(name=="selecteditemindex")
                            return instanceCache.Get<GuiComboBox>().CurListBoxEntry.Pos-1;
                        if(name=="selecteditemtext")
                            return instanceCache.Get<GuiComboBox>().CurListBoxEntry.Value;
                        if(name=="text")
                            return instanceCache.Get<GuiComboBox>().Text;
                    }
                }
                else if(element.Role==Role.Container)
                {
                    if(name=="caption")
                        return sapComp.Text;
                }
                else if(element.Role==Role.List)
                {
                    // List selection is not read from SAP; the values for no selection are
                    // returned.
                    if(name=="selecteditemindex")
                        return -1;
                    if(name=="selecteditemtext")
                        return "";
                }
                else if(element.Role==Role.ProgressBar)
                {
                    // Progress values are not read from the component; all three report zero.
                    if(name=="value")
                        return 0d;
                    if(name=="minvalue")
                        return 0d;
                    if(name=="maxvalue")
                        return 0d;
                }
                else if(element.Role==Role.RadioButton)
                {
                    if(name=="text")
                        return sapComp.Text;
                    if(name=="checked")
                        return instanceCache.Get<GuiRadioButton>().Selected!=0;
                }
                else if(element.Role==Role.TabPage)
                {
                    if(name=="title")
                        return sapComp.Text;
                    // A tab counts as selected when its Id equals the Id of the selected tab in
                    // its parent tab strip. Visible uses the same test.
                    if(name=="selected")
                        return (sapComp.Parent as GuiTabStrip).SelectedTab.Id==instanceCache.Get<GuiTab>().Id;
                }
                else if(element.Role==Role.Text)
                {
                    // Labels expose their text as caption and report a null text. Other text
                    // components do the reverse.
                    if(name=="caption")
                    {
                        if(sapComp is GuiLabel)
                            return sapComp.Text;
                        return null;
                    }
                    if(name=="text")
                    {
                        if(sapComp is GuiLabel)
                        {
                            return null;
                        }
                        return sapComp.Text;
                    }
                    // Single-line fields report their caret position as the selection start, and
                    // GuiTextedit reports its real selection start. Every other text component
                    // reports 0.
                    if(name=="selectionstart")
                    {
                        if(sapComp is GuiTextField)
                            return instanceCache.Get<GuiTextField>().CaretPosition;
                        if(sapComp is GuiCTextField)
                            return instanceCache.Get<GuiCTextField>().CaretPosition;
                        if(sapComp is GuiTextedit)
                            return instanceCache.Get<GuiTextedit>().SelectionIndexStart;
                        return 0;
                    }
                    if(name=="selectionlength")
                    {
                        // Length is end minus start, so start 4 and end 9 give 5.
                        if(sapComp is GuiTextedit)
                            return instanceCache.Get<GuiTextedit>().SelectionIndexEnd-instanceCache.Get<GuiTextedit>().SelectionIndexStart;
                        return 0;
                    }
                    if(name=="selectiontext")
                    {
                        if(sapComp is GuiTextedit)
                        {
                            int start=instanceCache.Get<GuiTextedit>().SelectionIndexStart;
                            int end=instanceCache.Get<GuiTextedit>().SelectionIndexEnd;
                            // Takes end minus start characters from start, so start 2 and end 6
                            // return the four characters at indexes 2 through 5.
                            return instanceCache.Get<GuiTextedit>().Text.Substring(start, end-start);
                        }
                        return string.Empty;
                    }
                    if(name=="textcolor")
                    {
                        return null;
                    }
                    if(name=="backgroundcolor")
                    {
                        return null;
                    }
                }
                else if(element.Role==Role.MenuItem)
                {
                    if(name=="text")
                        return sapComp.Text;
                    if(name=="checked")
                        return false;
                    if(name=="image")
                        return null;
                }
                else if(element.Role==Role.DateTime)
                {
                    // The calendar stores its selection as eight-digit year-month-day strings,
                    // parsed with the invariant culture. Both value and startvalue read the start
                    // of the range.
                    if(name=="value" || name=="startvalue")
                        return System.DateTime.ParseExact(instanceCache.Get<GuiCalendar>().startSelection, "yyyyMMdd", CultureInfo.InvariantCulture);
                    if(name=="endvalue")
                        return System.DateTime.ParseExact(instanceCache.Get<GuiCalendar>().endSelection, "yyyyMMdd", CultureInfo.InvariantCulture);
                }
                // Reached for any role whose branch did not return. These names therefore also act
                // as fallbacks, for example text on a Table element.
                if(element.HasCapability("sapelement"))
                {
                    if(name=="name")
                        return sapComp.Name;
                    if(name=="type")
                        return sapComp.Type;
                    if(name=="text")
                        return sapComp.Text;
                    // An empty tooltip is reported as null rather than an empty string.
                    if(name=="tooltip")
                        return EmptyToNull(sapComp.Tooltip);
                    if(name=="iconname")
                        return sapComp.IconName;
                    // Wrapped so any exception while reading Changeable or Modified yields false
                    // instead of reaching the COMException handler.
                    if(name=="changeable")
                        return CatchAsDefault(() => sapComp.Changeable!=0, false);
                    if(name=="modified")
                        return CatchAsDefault(() => sapComp.Modified!=0, false);
                    // Hands out the raw COM object so callers can script it directly.
                    if(name=="sapcomponent")
                        return sapComp;
                    try
                    {
                        // Any other name is tried as a public instance property of the component,
                        // matched without regard to case. Any failure, including an unknown name,
                        // yields null.
                        return sapComp.GetType()
                            .InvokeMember(name, BindingFlags.IgnoreCase|BindingFlags.Instance|BindingFlags.Public|BindingFlags.GetProperty, null, sapComp, new object[]{});
                    }
                    catch(Exception)
                    {
                        return null;
                    }
                }
            }
            catch(COMException ex)
            {
                // Only COMException is caught here. The method then falls through to return null.
                logger.Warn($"GetAttributeValue '{name}' exception on type {sapComp.Type}: "+ex);
            }
            return null;
        }

        /// <summary>
        /// Adds StartValue and EndValue to the base descriptors only for calendar shells. These
        /// match the DateTime-role branches in the getter and setter, and the shell is recognized
        /// by the same Text test as in MapClassToRole.
        /// </summary>
        public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes,
                                                out IList<ActionDescriptor> actions)
        {
            base.GetDynamicDescriptors(out attributes, out actions);
            // add attributes on demand
            if(sapComp is GuiShell && sapComp.Text=="SAP.CalendarControl.1")
            {
                attributes.Add(new AttributeDescriptor("StartValue", "Date range start value.", typeof(System.DateTime)));
                attributes.Add(new AttributeDescriptor("EndValue", "Date range end value.", typeof(System.DateTime)));
            }
        }

        /// <summary>
        /// Dispatches on role and name like the getter. A name with no branch is ignored without an
        /// exception, and for roles outside the listed ones only text is writable.
        /// </summary>
        public override void SetAttributeValue(Element element, string name, object value)
        {
            if(element.Role==Role.CheckBox)
            {
                if(name=="checked")
                {
                    // The type is checked before the cast, so a non-bool value fails in the
                    // assertion rather than in the cast.
                    AssertArgumentType(typeof(bool), value);
                    // Translates the bool into the integer form that Selected uses.
                    if((bool)value)
                        instanceCache.Get<GuiCheckBox>().Selected=1;
                    else
                        instanceCache.Get<GuiCheckBox>().Selected=0;
                    return;
                }
            }
            else if(element.Role==Role.ComboBox)
            {
                if(sapComp is GuiOkCodeField)
                {
                    if(name=="text")
                    {
                        AssertArgumentType(typeof(string), value);
                        instanceCache.Get<GuiOkCodeField>().Text=(string)value;
                        return;
                    }
                }
                else
                {
                    if(name=="selecteditemindex")
                    {
                        AssertArgumentType(typeof(int), value);
                        // Entries are copied into a list so they can be indexed. The entry's Key
                        // is assigned to select it, and an index outside the list throws from the
                        // List indexer.
                        var entries=GetListFromEnumerable<GuiComboBoxEntry>(instanceCache.Get<GuiComboBox>().Entries);
                        instanceCache.Get<GuiComboBox>().Key=entries[(int)value].Key;
                        return;
                    }
                    if(name=="selecteditemtext")
                    {
                        AssertArgumentType(typeof(string), value);
                        // Both selecteditemtext and text select by assigning the combo box Value.
                        instanceCache.Get<GuiComboBox>().Value=(string)value;
                        return;
                    }
                    if(name=="text")
                    {
                        AssertArgumentType(typeof(string), value);
                        instanceCache.Get<GuiComboBox>().Value=(string)value;
                        return;
                    }
                    if(name=="dropdownvisible")
                    {
                        // The value is type-checked and then ignored, so scripts that set it do
                        // not fail.
                        AssertArgumentType(typeof(bool), value);
                        // don't know how to do that, but we don't want an exception if the user tries it..
                        return;
                    }
                }
            }
            else if(element.Role==Role.DateTime)
            {
                // The value is converted before the name is checked. A string is parsed with the
                // invariant culture, and anything that is neither a string nor a DateTime fails
                // the cast for every name.
                var sapCalendar=instanceCache.Get<GuiCalendar>();
                string CalendarDateFormat="yyyyMMdd";
                if(value is string)
                {
                    value=System.DateTime.Parse((string)value, CultureInfo.InvariantCulture);
                }
                var dt=((System.DateTime)value).ToString(CalendarDateFormat);
                if(name=="value")
                {
                    // SelectionInterval takes start and end joined by a comma. Setting value
                    // collapses the range to a single day.
                    sapCalendar.SelectionInterval=$"{dt},{dt}";
                    return;
                }
                if(name=="startvalue")
                {
                    // Changing the start keeps the calendar's current end date, and changing the
                    // end keeps the current start.
                    sapCalendar.SelectionInterval=$"{dt},{sapCalendar.endSelection}";
                    return;
                }
                if(name=="endvalue")
                {
                    sapCalendar.SelectionInterval=$"{sapCalendar.startSelection},{dt}";
                    return;
                }
            }
            else
            {
                // Any other role accepts only text, written straight to the component.
                if(name=="text")
                {
                    AssertArgumentType(typeof(string), value);
                    sapComp.Text=(string)value;
                    return;
                }
            }
        }

        /// <summary>
        /// Expects an enumerable COM collection and casts each item to T. It copies the items into
        /// a List so they can be reached by position.
        /// </summary>
        private static List<T> GetListFromEnumerable<T>(object comboEntries) where T:class
        {
            var entryList=new List<T>();
            foreach(var entry in (comboEntries as System.Collections.IEnumerable))
            {
                entryList.Add((T)entry);
            }
            return entryList;
        }

        /// <summary>
        /// Turns both null and the empty string into null, and returns any other string unchanged.
        /// </summary>
        private static string EmptyToNull(string input)
        {
            if(!string.IsNullOrEmpty(input))
                return input;
            return null;
        }

        public delegate object VoidCaller();

        /// <summary>
        /// Runs the delegate and returns def if it throws any exception.
        /// </summary>
        private static object CatchAsDefault(VoidCaller vc, object def)
        {
            try
            {
                return vc();
            }
            catch(Exception)
            {
                return def;
            }
        }

        /// <summary>
        /// Parses a comma-separated list of integers and inclusive ranges, so "1,3-5" yields 1, 3,
        /// 4, 5. Empty items such as a trailing comma are skipped, and a range with from greater
        /// than to adds nothing. A malformed number throws FormatException from int.Parse.
        /// </summary>
        public static List<int> ParseSelection(string s)
        {
            var lst=new List<int>();
            foreach(string item in s.Split(','))
            {
                if(!string.IsNullOrEmpty(item))
                    if(item.Contains("-"))
                    {
                        var h=item.Split('-');
                        int from=int.Parse(h[0]);
                        int to=int.Parse(h[1]);
                        for(int i=from; i<=to; i++)
                        {
                            lst.Add(i);
                        }
                    }
                    else
                    {
                        lst.Add(int.Parse(item));
                    }
            }
            return lst;
        }

        /// <summary>
        /// Walks up the container chain. For each scroll container or user area it computes how
        /// many pixels the target lies outside the container's visible part and moves the matching
        /// scrollbar by that amount. It returns true unless any exception occurs.
        /// </summary>
        public override bool EnsureVisible()
        {
            try
            {
                // The target rectangle is taken once, before any scrolling, and every ancestor is
                // compared against this same rectangle.
                var targetRect=ElementRectangle;
                var containerFlavorElem=containerFlavorElement as SapFlavorElement;
                while(containerFlavorElem!=null)
                {
                    var containerRect=containerFlavorElem.ElementRectangle;
                    GuiScrollbar hScrollbar=null;
                    GuiScrollbar vScrollbar=null;
                    var scrollContainer=containerFlavorElem.sapComp as GuiScrollContainer;
                    if(scrollContainer!=null)
                    {
                        hScrollbar=scrollContainer.HorizontalScrollbar;
                        vScrollbar=scrollContainer.VerticalScrollbar;
                    }
                    var userArea=containerFlavorElem.sapComp as GuiUserArea;
                    if(userArea!=null)
                    {
                        hScrollbar=userArea.HorizontalScrollbar;
                        vScrollbar=userArea.VerticalScrollbar;
                    }
                    bool hVisible=IsVisibleScrollbar(hScrollbar);
                    if(hVisible)
                    {
                        containerRect.Width-=ScrollbarThickness;
                    }
                    bool vVisible=IsVisibleScrollbar(vScrollbar);
                    if(vVisible)
                    {
                        containerRect.Height-=ScrollbarThickness;
                    }
                    var delta=Geometry.CalculateEnsureVisibleScrollPixels(containerRect, targetRect, true);
                    if(delta.X!=0 & hVisible)
                    {
                        // The pixel delta is added to the current position and clamped into the
                        // scrollbar's range. For example, position 100, delta 50 and maximum 120
                        // give 120.
                        hScrollbar.Position=Math.Max(Math.Min(hScrollbar.Position+delta.X, hScrollbar.Maximum), hScrollbar.Minimum);
                    }
                    if(delta.Y!=0 & vVisible)
                    {
                        vScrollbar.Position=Math.Max(Math.Min(vScrollbar.Position+delta.Y, vScrollbar.Maximum), vScrollbar.Minimum);
                    }
                    // The loop ends at the first container that is not a SapFlavorElement, or at
                    // null.
                    containerFlavorElem=containerFlavorElem.containerFlavorElement as SapFlavorElement;
                }
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Focus failures are swallowed, so the caller gets no error if SAP refuses focus.
        /// </summary>
        public override void Focus()
        {
            try
            {
                sapComp.SetFocus();
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Point-based child lookup is not done by this element; it returns an empty lineage with
        /// no refine mode.
        /// </summary>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode=FindRefineMode.None;
            return new LinkedList<FlavorElement>();
        }

        /// <summary>
        /// Every element gets the single capability sapelement, and its preferred capability is
        /// named after its mapped role.
        /// </summary>
        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role=MapClassToRole();
            capabilities=new string[]{"sapelement"};
            preferredCap=role.Name;
        }

        /// <summary>
        /// A tab reports its container's rectangle, and other components report their screen
        /// position and size. Any failure gives Rectangle.Empty, which makes Visible false through
        /// the ancestor intersection.
        /// </summary>
        public override Rectangle ElementRectangle {
            get {
                try
                {
                    if(sapComp is GuiTab)
                        return containerFlavorElement.ElementRectangle;
                    return new Rectangle(sapComp.ScreenLeft, sapComp.ScreenTop, sapComp.Width, sapComp.Height);
                }
                catch(Exception)
                {
                    return Rectangle.Empty;
                }
            }
        }
        /// <summary>
        /// Reports every element as enabled.
        /// </summary>
        public override bool Enabled {
            get {
                try
                {
                    return true;
                }
                catch(Exception)
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// True only for elements that MapClassToRole maps to Tree, which here means shells whose
        /// Text names the table tree control.
        /// </summary>
        public override bool ForceGeometricSearchAll {
            get {
                return MapClassToRole()==Role.Tree;
            }
        }

        /// <summary>
        /// Compares this component's Id with both the GUI focus and the system focus of the root
        /// frame window. It is false when no frame window is found or anything throws.
        /// </summary>
        public override bool HasFocus {
            get {
                try
                {
                    var focusedsapComp=GetSapRootWindow();
                    return focusedsapComp!=null && ((focusedsapComp.GuiFocus!=null && sapComp.Id==focusedsapComp.GuiFocus.Id)
                        || (focusedsapComp.SystemFocus!=null && sapComp.Id==focusedsapComp.SystemFocus.Id));
                }
                catch(Exception)
                {
                    return false;
                }
            }
        }

        public override bool IsClientRectangle {
            get {
                return false;
            }
        }

        /// <summary>
        /// Reading Id forces a COM call, which throws once the underlying component is gone.
        /// </summary>
        public override bool Valid {
            get {
                try
                {
                    var discard=sapComp.Id;
                    return true;
                }
                catch(Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// A tab is visible only while it is the selected tab of its strip. Any other element is
        /// visible when some part of it survives clipping by all its ancestors.
        /// </summary>
        public override bool Visible {
            get {
                try
                {
                    if(SapComp is GuiTab)
                        return (sapComp.Parent as GuiTabStrip).SelectedTab.Id==instanceCache.Get<GuiTab>().Id;
                    var ab=CalcAncestorIntersection();
                    return !ab.IsEmpty;
                }
                catch(Exception)
                {
                    return false;
                }
            }
        }
        internal FlavorElement ContainerFlavorElement {
            get {
                return containerFlavorElement;
            }
            set {
                containerFlavorElement=value;
            }
        }

        /// <summary>
        /// Climbs past plain SAP elements until it reaches a SapWindowFlavorElement. It returns
        /// null if the chain ends at null or at some other kind of element first.
        /// </summary>
        internal SapWindowFlavorElement ContainerWindowFlavorElement {
            get {
                var ci=containerFlavorElement;
                while(!(ci is SapWindowFlavorElement) && ci is SapFlavorElement)
                {
                    ci=(ci as SapFlavorElement).containerFlavorElement;
                }
                return ci as SapWindowFlavorElement;
            }
        }
        internal SapInstanceCache IC {
            get {
                return instanceCache;
            }
        }

        /// <summary>
        /// Assigning here does not rebuild instanceCache or sapCompType, which still belong to the
        /// component given at construction.
        /// </summary>
        internal GuiVComponent SapComp {
            get {
                return sapComp;
            }
            set {
                sapComp=value;
            }
        }

        /// <summary>
        /// A scrollbar counts as visible only if it exists and its range is positive; minimum 0 and
        /// maximum 0 count as hidden.
        /// </summary>
        private static bool IsVisibleScrollbar(GuiScrollbar guiScrollbar)
        {
            return guiScrollbar!=null && (guiScrollbar.Maximum-guiScrollbar.Minimum)>0;
        }

        /// <summary>
        /// Clips the element's rectangle by each ancestor's rectangle, first shrinking that
        /// rectangle for visible scrollbars. An element at 0,0 size 100x100 inside a container at
        /// 50,0 size 100x100 leaves 50,0 size 50x100. The walk stops early once the result is
        /// empty.
        /// </summary>
        private Rectangle CalcAncestorIntersection()
        {
            var intersect=ElementRectangle;
            var containerFlavorElem=containerFlavorElement as SapFlavorElement;
            while(containerFlavorElem!=null)
            {
                var containerRect=containerFlavorElem.ElementRectangle;
                var scrollContainer=containerFlavorElem.sapComp as GuiScrollContainer;
                // A component that is a scroll container is handled here and never through the
                // user-area branch, whereas EnsureVisible checks both.
                if(scrollContainer!=null)
                {
                    if(IsVisibleScrollbar(scrollContainer.HorizontalScrollbar))
                    {
                        containerRect.Width-=ScrollbarThickness;
                    }
                    if(IsVisibleScrollbar(scrollContainer.VerticalScrollbar))
                    {
                        containerRect.Height-=ScrollbarThickness;
                    }
                }
                else
                {
                    var userArea=containerFlavorElem.sapComp as GuiUserArea;
                    if(userArea!=null)
                    {
                        if(IsVisibleScrollbar(userArea.HorizontalScrollbar))
                        {
                            containerRect.Width-=ScrollbarThickness;
                        }
                        if(IsVisibleScrollbar(userArea.VerticalScrollbar))
                        {
                            containerRect.Height-=ScrollbarThickness;
                        }
                    }
                }
                intersect.Intersect(containerRect);
                if(intersect.IsEmpty)
                    break;
                containerFlavorElem=containerFlavorElem.containerFlavorElement as SapFlavorElement;
            }
            return intersect;
        }

        /// <summary>
        /// Returns null when there is no window container, or when its component is not a
        /// GuiFrameWindow.
        /// </summary>
        private GuiFrameWindow GetSapRootWindow()
        {
            var cw=ContainerWindowFlavorElement;
            if(cw==null)
                return null;
            return cw.SapComp as GuiFrameWindow;
        }

        /// <summary>
        /// For GuiBox components only points with a local Y of at most 20 hit, so Y 20 hits and Y
        /// 21 misses. Every other component accepts every point.
        /// </summary>
        protected internal override bool HitTest(Point localPoint)
        {
            if(sapComp is GuiBox && localPoint.Y>20)
                return false;
            return true;
        }

        /// <summary>
        /// Shells are first classified by their Text. A shell with an unrecognized Text falls
        /// through to the Type table like any other component.
        /// </summary>
        private Role MapClassToRole()
        {
            Role r;
            if(sapComp is GuiShell)
            {
                string shellType=sapComp.Text;
                if(shellType=="SAP.TableTreeControl.1")
                    return Role.Tree;
                if(shellType=="SAPGUI.ImageCtrl.1")
                    return Role.Picture;
                if(shellType=="SAP.Toolbar.1")
                    return Role.ToolBar;
                if(shellType=="SAPGUI.GridViewCtrl.1")
                    return Role.Table;
                if(shellType=="SAP.CalendarControl.1")
                    return Role.DateTime;
                if(shellType=="APOGRID.IgridCtrl.1")
                    return Role.Table;
            }
            if(classRoleMap.TryGetValue(sapComp.Type, out r))
                return r;
            return Role.Unknown;
        }

        /// <summary>
        /// Always true, so elements of this flavor are not cached.
        /// </summary>
        protected internal override bool DontCache {
            get {
                return true;
            }
        }

        /// <summary>
        /// The normal token is the flavor, the component type and its Id. If the COM object no
        /// longer answers, the token becomes sapX plus the type captured at construction.
        /// </summary>
        protected override object[] GetRuntimeTokenValues()
        {
            try
            {
                return new object[]{"sap", sapComp.Type, sapComp.Id};
            }
            catch(Exception)
            {
                return new object[]{"sapX", sapCompType};
            }
        }
    }
}
