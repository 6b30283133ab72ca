/*
 * Receives SAP session event callbacks through the ISapSessionEvents interface and hands each one
 * to a matching public delegate field. Each callback method checks its own field and, when it is
 * set, calls it with the same arguments in the same order, unchanged. When the field is null the
 * callback is dropped and nothing happens. Code outside the class wires up events by assigning
 * these fields. Warning CS8603 (possible null reference return) is disabled for the whole file and
 * restored after the class.
 */
#pragma warning disable CS8603
namespace Interop.SAPFEWSELib
{
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// FHidden hides the type when its type library is browsed. ClassInterfaceType.None means no
    /// automatic class interface is generated, so COM callers reach the class only through the
    /// event interface it implements.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class ISapSessionEvents_SinkHelper : ISapSessionEvents
    {
        /// <summary>
        /// One delegate field per callback method of the interface; a null field means that event
        /// is ignored.
        /// </summary>
        public ISapSessionEvents_ChangeEventHandler m_ChangeDelegate = null;
        public ISapSessionEvents_StartRequestEventHandler m_StartRequestDelegate = null;
        public ISapSessionEvents_EndRequestEventHandler m_EndRequestDelegate = null;
        public ISapSessionEvents_DestroyEventHandler m_DestroyDelegate = null;
        public ISapSessionEvents_ErrorEventHandler m_ErrorDelegate = null;
        public ISapSessionEvents_HitEventHandler m_HitDelegate = null;
        public ISapSessionEvents_ContextMenuEventHandler m_ContextMenuDelegate = null;
        public ISapSessionEvents_AutomationFCodeEventHandler m_AutomationFCodeDelegate = null;
        public ISapSessionEvents_ActivatedEventHandler m_ActivatedDelegate = null;
        public ISapSessionEvents_FocusChangedEventHandler m_FocusChangedDelegate = null;
        public ISapSessionEvents_HistoryOpenedEventHandler m_HistoryOpenedDelegate = null;
        public ISapSessionEvents_ProgressIndicatorEventHandler m_ProgressIndicatorDelegate = null;
        public ISapSessionEvents_AbapScriptingEventEventHandler m_AbapScriptingEventDelegate = null;
        /// <summary>
        /// Integer field initialised to 0; no method in this class reads or writes it.
        /// </summary>
        public int m_dwCookie = 0;

        /// <summary>
        /// The third argument is passed as a plain object, so its runtime type depends on what the
        /// COM caller sends.
        /// </summary>
        public void Change([In] Interop.SAPFEWSELib.GuiSession A_1,  [In] Interop.SAPFEWSELib.GuiComponent A_2,  [In] object A_3)
        {
            if (m_ChangeDelegate != null) m_ChangeDelegate(A_1, A_2, A_3);
        }

        public void StartRequest([In] Interop.SAPFEWSELib.GuiSession A_1)
        {
            if (m_StartRequestDelegate != null) m_StartRequestDelegate(A_1);
        }

        public void EndRequest([In] Interop.SAPFEWSELib.GuiSession A_1)
        {
            if (m_EndRequestDelegate != null) m_EndRequestDelegate(A_1);
        }

        public void Destroy([In] Interop.SAPFEWSELib.GuiSession A_1)
        {
            if (m_DestroyDelegate != null) m_DestroyDelegate(A_1);
        }

        /// <summary>
        /// The int and the four BSTR arguments are marshalled to .NET values and passed to the
        /// handler in their original order.
        /// </summary>
        public void Error([In] Interop.SAPFEWSELib.GuiSession A_1,  [In] int A_2,  [In, MarshalAs(UnmanagedType.BStr)] string A_3,  [In, MarshalAs(UnmanagedType.BStr)] string A_4,  [In, MarshalAs(UnmanagedType.BStr)] string A_5,  [In, MarshalAs(UnmanagedType.BStr)] string A_6)
        {
            if (m_ErrorDelegate != null) m_ErrorDelegate(A_1, A_2, A_3, A_4, A_5, A_6);
        }

        public void Hit([In] Interop.SAPFEWSELib.GuiSession A_1,  [In] Interop.SAPFEWSELib.GuiComponent A_2,  [In, MarshalAs(UnmanagedType.BStr)] string A_3)
        {
            if (m_HitDelegate != null) m_HitDelegate(A_1, A_2, A_3);
        }

        public void ContextMenu([In] Interop.SAPFEWSELib.GuiSession A_1,  [In] Interop.SAPFEWSELib.GuiVComponent A_2)
        {
            if (m_ContextMenuDelegate != null) m_ContextMenuDelegate(A_1, A_2);
        }

        public void AutomationFCode([In] Interop.SAPFEWSELib.GuiSession A_1,  [In, MarshalAs(UnmanagedType.BStr)] string A_2)
        {
            if (m_AutomationFCodeDelegate != null) m_AutomationFCodeDelegate(A_1, A_2);
        }

        public void Activated([In] Interop.SAPFEWSELib.GuiSession A_1)
        {
            if (m_ActivatedDelegate != null) m_ActivatedDelegate(A_1);
        }

        public void FocusChanged([In] Interop.SAPFEWSELib.GuiSession A_1,  [In] Interop.SAPFEWSELib.GuiVComponent A_2)
        {
            if (m_FocusChangedDelegate != null) m_FocusChangedDelegate(A_1, A_2);
        }

        public void HistoryOpened([In] Interop.SAPFEWSELib.GuiSession A_1,  [In] Interop.SAPFEWSELib.GuiVComponent A_2)
        {
            if (m_HistoryOpenedDelegate != null) m_HistoryOpenedDelegate(A_1, A_2);
        }

        /// <summary>
        /// Neither this callback nor AbapScriptingEvent carries a GuiSession argument, so their
        /// handlers cannot tell which session raised them.
        /// </summary>
        public void ProgressIndicator([In] int A_1,  [In, MarshalAs(UnmanagedType.BStr)] string A_2)
        {
            if (m_ProgressIndicatorDelegate != null) m_ProgressIndicatorDelegate(A_1, A_2);
        }

        public void AbapScriptingEvent([In, MarshalAs(UnmanagedType.BStr)] string A_1)
        {
            if (m_AbapScriptingEventDelegate != null) m_AbapScriptingEventDelegate(A_1);
        }
    }
}
#pragma warning restore CS8603
