/*
 * Declares the calls a client makes into a Delphi process that has the injector loaded. GetRoot
 * yields the root element, and the object pointers it and GetChildren return are fed back into the
 * property, method, value and focus calls to walk and drive the tree. Every call names a window
 * handle and an object pointer, and most accept optional fetch options to target a row, column,
 * role or tree path.
 */
using Ranorex.Core;
using System;

namespace Ranorex.DelphiInjector {
    /// <summary>
    /// The automation interface that the injector offers inside a Delphi application.
    /// </summary>
    public interface IDelphiAutomation : IpcRemotingService.IPingable {
        Result<DelphiRootElement> GetRoot(IntPtr hwnd, DelphiInjectInfo injectInfo, IntPtr objPtr);
        Result<DelphiElement[]> GetChildren(IntPtr hwnd, IntPtr parentPtr, DelphiFetchOptions? fetchOptions = null);
        Result<DelphiPropertyDescriptor[]> GetPropertyDescriptors(IntPtr hwnd, IntPtr objPtr, DelphiFetchOptions? fetchOptions = null);
        Result<DelphiMethodDescriptor[]> GetMethodDescriptors(IntPtr hwnd, IntPtr objPtr, DelphiFetchOptions? fetchOptions = null);
        Result<DelphiValue> GetValue(IntPtr hwnd, IntPtr objPtr, string name, DelphiFetchOptions? fetchOptions = null);
        Result<Object> SetValue(IntPtr hwnd, IntPtr objPtr, string name, DelphiValue value, DelphiFetchOptions? fetchOptions = null);
        /// <summary>
        /// Takes a point in x and y instead of fetch options and returns a list of elements for
        /// that point.
        /// </summary>
        Result<DelphiElement[]> GetLineageFromPoint(IntPtr hwnd, IntPtr objPtr, int x, int y);
        Result<DelphiValue> Invoke(IntPtr hwnd, IntPtr remoteObject, string methodName, DelphiValue[] parameters, DelphiFetchOptions? fetchOptions = null);
        void PerformClick(IntPtr hwnd, IntPtr objPtr);
        Result<Object> TrySetFocus(IntPtr hwnd, IntPtr remoteObjPtr, DelphiFetchOptions? fetchOptions = null);
        Result<DelphiRect> GetElementRectangle(IntPtr hwnd, IntPtr objPtr, DelphiFetchOptions? fetchOptions = null);
        Result<String> Register(String delphiLibPath);
    }
}
