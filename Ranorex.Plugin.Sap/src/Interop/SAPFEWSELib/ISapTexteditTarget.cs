/*
 * Declares the dispatch interface for a text editor control: the common focus, highlight, dump,
 * context menu and search calls, context menu selection by code, text or position, and editor
 * calls for selection, unprotected text parts, file drops, key presses and per-line queries. Every
 * call is late bound through IDispatch, so the small DispIds from 4 to 33 must match the server
 * just as the shared ones in the 32000 range do.
 */
using System;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib
{
    [ComImport()]
    [Guid("FEAF0B66-074B-40EC-96A3-9890A7965A02")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    internal interface ISapTexteditTarget
    {
        [DispId(32024)]
        void SetFocus();


        [DispId(32039)]
        sbyte Visualize(bool On, [Optional, MarshalAs(UnmanagedType.Struct)] object InnerObject);


        [DispId(31194)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);


        [DispId(32068)]
        void ShowContextMenu();


        [DispId(32029)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional, MarshalAs(UnmanagedType.Struct)] object Raise);


        [DispId(32026)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);


        [DispId(32034)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);


        [DispId(32035)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);


        [DispId(32036)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);


        [DispId(34100)]
        void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);


        [DispId(34101)]
        void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);


        [DispId(34102)]
        void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);


        /// <summary>
        /// Start and End are passed straight to the server as two 32-bit integers; no range check
        /// is done on this side.
        /// </summary>
        [DispId(4)]
        void SetSelectionIndexes(int Start, int End);


        /// <summary>
        /// Part picks an unprotected section by number and Text is sent as a BSTR;
        /// GetUnprotectedTextPart below reads a section by the same kind of number.
        /// </summary>
        [DispId(5)]
        sbyte SetUnprotectedTextPart(int Part, [MarshalAs(UnmanagedType.BStr)] string Text);


        [DispId(6)]
        void DoubleClick();


        /// <summary>
        /// Filename travels as a BSTR, while MultipleFilesDropped takes no arguments at all.
        /// </summary>
        [DispId(7)]
        void SingleFileDropped([MarshalAs(UnmanagedType.BStr)] string Filename);


        [DispId(8)]
        void MultipleFilesDropped();


        [DispId(9)]
        void PressF1();


        [DispId(10)]
        void PressF4();


        [DispId(11)]
        void ContextMenu();


        [DispId(13)]
        void ModifiedStatusChanged(bool Status);


        [DispId(14)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetUnprotectedTextPart(int Part);


        [DispId(28)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetLineText(int nLine);


        /// <summary>
        /// Each line query takes the line number nLine and returns a one-byte signed value as
        /// declared; what that value means is set by the server.
        /// </summary>
        [DispId(29)]
        sbyte IsCommentLine(int nLine);


        [DispId(30)]
        sbyte IsProtectedLine(int nLine);


        [DispId(31)]
        sbyte IsBreakpointLine(int nLine);


        [DispId(32)]
        sbyte IsSelectedLine(int nLine);


        [DispId(33)]
        sbyte IsHighlightedLine(int nLine);
    }
}
