// The members of the stand-in coclass interfaces (SAPFEWSELib.CoClassInterfaces.cs) on their classes.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib
{
    internal partial class GuiApoGridClass
    {
        /// <summary>
        /// Each extern accessor here has no C# body. MethodImplOptions.InternalCall with
        /// MethodCodeType.Runtime tells the runtime to supply the call on the COM object. An extern
        /// accessor without that attribute has nothing for the runtime to run, so any accessor
        /// added to this file needs its own copy.
        /// </summary>
        public virtual extern int VisibleRowCount { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        /// <summary>
        /// VisibleColumnCount, like VisibleRowCount above, has no DispId, matching GuiApoGrid. Each
        /// member in this file mirrors the type, accessors and DispId of its interface counterpart
        /// and must stay in step with it.
        /// </summary>
        public virtual extern int VisibleColumnCount { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    internal partial class GuiApplicationClass
    {
        /// <summary>
        /// Name is under 32001, as on GuiApplication and on GuiVComponentClass.
        /// </summary>
        [DispId(32001)] public virtual extern string Name { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        /// <summary>
        /// Connections returns GuiComponentCollection, the same type as Sessions and the Children
        /// members below.
        /// </summary>
        [DispId(32900)] public virtual extern GuiComponentCollection Connections { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        /// <summary>
        /// MajorVersion, MinorVersion and Patchlevel keep DispIds 32909, 32910 and 32919 and have
        /// getters only, as on GuiApplication.
        /// </summary>
        [DispId(32909)] public virtual extern int MajorVersion { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(32910)] public virtual extern int MinorVersion { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(32919)] public virtual extern int Patchlevel { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    internal partial class GuiCTextFieldClass
    {
        /// <summary>
        /// CaretPosition has no DispId; it is declared the same way on GuiTextFieldClass further
        /// down.
        /// </summary>
        public virtual extern int CaretPosition { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    internal partial class GuiCalendarClass
    {
        /// <summary>
        /// startSelection and endSelection are getter-only and keep their lower-case first letter,
        /// so they must match the interface spelling exactly.
        /// </summary>
        public virtual extern string startSelection { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        public virtual extern string endSelection { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        /// <summary>
        /// SelectionInterval has both accessors, and each carries its own MethodImpl attribute.
        /// </summary>
        public virtual extern string SelectionInterval { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
    }

    internal partial class GuiCheckBoxClass
    {
        /// <summary>
        /// Selected is a settable sbyte under 32011, the number GuiCheckBox uses.
        /// </summary>
        [DispId(32011)] public virtual extern sbyte Selected { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
    }

    internal partial class GuiComboBoxClass
    {
        /// <summary>
        /// Text is getter-only here, while GuiVComponentClass declares a setter under the same
        /// 32000.
        /// </summary>
        [DispId(32000)] public virtual extern string Text { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        /// <summary>
        /// Key and Value, under 32300 and 32301, are the settable members of this class.
        /// </summary>
        [DispId(32300)] public virtual extern string Key { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
        [DispId(32301)] public virtual extern string Value { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
        /// <summary>
        /// Entries is typed object, so callers see no element type.
        /// </summary>
        [DispId(32302)] public virtual extern object Entries { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(32304)] public virtual extern sbyte IsListBoxActive { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        /// <summary>
        /// CurListBoxEntry returns GuiComboBoxEntry under 32305, after IsListBoxActive at 32304.
        /// </summary>
        [DispId(32305)] public virtual extern GuiComboBoxEntry CurListBoxEntry { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    internal partial class GuiConnectionClass
    {
        /// <summary>
        /// Id is under 32025. The same number appears on GuiFrameWindowClass, GuiSessionClass,
        /// GuiTabClass, GuiTableControlClass and GuiVComponentClass.
        /// </summary>
        [DispId(32025)] public virtual extern string Id { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        /// <summary>
        /// Sessions is under 33000, then Description and ConnectionString under 33002 and 33003;
        /// all three are getter-only.
        /// </summary>
        [DispId(33000)] public virtual extern GuiComponentCollection Sessions { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(33002)] public virtual extern string Description { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(33003)] public virtual extern string ConnectionString { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    internal partial class GuiFrameWindowClass
    {
        /// <summary>
        /// Id and Text share 32025 and 32000 with GuiVComponentClass, but Text has no setter here.
        /// </summary>
        [DispId(32025)] public virtual extern string Id { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(32000)] public virtual extern string Text { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        /// <summary>
        /// Iconic is an sbyte, not a bool, so it has to be compared as a number.
        /// </summary>
        [DispId(32400)] public virtual extern sbyte Iconic { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        /// <summary>
        /// Handle is an int under 32420, a different number from GuiToolbarControlClass.Handle at
        /// 33702.
        /// </summary>
        [DispId(32420)] public virtual extern int Handle { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        /// <summary>
        /// SystemFocus and GuiFocus return the GuiVComponent interface, under 32421 and 32422.
        /// </summary>
        [DispId(32421)] public virtual extern GuiVComponent SystemFocus { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(32422)] public virtual extern GuiVComponent GuiFocus { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    internal partial class GuiOkCodeFieldClass
    {
        /// <summary>
        /// Text on GuiOkCodeFieldClass has a setter under 32000, unlike GuiComboBoxClass and
        /// GuiTexteditClass.
        /// </summary>
        [DispId(32000)] public virtual extern string Text { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
    }

    internal partial class GuiRadioButtonClass
    {
        /// <summary>
        /// Selected is under 32500, not the 32011 of GuiCheckBoxClass or the 33430 of
        /// GuiTableRowClass.
        /// </summary>
        [DispId(32500)] public virtual extern sbyte Selected { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
    }

    internal partial class GuiScrollContainerClass
    {
        /// <summary>
        /// The scrollbar pair is under 32600 and 32601, the same pair GuiTableControlClass and
        /// GuiUserAreaClass use.
        /// </summary>
        [DispId(32600)] public virtual extern GuiScrollbar HorizontalScrollbar { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(32601)] public virtual extern GuiScrollbar VerticalScrollbar { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    internal partial class GuiSessionClass
    {
        /// <summary>
        /// Id is under 32025 and Info under 32802, both getter-only.
        /// </summary>
        [DispId(32025)] public virtual extern string Id { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(32802)] public virtual extern GuiSessionInfo Info { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        /// <summary>
        /// Busy is the only bool member in this file.
        /// </summary>
        [DispId(32803)] public virtual extern bool Busy { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        /// <summary>
        /// TestToolMode is the only int here with a setter, and both of its accessors carry the
        /// MethodImpl attribute.
        /// </summary>
        [DispId(32813)] public virtual extern int TestToolMode { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
        /// <summary>
        /// Children is under 32019, as on GuiVContainerClass.
        /// </summary>
        [DispId(32019)] public virtual extern GuiComponentCollection Children { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    internal partial class GuiShellClass
    {
        /// <summary>
        /// SubType, getter-only under 33700, is the only member added for GuiShellClass in this
        /// file.
        /// </summary>
        [DispId(33700)] public virtual extern string SubType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    internal partial class GuiTabClass
    {
        /// <summary>
        /// Id is under 32025, as on the other classes that expose it.
        /// </summary>
        [DispId(32025)] public virtual extern string Id { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    internal partial class GuiTabStripClass
    {
        /// <summary>
        /// SelectedTab has no DispId and returns the GuiTab interface, not GuiTabClass.
        /// </summary>
        public virtual extern GuiTab SelectedTab { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    internal partial class GuiTableColumnClass
    {
        /// <summary>
        /// Title is under 33420 and is getter-only.
        /// </summary>
        [DispId(33420)] public virtual extern string Title { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    internal partial class GuiTableControlClass
    {
        /// <summary>
        /// Id, ScreenTop, Width and Height use the same numbers GuiVComponentClass uses for these
        /// names. This class has no ScreenLeft.
        /// </summary>
        [DispId(32025)] public virtual extern string Id { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(32047)] public virtual extern int ScreenTop { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(32005)] public virtual extern int Width { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(32006)] public virtual extern int Height { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(32600)] public virtual extern GuiScrollbar HorizontalScrollbar { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(32601)] public virtual extern GuiScrollbar VerticalScrollbar { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        /// <summary>
        /// Columns and Rows return GuiCollection under 33402 and 33404. This is a different type
        /// from GuiComponentCollection.
        /// </summary>
        [DispId(33402)] public virtual extern GuiCollection Columns { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(33404)] public virtual extern GuiCollection Rows { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        /// <summary>
        /// RowCount and VisibleRowCount are under 33412 and 33413, while
        /// GuiApoGridClass.VisibleRowCount has no DispId.
        /// </summary>
        [DispId(33412)] public virtual extern int RowCount { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(33413)] public virtual extern int VisibleRowCount { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    internal partial class GuiTableRowClass
    {
        /// <summary>
        /// A row's Selected is settable, under 33430.
        /// </summary>
        [DispId(33430)] public virtual extern sbyte Selected { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
    }

    internal partial class GuiTextFieldClass
    {
        /// <summary>
        /// CaretPosition has no DispId, as on GuiCTextFieldClass.
        /// </summary>
        public virtual extern int CaretPosition { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    internal partial class GuiTexteditClass
    {
        /// <summary>
        /// Text is getter-only under 32000; the two selection indexes have no DispId.
        /// </summary>
        [DispId(32000)] public virtual extern string Text { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        public virtual extern int SelectionIndexStart { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        public virtual extern int SelectionIndexEnd { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    internal partial class GuiToolbarControlClass
    {
        /// <summary>
        /// ButtonCount has no DispId, while Handle below does.
        /// </summary>
        public virtual extern int ButtonCount { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(33702)] public virtual extern int Handle { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    internal partial class GuiUserAreaClass
    {
        /// <summary>
        /// Uses the same scrollbar pair as GuiScrollContainerClass.
        /// </summary>
        [DispId(32600)] public virtual extern GuiScrollbar HorizontalScrollbar { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(32601)] public virtual extern GuiScrollbar VerticalScrollbar { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    internal partial class GuiVComponentClass
    {
        /// <summary>
        /// GuiVComponentClass has the longest member list in this file: thirteen getters, of which
        /// only Text also has a setter.
        /// </summary>
        [DispId(32025)] public virtual extern string Id { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(32001)] public virtual extern string Name { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(32015)] public virtual extern string Type { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        /// <summary>
        /// Text has a setter here, the only class besides GuiOkCodeFieldClass where DispId 32000 is
        /// settable.
        /// </summary>
        [DispId(32000)] public virtual extern string Text { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
        [DispId(32008)] public virtual extern string Tooltip { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(32037)] public virtual extern string IconName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        /// <summary>
        /// Changeable and Modified are sbyte, so each has to be compared as a number.
        /// </summary>
        [DispId(32009)] public virtual extern sbyte Changeable { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(32030)] public virtual extern sbyte Modified { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        /// <summary>
        /// Parent is typed object, leaving its real type to be found at run time.
        /// </summary>
        [DispId(32038)] public virtual extern object Parent { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        /// <summary>
        /// ScreenLeft and ScreenTop are under 32046 and 32047, and Width and Height under 32005 and
        /// 32006. Each is read by its own call.
        /// </summary>
        [DispId(32046)] public virtual extern int ScreenLeft { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(32047)] public virtual extern int ScreenTop { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(32005)] public virtual extern int Width { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(32006)] public virtual extern int Height { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    internal partial class GuiVContainerClass
    {
        /// <summary>
        /// Children is under 32019, as on GuiSessionClass.
        /// </summary>
        [DispId(32019)] public virtual extern GuiComponentCollection Children { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }
}
