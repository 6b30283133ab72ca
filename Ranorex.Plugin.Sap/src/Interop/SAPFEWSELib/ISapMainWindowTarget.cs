/*
 * Declares ISapMainWindowTarget, the richest of these late-bound COM interfaces, covering a
 * top-level window. Beyond the shared lookup, focus, highlight and state-dump members, it adds
 * window placement (MoveWindow, Iconify, Restore, Maximize, Close), key sending with a pre-check
 * (IsVKeyAllowed, SendVKey), and image capture to a file or to memory plus a two-file compare. It
 * also declares a message box, focus navigation, and two working-pane resize calls. Every call is
 * an IDispatch::Invoke keyed by the DispId on each member, so declaration order has no effect.
 */
#pragma warning disable 1591

namespace Interop.SAPFEWSELib {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// 4096 is TypeLibTypeFlags.FDispatchable. With InterfaceIsIDispatch the runtime wrapper looks
    /// members up only by DispId, so keeping each DispId identical to the COM object's is what
    /// keeps calls working.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4096)))]
    [System.Runtime.InteropServices.GuidAttribute("B3588C87-D300-44F3-985C-C3E447DBF4C5")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    internal interface ISapMainWindowTarget {
        
        /// <summary>
        /// FindById comes first here while SetFocus comes later. Since dispatch is by DispId, that
        /// ordering differs harmlessly from the other interfaces. Raise is an optional VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32029)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        GuiComponent FindById([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Id, [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Raise);
        
        /// <summary>
        /// Both Name and Type are sent as BSTRs, and the result is wrapped as a GuiComponent.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32026)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        GuiComponent FindByName([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Type);
        
        /// <summary>
        /// Integer-Type variant of FindByName, with its own DispId 32034.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32034)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        GuiComponent FindByNameEx([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, int Type);
        
        /// <summary>
        /// Returns every match as a GuiComponentCollection rather than one GuiComponent.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32035)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        GuiComponentCollection FindAllByName([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Type);
        
        /// <summary>
        /// Collection-returning form that takes Type as an int.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32036)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        GuiComponentCollection FindAllByNameEx([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, int Type);
        
        /// <summary>
        /// Declared after the lookups but still DispId 32024, the same as SetFocus in the other
        /// interfaces.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32024)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void SetFocus();
        
        /// <summary>
        /// Same Visualize signature and DispId 32039 as elsewhere: bool On, optional VARIANT
        /// InnerObject, sbyte result.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32039)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        sbyte Visualize(bool On, [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object InnerObject);
        
        /// <summary>
        /// Takes VKey as a plain int and returns an sbyte, not a bool. The same int can be passed
        /// on to SendVKey, which is declared as a separate dispatch member (32808).
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32412)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        sbyte IsVKeyAllowed(int VKey);
        
        /// <summary>
        /// Sends VKey as a 32-bit integer and returns nothing. Any range check on VKey is left to
        /// the COM object, since none happens on the managed side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32808)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void SendVKey(int VKey);
        
        /// <summary>
        /// TypeLibFunc 64 is TypeLibFuncFlags.FHidden, the flag that marks a member as hidden in
        /// the type library. The four ints go positionally as Left, Top, Width, Height, so swapping
        /// them changes placement silently.
        /// </summary>
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        [System.Runtime.InteropServices.DispIdAttribute(32407)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void MoveWindow(int Left, int Top, int Width, int Height);
        
        /// <summary>
        /// Iconify, Restore and Maximize take no arguments and use consecutive DispIds 32408 to
        /// 32410.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32408)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void Iconify();
        
        /// <summary>
        /// No arguments and no result. Any state change happens only on the COM side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32409)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void Restore();
        
        /// <summary>
        /// Last of the three argument-free window-state members.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32410)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void Maximize();
        
        /// <summary>
        /// Filename is required as a BSTR. ImageType, xPos, yPos, nWidth and nHeight are optional
        /// VARIANTs, so a caller can pass only a file name and let C# supply Type.Missing for the
        /// rest. Because the parameters are positional, supplying a position without ImageType
        /// requires naming the arguments or passing Type.Missing explicitly. The result is returned
        /// as a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32415)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string HardCopy([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Filename, [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object ImageType, [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object xPos, [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object yPos, [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object nWidth, [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object nHeight);
        
        /// <summary>
        /// Returns a VARIANT unwrapped into object, so callers must cast or inspect the runtime
        /// type themselves. ImageType is the only argument and may be omitted.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32441)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object HardCopyToMemory([System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object ImageType);
        
        /// <summary>
        /// Both file names are sent as BSTRs, and the outcome comes back as a plain int.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32443)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        int CompBitmap([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Filename1, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Filename2);
        
        /// <summary>
        /// Takes nothing and returns nothing. After this call, later calls through the same wrapper
        /// depend on whatever the object does once closed.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32414)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void Close();
        
        /// <summary>
        /// Title and Text go as BSTRs, while MsgIcon and MsgType go as ints. The int result is
        /// returned as is, with no mapping on the managed side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32419)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        int ShowMessageBox([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Title, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Text, int MsgIcon, int MsgType);
        
        /// <summary>
        /// TabForward, TabBackward, JumpForward and JumpBackward are argument-free members on
        /// consecutive DispIds 32429 to 32432.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32429)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void TabForward();
        
        /// <summary>
        /// Argument-free counterpart of TabForward.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32430)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void TabBackward();
        
        /// <summary>
        /// Argument-free, DispId 32431.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32431)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void JumpForward();
        
        /// <summary>
        /// Argument-free, DispId 32432.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32432)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void JumpBackward();
        
        /// <summary>
        /// Same DispId 31194 and signature as DumpState in the other interfaces: a BSTR in, a
        /// GuiCollection wrapper out.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(31194)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        GuiCollection DumpState([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string InnerObject);
        
        /// <summary>
        /// Width and Height are ints, and ThrowOnFail is a bool that is passed straight through, so
        /// how a failure is reported is decided by the COM object from that flag.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32418)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void ResizeWorkingPane(int Width, int Height, bool ThrowOnFail);
        
        /// <summary>
        /// Identical signature to ResizeWorkingPane but DispId 32442 instead of 32418, so it
        /// reaches a different member despite taking the same three arguments.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32442)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void ResizeWorkingPaneEx(int Width, int Height, bool ThrowOnFail);
    }
}
#pragma warning restore 1591
