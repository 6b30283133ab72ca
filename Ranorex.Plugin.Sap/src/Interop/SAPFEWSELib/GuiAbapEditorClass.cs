/*
 * Declares a COM wrapper class, found by its GUID, that gives managed code the members of an ABAP
 * source editor control. No method has a managed body: each is an extern stub, and the runtime
 * forwards the call through the COM interfaces the class implements, matching each member by its
 * dispatch ID. Strings cross the boundary as BSTRs, found components come back as COM interface
 * pointers, and yes/no results come back as sbyte rather than bool. The class holds no managed
 * state, so whatever links one call to the next, such as a selection made before it is acted on,
 * lives in the COM object.
 */
namespace Interop.SAPFEWSELib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// ComImport marks the class as defined by COM, and the Guid is the class identifier the
    /// runtime uses to create or match the object, so changing it makes creation fail or bind a
    /// different class. FCanCreate records that the type library allows creation, so new can create
    /// an instance where that class is registered. ClassInterfaceType.None means no class interface
    /// is generated, which leaves ISapAbapEditorTarget and GuiAbapEditor as the interfaces that
    /// describe this object.
    /// </summary>
    [ComImport()]
    [Guid("233B59C3-86C0-4A06-B5CD-27BBA95DA90B")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    internal class GuiAbapEditorClass : ISapAbapEditorTarget, GuiAbapEditor
    {
        
        /// <summary>
        /// Every member below has an extern body with InternalCall, so the runtime supplies the
        /// implementation and routes the call to the COM object. PreserveSig keeps each signature
        /// exactly as declared. DispId names the dispatch member the call binds to, so the numbers
        /// must match the COM type and not the order of declaration; a wrong number sends the call
        /// to another member or to none.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32024)]
        public extern virtual void SetFocus();

        /// <summary>
        /// Takes a managed bool for On and an optional VARIANT for InnerObject, which the caller
        /// may leave out. The sbyte result is passed back as a raw byte, so callers must test it
        /// themselves instead of receiving a bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32039)]
        public extern virtual sbyte Visualize(bool On, [Optional][MarshalAs(UnmanagedType.Struct)] object InnerObject);

        /// <summary>
        /// Here InnerObject is a string sent as a BSTR, unlike the VARIANT of the same name in
        /// Visualize. The result is a COM interface pointer wrapped as GuiCollection, and a null
        /// pointer from COM arrives as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(31194)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32068)]
        public extern virtual void ShowContextMenu();

        /// <summary>
        /// Id is sent as a BSTR, and Raise is an optional VARIANT the caller may omit. The match
        /// comes back typed only as GuiComponent; casting it to a more specific interface makes a
        /// COM QueryInterface call, which throws InvalidCastException if the object does not
        /// support that interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32029)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional][MarshalAs(UnmanagedType.Struct)] object Raise);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32026)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        
        /// <summary>
        /// Matches FindByName except that Type is an int rather than a BSTR, so moving between the
        /// two forms means changing the argument's type, not just the method name.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32034)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        
        /// <summary>
        /// Returns every match as a GuiComponentCollection, not the single GuiComponent of the
        /// FindBy forms, with the same split between a BSTR Type here and an int Type in the Ex
        /// form.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32035)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32036)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

        /// <summary>
        /// Three ways to choose a context menu entry, each taking one BSTR: a function code,
        /// visible text, or a position description. Whether a menu must first be opened with
        /// ShowContextMenu is decided by the COM object, not by anything here.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(34100)]
        public extern virtual void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(34101)]
        public extern virtual void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(34102)]
        public extern virtual void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);

        /// <summary>
        /// From here on most members take or return bare ints named p1 to p4 with no marshalling
        /// attributes, so they pass as 32-bit integers. Any numbering base, unit or range check for
        /// them is left to the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(500)]
        public extern virtual sbyte IsBookmark(int p1);

        /// <summary>
        /// SetBreakpoint and RemoveBreakpoint take the same single int argument, so one p1 value
        /// can be passed to all three.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(13)]
        public extern virtual sbyte IsBreakpointSet(int p1);

        /// <summary>
        /// The result is marshalled as IDispatch into a plain object, so it has no compile-time
        /// type here; callers reach its members only by late binding, for example through dynamic.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(502)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public extern virtual object GetNumberedBookmarks(int p1);

        /// <summary>
        /// Takes no arguments and returns an int; with GetLastVisibleLine, it gives the bounds a
        /// caller can pass to GetLineText for the part now on screen.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(20)]
        public extern virtual int GetFirstVisibleLine();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(503)]
        public extern virtual int GetLastVisibleLine();

        /// <summary>
        /// The BSTR is turned into a managed string; a null BSTR from COM becomes null, not an
        /// empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(27)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern virtual string GetSelectedText();

        /// <summary>
        /// Together with GetLineCount, this lets a caller read the whole text one line at a time.
        /// Whether p1 starts at zero or one is set by the COM object, so an off-by-one error shows
        /// up only at run time.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(504)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern virtual string GetLineText(int p1);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(505)]
        public extern virtual int GetLineCount();

        /// <summary>
        /// IsLineCollapsed and IsLineModified take a line argument while IsModified takes none; all
        /// three return sbyte flags.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(506)]
        public extern virtual sbyte IsLineCollapsed(int p1);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(507)]
        public extern virtual sbyte IsLineModified(int p1);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(508)]
        public extern virtual sbyte IsModified();

        /// <summary>
        /// The start and end lookups each take one int and return one int, so a result can be fed
        /// straight into ScrollToLine or ToggleStructureBlock.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(509)]
        public extern virtual int GetStructureBlockStartLine(int p1);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(510)]
        public extern virtual int GetStructureBlockEndLine(int p1);

        /// <summary>
        /// Line and column come from two separate calls, so a cursor move between them can give a
        /// pair that never held at the same moment.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(3)]
        public extern virtual int GetCursorLinePosition();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(4)]
        public extern virtual int GetCursorColumnPosition();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(511)]
        public extern virtual sbyte IsAutoCompleteOpen();

        /// <summary>
        /// GetAutoCompleteEntryCount and GetSelectedAutoComplete return ints of the same kind as
        /// the p1 taken by the entry getters that follow, so a caller can loop p1 up to the count.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(512)]
        public extern virtual int GetAutoCompleteEntryCount();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(513)]
        public extern virtual int GetSelectedAutoComplete();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(515)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern virtual string GetAutoCompleteEntryText(int p1);

        /// <summary>
        /// Unlike the string getters around it, this returns an sbyte flag for the same p1.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(516)]
        public extern virtual sbyte IsAutoCompleteEntryBold(int p1);

        /// <summary>
        /// The icon type and the sub-icon type come back as strings, not enums, so callers compare
        /// text.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(517)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern virtual string GetAutoCompleteIconType(int p1);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(518)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern virtual string GetAutoCompleteSubIconType(int p1);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(519)]
        public extern virtual sbyte IsAutoCompleteToolTipVisible();

        /// <summary>
        /// The delay is a bare int; this declaration gives it no unit.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(520)]
        public extern virtual int GetAutoCompleteToolTipDelay();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(110)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern virtual string GetCurrentToolTipText();

        /// <summary>
        /// The toolbar button getters index buttons by p1; the tooltip comes back as a BSTR string
        /// and the pressed state as an sbyte flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(111)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern virtual string GetAutoCompleteToolbarButtonToolTip(int p1);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(112)]
        public extern virtual sbyte IsAutoCompleteToolbarButtonPressed(int p1);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(114)]
        public extern virtual sbyte IsLineComment(int p1);

        /// <summary>
        /// Bookmarks are set and removed through one BSTR, p1, not through the int taken by
        /// IsBookmark and GetNumberedBookmarks; the format of that string is defined by the COM
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(1)]
        public extern virtual void SetBookmarks([MarshalAs(UnmanagedType.BStr)] string p1);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(2)]
        public extern virtual void RemoveBookmarks([MarshalAs(UnmanagedType.BStr)] string p1);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(5)]
        public extern virtual void SetSelectionPosInLine(int p1, int p2);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(6)]
        public extern virtual void GoNextBookMark();
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(7)]
        public extern virtual void GoPreviousBookMark();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(8)]
        public extern virtual void RemoveAllBookmarks();

        /// <summary>
        /// Takes two ints, while GoNumberedBookmark takes one; keep the shared argument in the same
        /// position when moving between them.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(9)]
        public extern virtual void ToggleNumberedBookmark(int p1, int p2);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(10)]
        public extern virtual void GoNumberedBookmark(int p1);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(11)]
        public extern virtual void SetBreakpoint(int p1);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(12)]
        public extern virtual void RemoveBreakpoint(int p1);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(14)]
        public extern virtual void RemoveAllBreakpoints();

        /// <summary>
        /// Word wrap mode and position each come as a Get and Set pair using int in both
        /// directions, so a value that was read can be written back to restore it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(15)]
        public extern virtual int GetWordWrapMode();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(16)]
        public extern virtual void SetWordWrapMode(int p1);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(17)]
        public extern virtual int GetWordWrapPosition();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(18)]
        public extern virtual void SetWordWrapPosition(int p1);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(21)]
        public extern virtual void ScrollToLine(int p1);

        /// <summary>
        /// The cursor moves take no arguments and return nothing; to learn where the cursor ended
        /// up, call GetCursorLinePosition and GetCursorColumnPosition afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(22)]
        public extern virtual void MoveCursorLineUp();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(23)]
        public extern virtual void MoveCursorLineDown();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(24)]
        public extern virtual void MoveCursorLineHome();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(25)]
        public extern virtual void MoveCursorLineEnd();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(26)]
        public extern virtual void MoveCursorDocumentEnd();

        /// <summary>
        /// SelectRange, SelectBlockRange and DeleteRange share the same four-int shape. The meaning
        /// and order of p1 to p4 are set only by the COM object, and since all four are int, the
        /// compiler cannot catch swapped arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(28)]
        public extern virtual void SelectRange(int p1, int p2, int p3, int p4);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(29)]
        public extern virtual void SelectBlockRange(int p1, int p2, int p3, int p4);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(30)]
        public extern virtual void DeleteRange(int p1, int p2, int p3, int p4);

        /// <summary>
        /// Takes an int, and GetUndoPosition returns one of the same type, so a position read
        /// earlier can be passed back in.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(31)]
        public extern virtual void Undo(int p1);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32)]
        public extern virtual int GetUndoPosition();

        /// <summary>
        /// The single BSTR is passed to the COM object unchanged, and the file is written on the
        /// COM side; any failure surfaces from the COM call.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(35)]
        public extern virtual void SaveToFile([MarshalAs(UnmanagedType.BStr)] string p1);

        /// <summary>
        /// The line feed style is a bare int with no enum to limit the values a caller may pass.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(39)]
        public extern virtual void SetLineFeedStyle(int p1);

        /// <summary>
        /// The clipboard operations take no arguments; which text they act on depends on the
        /// selection held by the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(40)]
        public extern virtual void ClipboardCut();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(41)]
        public extern virtual void ClipboardCopy();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(42)]
        public extern virtual void ClipboardPaste();
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(43)]
        public extern virtual void ClipboardRingPaste(int p1);

        /// <summary>
        /// The RTF and HTML clipboard contents come back as BSTR strings, so callers get the raw
        /// markup text.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(44)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern virtual string GetRTFClipboardContents();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(45)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern virtual string GetHTMLClipboardContents();

        /// <summary>
        /// Sends the text as a BSTR with two ints, giving the same kind of position pair used by
        /// SetSelectionPosInLine.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(47)]
        public extern virtual void InsertText([MarshalAs(UnmanagedType.BStr)] string p1, int p2, int p3);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(48)]
        public extern virtual void SelectAll();
        
        /// <summary>
        /// DeleteSelection acts on the current selection, while Delete, DeleteBack and the word
        /// forms act around the cursor; none takes arguments, so the state set by earlier calls
        /// decides the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(49)]
        public extern virtual void DeleteSelection();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(50)]
        public extern virtual void DeleteBack();
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(51)]
        public extern virtual void Delete();
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(52)]
        public extern virtual void DeleteWord();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(53)]
        public extern virtual void DeleteWordBack();

        /// <summary>
        /// Replaces whatever is currently selected with one BSTR; a prior SelectRange or SelectAll
        /// call decides what is replaced.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(55)]
        public extern virtual void ReplaceSelection([MarshalAs(UnmanagedType.BStr)] string p1);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(56)]
        public extern virtual void ToggleStructureBlock(int p1);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(57)]
        public extern virtual void InsertTab();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(58)]
        public extern virtual void UnTab();

        /// <summary>
        /// The editing commands from here to the option setters take no arguments and return
        /// nothing, so any effect can be seen only by reading text or state afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(61)]
        public extern virtual void AutoComplete();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(62)]
        public extern virtual void AutoExpand();
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(63)]
        public extern virtual void LowerCase();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(64)]
        public extern virtual void UpperCase();
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(65)]
        public extern virtual void SwapCase();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(66)]
        public extern virtual void Capitalize();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(67)]
        public extern virtual void Sentencize();

        /// <summary>
        /// Each editor option comes as a Set member taking an sbyte and an Enabled member returning
        /// one, so a value read from the getter can be passed straight back to restore the setting.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(68)]
        public extern virtual void SetAutoCorrect(sbyte p1);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(69)]
        public extern virtual sbyte AutoCorrectEnabled();
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(70)]
        public extern virtual void SetCorrectCaps(sbyte p1);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(71)]
        public extern virtual sbyte CorrectCapsEnabled();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(72)]
        public extern virtual void SetSmartTab(sbyte p1);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(73)]
        public extern virtual sbyte SmartTabEnabled();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(74)]
        public extern virtual void SetAutoBrace(sbyte p1);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(75)]
        public extern virtual sbyte AutoBraceEnabled();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(76)]
        public extern virtual void SetAutoIndent(sbyte p1);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(77)]
        public extern virtual sbyte AutoIndentEnabled();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(78)]
        public extern virtual void SetCodeHints(sbyte p1);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(79)]
        public extern virtual sbyte CodeHintsEnabled();
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(80)]
        public extern virtual void SetOverwriteMode(sbyte p1);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(81)]
        public extern virtual sbyte OverwriteModeEnabled();
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(82)]
        public extern virtual void ToggleCapsLock();
        
        /// <summary>
        /// The selected-line commands take no arguments, so the lines they change depend on the
        /// selection held by the COM object; make the selection first.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(83)]
        public extern virtual void JoinSelectedLines();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(84)]
        public extern virtual void CommentSelectedLines();
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(85)]
        public extern virtual void UncommentSelectedLines();
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(86)]
        public extern virtual void SortSelectedLines();
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(87)]
        public extern virtual void FormatSelectedLines();
        
        /// <summary>
        /// The line moves act at the cursor line and take no arguments; read the new cursor
        /// position afterwards to follow the moved line.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(88)]
        public extern virtual void TransposeLine();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(89)]
        public extern virtual void DuplicateLine();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(90)]
        public extern virtual void MoveLineDown();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(91)]
        public extern virtual void MoveLineUp();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(92)]
        public extern virtual void MoveWordRight();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(93)]
        public extern virtual void MoveWordLeft();

        /// <summary>
        /// SelectWordRight and SelectWordLeft extend the selection instead of only moving like
        /// MoveWordRight and MoveWordLeft, so they change what the selected-line and clipboard
        /// commands act on.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(94)]
        public extern virtual void SelectWordRight();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(95)]
        public extern virtual void SelectWordLeft();
    }
}
