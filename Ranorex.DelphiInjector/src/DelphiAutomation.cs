/*
 * Exposes inspection and control of Delphi objects inside the current process by calling a native
 * helper library through function pointers. Register must run first: it loads the 32- or 64-bit
 * native DLL that matches the process and fills the static DelphiLib delegates, which the other
 * public methods call. Each public method runs its native call through an invoker bound to the
 * given window handle. It allocates the interop buffers the native side writes into and converts
 * what comes back into managed types. Native calls return -1 for an invalid object, -2 for an
 * unhandled native exception, and otherwise a done flag or an element count. List queries retry
 * once with a larger buffer when that count exceeds the first buffer.
 */
using Ranorex.Core;
using Ranorex.Core.Injection;
using Ranorex.Core.Injection.Tools;
using static Ranorex.Core.IpcRemotingService;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Ranorex.DelphiInjector {
    /// <summary>
    /// Derives from MarshalByRefObject, so callers in another application domain work with a proxy
    /// to this instance rather than a copy; InitializeLifetimeService at the end keeps that proxy
    /// from expiring.
    /// </summary>
    public sealed class DelphiAutomation : MarshalByRefObject, IDelphiAutomation, IPingable{
        const string USER_INFO_TEXT = "Delphi object recognition failed: ";
        /// <summary>
        /// Error text returned whenever a native call reports -1, except in GetRoot, which builds a
        /// version message instead.
        /// </summary>
        const string INVALID_ITEM_TEXT = "Delphi object recognition failed:  Object pointer invalid.";
        /// <summary>
        /// Error text returned whenever a native call reports -2.
        /// </summary>
        const string UNHANDLED_EXCEPTION_TEXT = "Delphi object recognition failed: Unhandled exception thrown.";

        /// <summary>
        /// File names of the native helper builds; BindLibrary picks one by pointer size, so a
        /// 32-bit process loads the 32-bit build and a 64-bit process the 64-bit one.
        /// </summary>
        private const string Native32Name = "Ranorex.DelphiNative32.dll";
        private const string Native64Name = "Ranorex.DelphiNative64.dll";

        /// <summary>
        /// Passed as the first argument to the object's perform method by PerformClickInternal.
        /// </summary>
        private const int CN_NOTIFY = 0xBC4E;

        /// <summary>
        /// Filled once by the static constructor from the host executable's PE header and copied
        /// into every DelphiRootElement; it holds the default value when the header could not be
        /// read.
        /// </summary>
        internal static readonly DelphiPEHeaderInfo PeHeaderInfo;

        /// <summary>
        /// SetLastError lets BindLibrary read the failure code with Marshal.GetLastWin32Error after
        /// LoadLibrary returns a zero handle.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPWStr)] string lpFileName);

        /// <summary>
        /// Export names are passed as ANSI strings, the only form GetProcAddress accepts.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, BestFitMapping = false, ThrowOnUnmappableChar = true)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, [MarshalAs(UnmanagedType.LPStr)] string procName);

        /// <summary>
        /// A static constructor runs once, before the type is first used, so the header scan
        /// happens at most once per application domain.
        /// </summary>
        static DelphiAutomation()
        {
            PeHeaderInfo = GetPeHeaderInformation();
        }

        /// <summary>
        /// Allocates room for exactly one root element, lets the native side fill it, and converts
        /// it. The root is converted before the return code is checked because the -1 branch builds
        /// its error text from the root's Technology and Version. Feature flags are cast to int,
        /// and the logging path and level are passed straight to the native side.
        /// </summary>
        public Result<DelphiRootElement> GetRoot(IntPtr hwnd, DelphiInjectInfo injectInfo, IntPtr objPtr)
        {
            try {
                var hwndInvoker = new CustomHwndInvokerControl(hwnd);
                return hwndInvoker.Call(() =>
                {
                    using (var scope = new DelphiScope<InteropRootElement, DelphiRootElement>()) {
                        var rootPtr     = scope.AllocInteropElements(1); //one root element

                        int doneOrSize  = DelphiLib.GetRoot(objPtr, (int)injectInfo.FeatureFlags, injectInfo.LoggingPath, injectInfo.LogLevel, rootPtr);

                        var root        = scope.ToDelphiElements(ToDelphiRootElement).First();


                        // On -1 the message names the technology and compiler version the native
                        // side reported; a version number that is not a defined DelphiVersion
                        // member shows as Unknown, because ToDelphiRootElement maps it so.
                        if (doneOrSize == -1) //invalid handle
                        {
                            return Result<DelphiRootElement>.Error(GetErrorText(root));
                        }
                        else if (doneOrSize == -2) //unhandled exception
                        {
                            return Result<DelphiRootElement>.Error(UNHANDLED_EXCEPTION_TEXT);
                        }
                        return Result<DelphiRootElement>.Ok(root);
                    }
                });
            }
            catch (HwndInvokerException e) {
                // Failures of the window invoker become an error result prefixed with the method
                // name instead of an exception.
                return Result<DelphiRootElement>.Error("DelphiAutomation.GetRoot: " + e.Message);
            }
        }



        /// <summary>
        /// Fetches the direct children of parentPtr in at most two native calls. The first call
        /// uses a 128-slot buffer; if the native side reports more children than that, a second
        /// call uses a buffer of exactly the reported size. A null fetchOptions is replaced by
        /// default options before the callback captures it.
        /// </summary>
        public Result<DelphiElement[]> GetChildren(IntPtr hwnd, IntPtr parentPtr, DelphiFetchOptions? fetchOptions = null)
        {
            try {
                fetchOptions = fetchOptions ?? new DelphiFetchOptions();

                var hwndInvoker = new CustomHwndInvokerControl(hwnd);
                return hwndInvoker.Call(() =>
                {
                    //children are dynamically fetched by using a buffer
                    int bufferSize  = 128;

                    // The private overload allocates, calls and converts within its own scope, so
                    // each attempt gets a fresh buffer.
                    int doneOrSize  = GetChildren(parentPtr, bufferSize, fetchOptions.Value, out var children);
                    if (doneOrSize == -1)
                    {
                        return Result<DelphiElement[]>.Error(INVALID_ITEM_TEXT);
                    }
                    else if (doneOrSize == -2)
                    {
                        return Result<DelphiElement[]>.Error(UNHANDLED_EXCEPTION_TEXT);
                    }
                    else if (doneOrSize > bufferSize) //need to fetch all children again since buffer was too small
                    {
                        // Worked case: 300 children make the first call return 300, which is more
                        // than 128, so this call allocates 300 slots and its own return code
                        // becomes the count that is kept.
                        doneOrSize = GetChildren(parentPtr, doneOrSize, fetchOptions.Value, out children);

                        if (doneOrSize == -1) { return Result<DelphiElement[]>.Error(INVALID_ITEM_TEXT); }
                        else if (doneOrSize == -2) { return Result<DelphiElement[]>.Error(UNHANDLED_EXCEPTION_TEXT); }
                    }
                    // Take trims the converted array to the reported count: 5 children in a
                    // 128-slot buffer yield 5 elements, and a count of 0 yields an empty array.
                    return Result<DelphiElement[]>.Ok(children.Take(doneOrSize).ToArray());
                });
            }
            catch (HwndInvokerException e) {
                return Result<DelphiElement[]>.Error("DelphiAutomation.GetChildren: " + e.Message);
            }
        }

        /// <summary>
        /// Same two-attempt buffer scheme as GetChildren, starting with 512 descriptor slots and
        /// retrying with the reported count when the object has more properties.
        /// </summary>
        public Result<DelphiPropertyDescriptor[]> GetPropertyDescriptors(IntPtr hwnd, IntPtr objPtr, DelphiFetchOptions? fetchOptions = null)
        {
            try {
                fetchOptions = fetchOptions ?? new DelphiFetchOptions();
                var hwndInvoker = new CustomHwndInvokerControl(hwnd);
                return hwndInvoker.Call(() =>
                {
                    int bufferSize      = 512;

                    int doneOrSize      = GetProperties(objPtr, bufferSize, fetchOptions.Value, out var properties);
                    if (doneOrSize == -1)
                    {
                        return Result<DelphiPropertyDescriptor[]>.Error(INVALID_ITEM_TEXT);
                    }
                    else if (doneOrSize == -2)
                    {
                        return Result<DelphiPropertyDescriptor[]>.Error(UNHANDLED_EXCEPTION_TEXT);
                    }
                    else if (doneOrSize > bufferSize)
                    {
                        doneOrSize = GetProperties(objPtr, doneOrSize, fetchOptions.Value, out properties);

                        if (doneOrSize == -1) { return Result<DelphiPropertyDescriptor[]>.Error(INVALID_ITEM_TEXT); }
                        else if (doneOrSize == -2) { return Result<DelphiPropertyDescriptor[]>.Error(UNHANDLED_EXCEPTION_TEXT); }
                    }
                    return Result<DelphiPropertyDescriptor[]>.Ok(properties.Take(doneOrSize).ToArray());

                });
            }
            catch (HwndInvokerException e) {
                return Result<DelphiPropertyDescriptor[]>.Error("DelphiAutomation.GetPropertyDescriptors: " + e.Message);
            }
        }


        /// <summary>
        /// Lists method descriptors with the same 512-slot, retry-once scheme; GetMethods reads
        /// each descriptor's parameter list from native memory.
        /// </summary>
        public Result<DelphiMethodDescriptor[]> GetMethodDescriptors(IntPtr hwnd, IntPtr objPtr, DelphiFetchOptions? fetchOptions = null)
        {
            try {
                fetchOptions = fetchOptions ?? new DelphiFetchOptions();
                var hwndInvoker = new CustomHwndInvokerControl(hwnd);
                return hwndInvoker.Call(() =>
                {
                    int bufferSize      = 512;

                    int doneOrSize      = GetMethods(objPtr, bufferSize, fetchOptions.Value, out var methods);
                    if (doneOrSize == -1)
                    {
                        return Result<DelphiMethodDescriptor[]>.Error(INVALID_ITEM_TEXT);
                    }
                    else if (doneOrSize == -2)
                    {
                        return Result<DelphiMethodDescriptor[]>.Error(UNHANDLED_EXCEPTION_TEXT);
                    }
                    else if (doneOrSize > bufferSize)
                    {
                        doneOrSize = GetMethods(objPtr, doneOrSize, fetchOptions.Value, out methods);

                        if (doneOrSize == -1) { return Result<DelphiMethodDescriptor[]>.Error(INVALID_ITEM_TEXT); }
                        else if (doneOrSize == -2) { return Result<DelphiMethodDescriptor[]>.Error(UNHANDLED_EXCEPTION_TEXT); }
                    }
                    return Result<DelphiMethodDescriptor[]>.Ok(methods.Take(doneOrSize).ToArray());
                });
            }
            catch (HwndInvokerException e) {
                return Result<DelphiMethodDescriptor[]>.Error("DelphiAutomation.GetMethodDescriptors: " + e.Message);
            }
        }



        /// <summary>
        /// Reads the member called name on objPtr into a single InteropValue slot, with the fetch
        /// options passed in their interop form. The marshaled name is needed only for the native
        /// call, so its scope ends before the value is converted. The value scope stays open until
        /// TranslateValue has copied any string result into managed memory.
        /// </summary>
        public Result<DelphiValue> GetValue(IntPtr hwnd, IntPtr objPtr, string name, DelphiFetchOptions? fetchOptions = null)
        {
            try {
                fetchOptions = fetchOptions ?? new DelphiFetchOptions();
                var hwndInvoker = new CustomHwndInvokerControl(hwnd);
                return hwndInvoker.Call(() =>
                {
                    using (var scope = new DelphiScope<InteropValue, DelphiValue>())
                    using (var fetchOptionsScope = new FetchOptionsScope(fetchOptions.Value)) {
                        var valuePtr = scope.AllocInteropElements(1); //pointer to single value element


                        using (var monoElementName = new StringScope(name)) {

                            var doneOrSize = DelphiLib.GetValue(objPtr, monoElementName.MarshaledString, valuePtr, fetchOptionsScope.InteropElement);
                            if (doneOrSize == -1)
                            {
                                return Result<DelphiValue>.Error(INVALID_ITEM_TEXT);
                            }
                            else if (doneOrSize == -2)
                            {
                                return Result<DelphiValue>.Error(UNHANDLED_EXCEPTION_TEXT);
                            }
                        }

                        // An unknown ResultType makes TranslateValue throw
                        // InvalidOperationException naming GetValue.
                        var val = scope.ToDelphiElements(a => TranslateValue(a, "GetValue")).First();

                        return Result<DelphiValue>.Ok(val);
                    }
                });
            }
            catch (HwndInvokerException e) {
                return Result<DelphiValue>.Error("DelphiAutomation.GetValue: " + e.Message);
            }
        }

        /// <summary>
        /// Writes value into the member called name. The value is converted to an InteropValue and
        /// copied into an unmanaged block sized for that struct, and the block's address goes to
        /// the native side. The finally clause frees the block on both the error returns and the
        /// success path.
        /// </summary>
        public Result<Object> SetValue(IntPtr hwnd, IntPtr objPtr, string name, DelphiValue value, DelphiFetchOptions? fetchOptions = null)
        {
            try {
                fetchOptions = fetchOptions ?? new DelphiFetchOptions();
                var hwndInvoker = new CustomHwndInvokerControl(hwnd);
                return hwndInvoker.Call(() =>
                {
                    var interopValue    = new InteropValue();
                    IntPtr valuePtr     = Marshal.AllocHGlobal(Marshal.SizeOf(interopValue));
                    try {
                        TranslateValue(value, ref interopValue);
                        // fDeleteOld is false because the block was just allocated and holds no
                        // earlier structure to release.
                        Marshal.StructureToPtr(interopValue, valuePtr, false);

                        using (var monoElementName = new StringScope(name))
                        using (var fetchOptionsScope = new FetchOptionsScope(fetchOptions.Value)) {
                            int doneOrSize = DelphiLib.SetValue(objPtr, monoElementName.MarshaledString, valuePtr, fetchOptionsScope.InteropElement);
                            if (doneOrSize == -1)
                            {
                                return Result<object>.Error(INVALID_ITEM_TEXT);
                            }
                            else if (doneOrSize == -2)
                            {
                                return Result<object>.Error(UNHANDLED_EXCEPTION_TEXT);
                            }
                        }
                    } finally { Marshal.FreeHGlobal(valuePtr); }
                    return Result<object>.Ok(null);
                });
            }
            catch (HwndInvokerException e) {
                return Result<object>.Error("DelphiAutomation.SetValue: " + e.Message);
            }
        }

        /// <summary>
        /// Returns the chain of elements the native side finds at point (x, y) under objPtr. It
        /// starts with a 64-slot buffer and retries once at the reported size, as GetChildren does.
        /// </summary>
        public Result<DelphiElement[]> GetLineageFromPoint(IntPtr hwnd, IntPtr objPtr, int x, int y)
        {
            try {
                var hwndInvoker = new CustomHwndInvokerControl(hwnd);
                return hwndInvoker.Call(() =>
                {
                    //children are dynamically fetched by using a buffer

                    int bufferSize      = 64; //pessimistic buffer
                    int doneOrSize      = GetElementLineage(objPtr, x, y, bufferSize, out var children);
                    if (doneOrSize == -1)
                    {
                        return Result<DelphiElement[]>.Error(INVALID_ITEM_TEXT);
                    }
                    else if (doneOrSize == -2)
                    {
                        return Result<DelphiElement[]>.Error(UNHANDLED_EXCEPTION_TEXT);
                    }
                    else if (doneOrSize > bufferSize) //need to fetch all children again since buffer was too small
                    {
                        doneOrSize = GetElementLineage(objPtr, x, y, doneOrSize, out children);
                        if (doneOrSize == -1)
                        {
                            return Result<DelphiElement[]>.Error(INVALID_ITEM_TEXT);
                        }
                        if (doneOrSize == -2)
                        {
                            return Result<DelphiElement[]>.Error(UNHANDLED_EXCEPTION_TEXT);
                        }
                    }
                    return Result<DelphiElement[]>.Ok(children.Take(doneOrSize).ToArray());
                });
            }
            catch (HwndInvokerException e) {
                return Result<DelphiElement[]>.Error("DelphiAutomation.GetLineageFromPoint: " + e.Message);
            }
        }

        /// <summary>
        /// Calls methodName on remoteObject with the parameters converted to InteropValues, which
        /// valuesScope lays out one after another. The single return value is read from
        /// resultScope. parameters.Length is passed as the argument count, so an empty array sends
        /// zero arguments. All four scopes are disposed when the callback returns, after the result
        /// has been converted.
        /// </summary>
        public Result<DelphiValue> Invoke(IntPtr hwnd, IntPtr remoteObject, string methodName, DelphiValue[] parameters, DelphiFetchOptions? fetchOptions = null)
        {
            try {
                fetchOptions = fetchOptions ?? new DelphiFetchOptions();
                var hwndInvoker = new CustomHwndInvokerControl(hwnd);
                return hwndInvoker.Call(() =>
                {
                    using (var valuesScope = new DelphiScope<InteropValue, DelphiValue>())
                    using (var resultScope = new DelphiScope<InteropValue, DelphiValue>())
                    using (var interopMethodName = new StringScope(methodName))
                    using (var fetchOptionsScope = new FetchOptionsScope(fetchOptions.Value)) {

                        var commaSeparatedValuesPtr     = IntPtr.Zero;

                        var interopValues               = new List<InteropValue>();
                        // Each value is filled by TranslateValue before it is added to the list;
                        // InteropValue is copied into the list, so the copy holds the translated fields.
                        for (int i = 0; i < parameters.Length; ++i)
                        {
                            var interopValue = new InteropValue();
                            TranslateValue(parameters[i], ref interopValue);
                            interopValues.Add(interopValue);
                        }

                        // The list is handed over in order, so the native side receives the
                        // arguments in the same order as parameters.
                        commaSeparatedValuesPtr         = valuesScope.AllocInteropElements(interopValues);

                        var resultPtr                   = resultScope.AllocInteropElements(1);

                        var doneOrSize = DelphiLib.Invoke(remoteObject,
                                                        interopMethodName.MarshaledString,
                                                        commaSeparatedValuesPtr,
                                                        parameters.Length,
                                                        resultPtr,
                                                        fetchOptionsScope.InteropElement);
                        if (doneOrSize == -1)
                        {
                            return Result<DelphiValue>.Error(INVALID_ITEM_TEXT);
                        }
                        else if (doneOrSize == -2)
                        {
                            return Result<DelphiValue>.Error(UNHANDLED_EXCEPTION_TEXT);
                        }

                        // The returned value goes through the same TranslateValue as GetValue,
                        // with Invoke named in any error message.
                        var result = resultScope.ToDelphiElements(a => TranslateValue(a, "Invoke")).First();

                        return Result<DelphiValue>.Ok(result);
                    }
                });
            }
            catch (HwndInvokerException e) {
                return Result<DelphiValue>.Error("DelphiAutomation.Invoke: " + e.Message);
            }
        }

        /// <summary>
        /// Sends the click through Invoke and returns nothing, so an error result from that call
        /// does not reach the caller.
        /// </summary>
        public void PerformClick(IntPtr hwnd, IntPtr objPtr)
        {
            PerformClickInternal(hwnd, objPtr);
        }

        /// <summary>
        /// Asks the native side to focus the object; only -1 and -2 are errors, and every other
        /// return counts as success with a null payload.
        /// </summary>
        public Result<Object> TrySetFocus(IntPtr hwnd, IntPtr remoteObjPtr, DelphiFetchOptions? fetchOptions = null)
        {
            try {
                fetchOptions = fetchOptions ?? new DelphiFetchOptions();
                var hwndInvoker = new CustomHwndInvokerControl(hwnd);
                return hwndInvoker.Call(() =>
                {
                    using (var fetchOptionsScope = new FetchOptionsScope(fetchOptions.Value))
                    {
                        var doneOrSize = DelphiLib.TrySetFocus(remoteObjPtr, fetchOptionsScope.InteropElement);

                        if (doneOrSize == -1)
                        {
                            return Result<object>.Error(INVALID_ITEM_TEXT);
                        }
                        else if (doneOrSize == -2)
                        {
                            return Result<object>.Error(UNHANDLED_EXCEPTION_TEXT);
                        }
                    }
                    return Result<object>.Ok(null);
                });
            }
            catch (HwndInvokerException e) {
                return Result<object>.Error("DelphiAutomation.TrySetFocus: " + e.Message);
            }
        }

        /// <summary>
        /// Reads one InteropRect filled by the native side and copies its left, top, width and
        /// height into a DelphiRect.
        /// </summary>
        public Result<DelphiRect> GetElementRectangle(IntPtr hwnd, IntPtr objPtr, DelphiFetchOptions? fetchOptions = null)
        {
            try {
                fetchOptions = fetchOptions ?? new DelphiFetchOptions();
                var hwndInvoker = new CustomHwndInvokerControl(hwnd);
                return hwndInvoker.Call(() =>
                {
                    using (var scope = new DelphiScope<InteropRect, DelphiRect>())
                    using (var fetchOptionsScope = new FetchOptionsScope(fetchOptions.Value)) {
                        var rectPtr = scope.AllocInteropElements(1); //pointer to single rect element

                        var doneOrSize = DelphiLib.GetElementRectangle(objPtr, rectPtr, fetchOptionsScope.InteropElement);
                        if (doneOrSize == -1)
                        {
                            return Result<DelphiRect>.Error(INVALID_ITEM_TEXT);
                        }
                        else if (doneOrSize == -2)
                        {
                            return Result<DelphiRect>.Error(UNHANDLED_EXCEPTION_TEXT);
                        }

                        var rect = scope.ToDelphiElements(ToDelphiRect).First();

                        return Result<DelphiRect>.Ok(rect);
                    }
                });
            }
            catch (HwndInvokerException e) {
                return Result<DelphiRect>.Error("DelphiAutomation.GetElementRectangle: " + e.Message);
            }
        }

        /// <summary>
        /// Loads the native helper and resolves all eleven exports into the DelphiLib delegates.
        /// The other public methods call these delegates, so Register has to succeed before any of
        /// them.
        /// </summary>
        private static Result<string> BindLibrary(String delphiLibPath)
        {
            // IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit one.
            var nativeName = IntPtr.Size == 4 ? Native32Name : Native64Name;

            // The DLL is copied next to the injector assembly
            var ownDirectory = Path.GetDirectoryName(typeof(DelphiAutomation).Assembly.Location);
            // Search order is the injector assembly's own directory first, then delphiLibPath; the
            // first directory that holds the file wins.
            string[] searchPaths = new[]
            {
                ownDirectory,
                delphiLibPath
            };

            string resolvedPath = null;
            foreach (var dir in searchPaths)
            {
                // Null or empty directory entries are skipped rather than combined into a relative
                // path.
                if (string.IsNullOrEmpty(dir)) continue;
                var candidate = Path.Combine(dir, nativeName);
                if (File.Exists(candidate)) { resolvedPath = candidate; break; }
            }
            // If neither directory has the file, the path under delphiLibPath is still tried so
            // that LoadLibrary reports a Win32 error; the message then shows exists=False.
            resolvedPath = resolvedPath ?? Path.Combine(delphiLibPath, nativeName);

            var libHandle = LoadLibrary(resolvedPath);
            if (libHandle == IntPtr.Zero) {
                // Read immediately after LoadLibrary so that no other call can overwrite the
                // thread's last error.
                int err = Marshal.GetLastWin32Error();
                return Result<string>.Error(
                    $"LoadLibrary failed: {new Win32Exception(err)}. Path='{resolvedPath}', exists={File.Exists(resolvedPath)}, ownDir='{ownDirectory}', hostDir='{delphiLibPath}', ptrSize={IntPtr.Size}");
            }

            // Each delegate wraps the address of one export, so the export names here must match
            // the symbols the native library exports.
            DelphiLib.GetRoot = Marshal.GetDelegateForFunctionPointer<DelphiLib.GetRootDelegate>(GetProcAddress(libHandle, "GetRoot"));
            DelphiLib.GetChildren = Marshal.GetDelegateForFunctionPointer<DelphiLib.GetChildrenDelegate>(GetProcAddress(libHandle, "GetChildren"));
            DelphiLib.GetPropertyDescriptors = Marshal.GetDelegateForFunctionPointer<DelphiLib.GetPropertyDescriptorsDelegate>(GetProcAddress(libHandle, "GetPropertyDescriptors"));
            DelphiLib.GetMethodDescriptors = Marshal.GetDelegateForFunctionPointer<DelphiLib.GetMethodDescriptorsDelegate>(GetProcAddress(libHandle, "GetMethodDescriptors"));
            DelphiLib.GetValue = Marshal.GetDelegateForFunctionPointer<DelphiLib.GetValueDelegate>(GetProcAddress(libHandle, "GetValue"));
            DelphiLib.SetValue = Marshal.GetDelegateForFunctionPointer<DelphiLib.SetValueDelegate>(GetProcAddress(libHandle, "SetValue"));
            DelphiLib.GetLineageFromPoint = Marshal.GetDelegateForFunctionPointer<DelphiLib.GetLineageFromPointDelegate>(GetProcAddress(libHandle, "GetLineageFromPoint"));
            DelphiLib.Invoke = Marshal.GetDelegateForFunctionPointer<DelphiLib.InvokeDelegate>(GetProcAddress(libHandle, "Invoke"));
            DelphiLib.TrySetFocus = Marshal.GetDelegateForFunctionPointer<DelphiLib.TrySetFocusDelegate>(GetProcAddress(libHandle, "TrySetFocus"));
            DelphiLib.GetElementRectangle = Marshal.GetDelegateForFunctionPointer<DelphiLib.GetElementRectangleDelegate>(GetProcAddress(libHandle, "GetElementRectangle"));
            DelphiLib.FreeMem = Marshal.GetDelegateForFunctionPointer<DelphiLib.FreeMemDelegate>(GetProcAddress(libHandle, "FreeMem"));

            // Success carries an empty string.
            return Result<string>.Ok(String.Empty);
        }

        /// <summary>
        /// Reads the main module file of the current process. A missing path, or any exception
        /// while parsing it, yields the default DelphiPEHeaderInfo, so the static constructor does
        /// not fail.
        /// </summary>
        private static DelphiPEHeaderInfo GetPeHeaderInformation()
        {
            var file = Process.GetCurrentProcess()?.MainModule?.FileName;
            if (file == null) return default;

            try {
                var reader = new PeHeaderReader(file);

                return new DelphiPEHeaderInfo {
                    LanguageVersion = GetLanguageVersion(reader)
                };

            } catch (Exception) {
                return default;
            }
        }

        /// <summary>
        /// Classifies the executable by the linker major and minor version and the image major
        /// version. The checks run in order and the first match wins. Linker 2.25 gives Delphi
        /// whatever the image version; linker 8.0 gives Delphi with image version 5 and
        /// CPlusPlusBuilder with image version 0; linker 5.0 with image version 0 gives
        /// CPlusPlusBuilder. Any other combination gives Unknown.
        /// </summary>
        private static EmbarcaderoLanguage GetLanguageVersion(PeHeaderReader reader)
        {
            byte majorLinker;
            byte minorLinker;
            ushort majorImage;

            // PE32 and PE32+ files keep these fields in differently laid out optional headers, so
            // the values are taken from whichever one the file has.
            if (reader.Is32BitHeader) {
                majorLinker = reader.OptionalHeader32.MajorLinkerVersion;
                minorLinker = reader.OptionalHeader32.MinorLinkerVersion;
                majorImage = reader.OptionalHeader32.MajorImageVersion;
            } else {
                majorLinker = reader.OptionalHeader64.MajorLinkerVersion;
                minorLinker = reader.OptionalHeader64.MinorLinkerVersion;
                majorImage = reader.OptionalHeader64.MajorImageVersion;
            }

            if (majorLinker == 2 && minorLinker == 25) {
                return EmbarcaderoLanguage.Delphi;
            }

            if (majorLinker == 8 && minorLinker == 0 && majorImage == 5) {
                return EmbarcaderoLanguage.Delphi;
            }

            if (majorLinker == 8 && minorLinker == 0 && majorImage == 0) {
                return EmbarcaderoLanguage.CPlusPlusBuilder;
            }

            if (majorLinker == 5 && minorLinker == 0 && majorImage == 0) {
                return EmbarcaderoLanguage.CPlusPlusBuilder;
            }
            return EmbarcaderoLanguage.Unknown;
        }
        /// <summary>
        /// Builds the unsupported-version message from the root element the native side filled in,
        /// even though the call reported failure.
        /// </summary>
        private static String GetErrorText(DelphiRootElement elements)
        {
            return "Delphi version not supported\n\nTechnology: " + elements.Technology + ", Compiler version: " + elements.Version;
        }

        /// <summary>
        /// Simulates a click. It builds an NMHDR with code NM_CLICK, the window's dialog control ID
        /// and the window handle, and places it in unmanaged memory. It then calls the object's
        /// perform method with CN_NOTIFY, the control ID and the NMHDR address. The ID and the
        /// address are passed as long so that the pointer fits on either platform.
        /// </summary>
        private void PerformClickInternal(IntPtr handle, IntPtr objPtr)
        {
            var nmhdr = new Libs.WinApi.NMHDR {
                code = Libs.WinApi.NativeMethods.NM_CLICK,
                idFrom = new IntPtr(Libs.WinApi.NativeMethods.GetDlgCtrlID(handle)),
                hwndFrom = handle
            };

            var param0 = new DelphiValue {
                TypeKind = typeof(int),
                Value = CN_NOTIFY
            };

            var param1 = new DelphiValue {
                TypeKind = typeof(long),
                Value = nmhdr.idFrom.ToInt64()
            };

            // The structure has to stay allocated until Invoke returns, because the native side
            // reads it through the passed address; it is freed after that.
            var nmPtr = Marshal.AllocHGlobal(Marshal.SizeOf(nmhdr));
            Marshal.StructureToPtr(nmhdr, nmPtr, false);

            var param2 = new DelphiValue {
                TypeKind = typeof(long),
                Value = (long)nmPtr.ToInt64()
            };

            // The result of Invoke is discarded.
            Invoke(handle, objPtr, "perform", new[] { param0, param1, param2 });

            Marshal.FreeHGlobal(nmPtr);

        }

        /// <summary>
        /// Converts a native value by its ResultType. None returns DelphiValue.None without setting
        /// a type; Int and Float copy the number; String copies the UTF-16 text from the pointer.
        /// Any other ResultType throws, and the message names the caller so it shows whether
        /// GetValue or Invoke received the value. TypeKind is mapped to a .NET type only in the
        /// three value cases.
        /// </summary>
        private DelphiValue TranslateValue(InteropValue a, string callerFunctionName)
        {
            var delphiValue = new DelphiValue();

            switch (a.ResultType) {
                case GetValueResult.None:
                    return DelphiValue.None;
                case GetValueResult.Int:
                    delphiValue.Value = a.IntValue;
                    break;
                case GetValueResult.Float:
                    delphiValue.Value = a.FloatValue;
                    break;
                case GetValueResult.String:
                    delphiValue.Value = Marshal.PtrToStringUni(a.StringValue); //do not use Ansi!
                    break;
                default:
                    throw new InvalidOperationException("Unkown " + callerFunctionName + " Result: " + a.ResultType);
            }
            delphiValue.TypeKind = a.TypeKind.ToDotNetType();

            return delphiValue;
        }

        /// <summary>
        /// Fills interopValue from the runtime type of value.Value. int, long and bool go into
        /// IntValue with ResultType Int, where true becomes 1 and false 0. float and double go into
        /// FloatValue with ResultType Float. A string is copied into unmanaged UTF-16 memory with
        /// ResultType String. Values of any other type leave these fields as they were.
        /// </summary>
        private void TranslateValue(DelphiValue value, ref InteropValue interopValue)
        {
            switch (value.Value) {
                case int intValue:
                    interopValue.IntValue = intValue;  //int, object, short, byte, etc.
                    interopValue.ResultType = GetValueResult.Int;
                    break;

                case long longValue:
                    interopValue.IntValue = longValue;  //int, object, short, byte, etc.
                    interopValue.ResultType = GetValueResult.Int;
                    break;

                case bool boolValue:
                    interopValue.IntValue = Convert.ToInt64(boolValue);  //int, object, short, byte, etc.
                    interopValue.ResultType = GetValueResult.Int;
                    break;

                case float floatValue:
                    interopValue.FloatValue = floatValue;
                    interopValue.ResultType = GetValueResult.Float;
                    break;

                case double doubleValue:
                    interopValue.FloatValue = doubleValue;
                    interopValue.ResultType = GetValueResult.Float;
                    break;

                case string strValue:
                    interopValue.StringValue = Marshal.StringToHGlobalUni(strValue); //do not use Ansi!
                    interopValue.ResultType = GetValueResult.String;
                    break;
            }

            // TypeKind is set only when the declared type is Rectangle or Point; otherwise it
            // keeps whatever value the caller's struct already had.
            if (value.TypeKind == typeof(Rectangle)) {
                interopValue.TypeKind = InteropTypeKind.CustomRect;
            }
            if (value.TypeKind == typeof(System.Drawing.Point)) {
                interopValue.TypeKind = InteropTypeKind.CustomPoint;
            }
        }



        /// <summary>
        /// Copies one native element into managed form. Role falls back to RoleType.Unknown when
        /// the number is not a defined enum member. The lineage string is split on ';' with empty
        /// parts dropped, so "A;B;;C" becomes A, B, C, and a null pointer gives a null lineage.
        /// DelphiOnly is true for any nonzero value.
        /// </summary>
        private DelphiElement ToDelphiElement(InteropElement arg)
        {
            return new DelphiElement {
                Object = arg.Object,
                Handle = arg.Handle,
                Name = Marshal.PtrToStringUni(arg.Name),
                Role = Enum.IsDefined(typeof(RoleType), arg.Role) ? (RoleType)arg.Role : RoleType.Unknown,
                Type = Marshal.PtrToStringUni(arg.Type),
                FullType = Marshal.PtrToStringUni(arg.FullType),
                FullTypeLineage = Marshal.PtrToStringUni(arg.FullTypeLineage)?.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries),
                Row = arg.Row,
                Column = arg.Column,
                DelphiOnly = Convert.ToBoolean(arg.DelphiOnly)
            };
        }


        /// <summary>
        /// Version and Technology fall back to Unknown for undefined values; Platform comes from
        /// this process's pointer size, not from the native data.
        /// </summary>
        private DelphiRootElement ToDelphiRootElement(InteropRootElement arg)
        {
            return new DelphiRootElement {
                RootElement = ToDelphiElement(arg.Element),
                Version = Enum.IsDefined(typeof(DelphiVersion), arg.Version) ? (DelphiVersion)arg.Version : DelphiVersion.Unknown,
                Technology = Enum.IsDefined(typeof(DelphiTechnology), arg.Technology) ? (DelphiTechnology)arg.Technology : DelphiTechnology.Unknown,
                Platform = IntPtr.Size == 4 ? DelphiPlatform.X86 : DelphiPlatform.X64,
                PEHeaderInfo = PeHeaderInfo
            };
        }


        /// <summary>
        /// Copies the native rectangle field by field, with no coordinate conversion.
        /// </summary>
        private DelphiRect ToDelphiRect(InteropRect arg)
        {
            return new DelphiRect {
                Left = arg.Left,
                Top = arg.Top,
                Width = arg.Width,
                Height = arg.Height,
            };
        }



        /// <summary>
        /// Allocates allocSize element slots, lets the native side fill them, and converts them
        /// before the scope is disposed; the native return code is passed back unchanged for the
        /// caller to check.
        /// </summary>
        private int GetElementLineage(IntPtr objPtr, int x, int y, int allocSize, out DelphiElement[] elements)
        {
            using (var scope = new DelphiScope<InteropElement, DelphiElement>()) {
                //allocate memory and pass it to the inject library
                var childrenPtr = scope.AllocInteropElements(allocSize);
                int doneOrSize = DelphiLib.GetLineageFromPoint(objPtr, x, y, allocSize, childrenPtr);
                elements = scope.ToDelphiElements(ToDelphiElement);
                return doneOrSize;
            }
        }

        /// <summary>
        /// Same allocate, call and convert pattern, with fetch options added; callers trim the
        /// converted array to the returned count.
        /// </summary>
        private int GetChildren(IntPtr objPtr, int allocSize, DelphiFetchOptions fetchOptions, out DelphiElement[] elements)
        {
            using (var scope = new DelphiScope<InteropElement, DelphiElement>())
            using (var fetchOptionsScope = new FetchOptionsScope(fetchOptions)) {
                //allocate memory and pass it to the inject library
                var childrenPtr     = scope.AllocInteropElements(allocSize);

                int doneOrSize      = DelphiLib.GetChildren(objPtr, allocSize, childrenPtr, fetchOptionsScope.InteropElement);
                elements            = scope.ToDelphiElements(ToDelphiElement);

                return doneOrSize;
            }
        }

        private int GetProperties(IntPtr objPtr, int allocSize, DelphiFetchOptions fetchOptions, out DelphiPropertyDescriptor[] descriptors)
        {
            using (var scope = new DelphiScope<InteropPropertyDescriptor, DelphiPropertyDescriptor>())
            using (var fetchOptionsScope = new FetchOptionsScope(fetchOptions)) {
                //allocate memory and pass it to the inject library
                var propertiesPtr   = scope.AllocInteropElements(allocSize);

                int doneOrSize      = DelphiLib.GetPropertyDescriptors(objPtr, allocSize, propertiesPtr, fetchOptionsScope.InteropElement);

                descriptors         = scope.ToDelphiElements(a => new DelphiPropertyDescriptor {
                    Name = Marshal.PtrToStringUni(a.Name),
                    Description = Marshal.PtrToStringUni(a.Name),
                    DataType = a.DataType.ToDotNetType(),
                    ReadOnly = Convert.ToBoolean(a.ReadOnly)
                });

                return doneOrSize;
            }
        }


        /// <summary>
        /// Each native method descriptor points to a contiguous array of NumberOfParams parameter
        /// structs, which the converter walks one struct at a time. The walk happens inside the
        /// scope so the native memory is still allocated while it is read.
        /// </summary>
        private int GetMethods(IntPtr objPtr, int allocSize, DelphiFetchOptions fetchOptions, out DelphiMethodDescriptor[] methods)
        {
            using (var scope = new DelphiScope<InteropMethodDescriptor, DelphiMethodDescriptor>())
            using (var fetchOptionsScope = new FetchOptionsScope(fetchOptions)) {
                //allocate memory and pass it to the inject library
                var methodsPtr      = scope.AllocInteropElements(allocSize);

                int doneOrSize      = DelphiLib.GetMethodDescriptors(objPtr, allocSize, methodsPtr, fetchOptionsScope.InteropElement);

                methods             = scope.ToDelphiElements(a => {

                    // A NumberOfParams of 0 gives an empty array, and the loop never reads from
                    // Params.
                    var arrayOfParams = new DelphiParameterDescriptor[a.NumberOfParams];

                    IntPtr current  = a.Params;
                    for (int i = 0; i < a.NumberOfParams; ++i) {
                        var param   = Marshal.PtrToStructure<InteropParameterDescriptor>(current);

                        arrayOfParams[i] = new DelphiParameterDescriptor {
                            Name = Marshal.PtrToStringUni(param.Name),
                            Description = Marshal.PtrToStringUni(param.Name),
                            DataType = param.DataType.ToDotNetType()
                        };

                        // Advancing by the marshaled struct size reaches the next entry: with
                        // three parameters of size S the reads happen at offsets 0, S and 2S from
                        // Params.
                        current       += Marshal.SizeOf(typeof(InteropParameterDescriptor));
                    }

                    return new DelphiMethodDescriptor {
                        Name = Marshal.PtrToStringUni(a.Name),
                        Returns = a.Returns.ToDotNetType(),
                        Params = arrayOfParams,
                    };
                });

                return doneOrSize;
            }
        }

        /// <summary>
        /// Entry point for binding the native library; BindLibrary's result, including its
        /// LoadLibrary error text, is returned unchanged.
        /// </summary>
        public Result<String> Register(String delphiLibPath)
        {
            return BindLibrary(delphiLibPath);
        }

        /// <summary>
        /// Returning null gives this remoted object an unlimited lease, so its proxy does not
        /// expire while idle.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Empty body: completing the call is its only effect.
        /// </summary>
        public void Ping()
        {}
    }
}
