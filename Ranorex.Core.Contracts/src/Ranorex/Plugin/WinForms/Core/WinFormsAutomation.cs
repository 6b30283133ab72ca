/*
 * Exposes reflection-based automation over WinForms controls that are addressed by a native window
 * handle. Every public operation follows the same pattern: reject a zero handle, resolve the
 * control, then either read from it directly or run a lambda through an Invoker with a millisecond
 * timeout. Failures are returned as error results in the task rather than thrown, except for
 * missing arguments to InvokeRemotely. ListView, ComboBox, ListBox, TabPage and LinkLabel get
 * their own routines, usually with an IndexStore that picks an item or cell. The internal helpers
 * GetValueInternal and SetValueInternal are the shared reflection path for both plain and special
 * values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Contracts;
using Ranorex.Plugin.WinForms.Core.Automation;
using Ranorex.Plugin.WinForms.Core.Automation.CustomControls.Mescius.FpSpread;
using Ranorex.Plugin.WinForms.Core.Automation.CustomControls.Mescius.GcMultiRow;

namespace Ranorex.Plugin.WinForms.Core
{
    /// <inheritdoc supresss="Serialzeable" />
    [Serializable]
    public sealed partial class WinFormsAutomation : IWinFormsAutomation, Ranorex.Core.Contracts.IPingable
    {
        /// <inheritdoc />
        public Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<String>, WinFormsError>> GetControlAssembly(IntPtr handle)
        {
            // check for valid handle
            if (handle == IntPtr.Zero)
                return GetHandleZeroResult<String>();

            // A null control means the handle did not resolve to a managed control; this is
            // reported as an InvalidHandle error, the same case used for a zero handle but with
            // its own message.
            var control = GetControl(handle);

            // check for valid control
            if (control == null)
                return GetControlNullResult<String>();

            // Reports the file location of the assembly that defines the control's runtime type,
            // which may be a derived or custom type rather than a stock WinForms class.
            return Task.FromResult(WinFormsResult.From(control.GetType().Assembly.Location));
        }

        /// <inheritdoc />
        public Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<String>, WinFormsError>> GetClassName(IntPtr handle)
        {
            // check for valid handle
            if (handle == IntPtr.Zero)
                return GetHandleZeroResult<String>();

            var control = GetControl(handle);

            // check for valid control
            if (control == null)
                return GetControlNullResult<String>();

            // TypeDescriptor.GetClassName goes through the component's type descriptor, so a
            // custom descriptor can change the reported name; otherwise it is the full type name.
            return Task.FromResult(WinFormsResult.From(TypeDescriptor.GetClassName(control)));
        }

        /// <inheritdoc />
        public Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<String>, WinFormsError>> GetComponentName(IntPtr handle)
        {
            // check for valid handle
            if (handle == IntPtr.Zero)
                return GetHandleZeroResult<String>();

            var control = GetControl(handle);

            // check for valid control
            if (control == null)
                return GetControlNullResult<String>();

            // The value may be null when neither the Name property nor a parent field yields a
            // name; a null name is still a success result.
            return Task.FromResult(WinFormsResult.From(TryGetComponentName(control)));
        }


        /// <inheritdoc />
        public Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<IEnumerable<String>>, WinFormsError>> GetControlTypeNameLineage(IntPtr handle)
        {
            // check for valid handle
            if (handle == IntPtr.Zero)
                return GetHandleZeroResult<IEnumerable<String>>();

            var control = GetControl(handle);

            // check for valid control
            if (control == null)
                return GetControlNullResult<IEnumerable<String>>();

            // Each entry is a full assembly-qualified name, so two types with the same name from
            // different assemblies stay distinct.
            var list = new List<String>();

            // Walks from the runtime type up through BaseType and stops before System.Object, so
            // the most-derived type comes first. For a Button the list is Button, ButtonBase,
            // Control, Component, MarshalByRefObject.
            for (var type = control.GetType(); type != typeof(object); type = type.BaseType)
            {
                list.Add(type.AssemblyQualifiedName);
            }

            return Task.FromResult(WinFormsResult.From(list.AsEnumerable()));
        }


        /// <inheritdoc />
        public Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<object>, WinFormsError>> GetValue(IntPtr handle, BindingFlags bindingAttr, String propertyName)
        {
            // check for valid handle
            if (handle == IntPtr.Zero)
                return GetHandleZeroResult<object>();

            // check for valid property name
            if (String.IsNullOrEmpty(propertyName))
                return GetInvalidPropertyResult<object>();

            var control = GetControl(handle);

            // check for valid control
            if (control == null)
                return GetControlNullResult<object>();

            // The reading runs through the Invoker with the shared 2000 ms default timeout; the
            // lambda works on whatever object the invoker passes in as c.
            var invoker = new Invoker(handle, control);
            var result = invoker.InvokeWithLaxTimeout(c => GetValueInternal(c, bindingAttr, propertyName), TimeSpan.FromMilliseconds(defaultTimeout));

            // Any result that is an Exception is treated as a failure and turned into an
            // InvokeException error carrying the exception's full text.
            if (result is Exception)
                return GetInvokeErrorResult<object>(result as Exception);

            return Task.FromResult(WinFormsResult.From(result));
        }

        /// <inheritdoc />
        public Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<object>, WinFormsError>> GetValue(IntPtr handle, BindingFlags bindingAttr, String propertyName, IndexStore store)
        {
            // check for valid handle
            if (handle == IntPtr.Zero)
                return GetHandleZeroResult<object>();

            // check for valid property name
            if (String.IsNullOrEmpty(propertyName))
                return GetInvalidPropertyResult<object>();

            var control = GetControl(handle);

            // check for valid control
            if (control == null)
                return GetControlNullResult<object>();

            // Only a ListView uses the IndexStore, and its value is read directly through its
            // GetValue routine without the Invoker or a timeout.
            if (control is ListView)
            {
                var value = ((ListView)control).GetValue(bindingAttr, propertyName, store);

                if (value is Exception)
                    return GetInvokeErrorResult<object>(value as Exception);

                return Task.FromResult(WinFormsResult.From(value));
            }
            else
            {
                // Every other control type ignores the store and falls back to the plain overload,
                // which repeats the handle, name and control checks.
                return GetValue(handle, bindingAttr, propertyName);
            }
        }

        /// <inheritdoc />
        public Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<object>, WinFormsError>> InvokeMethod(IntPtr handle, BindingFlags bindingAttr, WinFormsMethodInfo methodInfo, int timeout)
        {
            // check for valid handle
            if (handle == IntPtr.Zero)
                return GetHandleZeroResult<object>();

            // check for valid property name
            if (String.IsNullOrEmpty(methodInfo.Name))
                return GetInvalidMethodResult<object>();

            var control = GetControl(handle);

            // check for valid control
            if (control == null)
                return GetControlNullResult<object>();

            var invoker = new Invoker(handle, control);
            // Unlike GetValue and SetValue, the caller supplies the timeout in milliseconds.
            var result = invoker.InvokeWithLaxTimeout(c => InvokeMethodInternal(c, bindingAttr, methodInfo), TimeSpan.FromMilliseconds(timeout));
            
            if (result is Exception)
                return GetInvokeErrorResult<object>(result as Exception);

            return Task.FromResult(WinFormsResult.From(result));
        }

        /// <inheritdoc />
        public Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<object>, WinFormsError>> InvokeRemotely(IntPtr handle, String assemblyPath, String fullTypeName,
            String methodName, object inputData, int timeout)
        {
            // check for valid handle
            if (handle == IntPtr.Zero)
                return GetHandleZeroResult<object>();

            // These three checks throw instead of returning an error result, and whitespace-only
            // strings count as missing. Because the handle is checked first, a zero handle with an
            // empty path still yields an InvalidHandle result, not an exception.
            if (String.IsNullOrWhiteSpace(assemblyPath))
                throw new ArgumentNullException("assemblyPath");

            if (String.IsNullOrWhiteSpace(fullTypeName))
                throw new ArgumentNullException("fullTypeName");

            if (String.IsNullOrWhiteSpace(methodName))
                throw new ArgumentNullException("methodName");

            var control = GetControl(handle);

            // check for valid control
            if (control == null)
                return GetControlNullResult<object>();

            var invoker = new Invoker(handle, control);
            var result = invoker.InvokeWithLaxTimeout(c =>
            {
                // Grid controls recognised by the two helper classes are routed to their own
                // InvokeMethodInternal before any assembly is loaded from the path; both get the
                // captured control rather than c.
                if (FpSpreadUtils.IsFarPointControl(control, assemblyPath))
                {
                    return FpSpreadUtils.InvokeMethodInternal(control, fullTypeName, methodName,
                        inputData);
                }

                if (GcMultiRowUtils.IsGcMultiRowControl(control, assemblyPath))
                {
                    return GcMultiRowUtils.InvokeMethodInternal(control, fullTypeName, methodName,
                        inputData);
                }

                // In the general case the assembly at assemblyPath is loaded, and GetType with
                // throwOnError true throws if the type is absent; the exception then travels back
                // as the invoker's result.
                var assembly = Assembly.LoadFrom(assemblyPath);
                var type = assembly.GetType(fullTypeName, true);

                // The target must be a public static method that takes two parameters. It receives
                // the invoked object and the caller's input data, and its return value becomes the
                // result.
                return type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static).Invoke(null, new object[] { c, inputData });
            }, TimeSpan.FromMilliseconds(timeout));

            if (result is Exception)
                return GetInvokeErrorResult<object>(result as Exception);

            return Task.FromResult(WinFormsResult.From(result));
        }

        /// <inheritdoc />
        public Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<Unit>, WinFormsError>> SetValue(IntPtr handle, BindingFlags bindingAttr, WinFormsArgumentInfo argumentInfo)
        {
            // check for valid handle
            if (handle == IntPtr.Zero)
                return GetHandleZeroResult<Unit>();

            // check for valid property name
            if (String.IsNullOrEmpty(argumentInfo.Name))
                return GetInvalidPropertyResult<Unit>();

            var control = GetControl(handle);

            // check for valid control
            if (control == null)
                return GetControlNullResult<Unit>();

            var invoker = new Invoker(handle, control);
            // SetValueInternal converts the value to the property's type first; it returns null,
            // so a successful set never looks like an exception to the check below.
            var result = invoker.InvokeWithLaxTimeout(c => SetValueInternal(c, bindingAttr, argumentInfo.Name, argumentInfo.Value), TimeSpan.FromMilliseconds(defaultTimeout));

            // Rethrow any exceptions
            if (result is Exception)
                return GetInvokeErrorResult<Unit>(result as Exception);

            // A successful set carries no payload, only the empty result.
            return Task.FromResult(WinFormsResult.Empty);
        }

        /// <summary>
        /// Liveness check only: it always completes with true and touches no control.
        /// </summary>
        public Task<bool> Ping()
        {
            return Task.FromResult(true);
        }

        /// <inheritdoc />
        public Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<Unit>, WinFormsError>> EnsureVisible(IntPtr handle, IndexStore store)
        {
            // check for valid handle
            if (handle == IntPtr.Zero)
                return GetHandleZeroResult<Unit>();

            var control = GetControl(handle);

            // check for valid control
            if (control == null)
                return GetControlNullResult<Unit>();
            
            // Runs directly, not through the Invoker, so no timeout applies and any exception from
            // scrolling or tab selection propagates to the caller.
            EnsureVisibleInternal(control, store);

            return Task.FromResult(WinFormsResult.Empty);
        }

        /// <inheritdoc />
        public Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<Rectangle>, WinFormsError>> GetElementRectangle(IntPtr handle, IndexStore store)
        {
            // check for valid handle
            if (handle == IntPtr.Zero)
                return GetHandleZeroResult<Rectangle>();

            var control = GetControl(handle);

            // check for valid control
            if (control == null)
                return GetControlNullResult<Rectangle>();
            
            // return element rectangle
            return Task.FromResult(WinFormsResult.From(GetElementRectangleInternal(control, store)));
        }


        /// <inheritdoc />
        public Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<bool>, WinFormsError>> IsVisible(IntPtr handle, IndexStore store)
        {
            // check for valid handle
            if (handle == IntPtr.Zero)
                return GetHandleZeroResult<bool>();

            var control = GetControl(handle);

            // check for valid control
            if (control == null)
                return GetControlNullResult<bool>();

            // For a ListView, visibility means the addressed cell shows inside the displayed cell
            // area; for other controls it is Control.Visible.
            var isVisible = GetIsVisibleInternal(control, store);

            return Task.FromResult(WinFormsResult.From(isVisible));
        }


        /// <inheritdoc />
        public Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<bool>, WinFormsError>> HasFocus(IntPtr handle, IndexStore store)
        {
            // check for valid handle
            if (handle == IntPtr.Zero)
                return GetHandleZeroResult<bool>();

            var control = GetControl(handle);

            // check for valid control
            if (control == null)
                return GetControlNullResult<bool>();

            // The store matters only for a ListView; other controls report their own Focused flag.
            var hasFocus = HasFocusInternal(control, store);

            return Task.FromResult(WinFormsResult.From(hasFocus));
        }

        /// <inheritdoc />
        public Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<bool>, WinFormsError>> SetFocus(IntPtr handle, IndexStore store)
        {
            // check for valid handle
            if (handle == IntPtr.Zero)
                return GetHandleZeroResult<bool>();

            var control = GetControl(handle);

            // check for valid control
            if (control == null)
                return GetControlNullResult<bool>();

            // The result is true only if focus was actually taken, not just requested.
            var canFocus = SetFocusInternal(control, store);
            
            return Task.FromResult(WinFormsResult.From(canFocus));
        }


        /// <inheritdoc />
        public Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<bool>, WinFormsError>> IsSelected(IntPtr handle, IndexStore store)
        {
            // check for valid handle
            if (handle == IntPtr.Zero)
                return GetHandleZeroResult<bool>();

            var control = GetControl(handle);

            // check for valid control
            if (control == null)
                return GetControlNullResult<bool>();


            // For ordinary controls, "selected" means being the active control of an immediate
            // parent container, as worked out in IsSelectedInternal.
            var isSelected = IsSelectedInternal(control, store);

            return Task.FromResult(WinFormsResult.From(isSelected));
        }

        /// <inheritdoc />
        public Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<bool>, WinFormsError>> Select(IntPtr handle, IndexStore store, bool select)
        {
            // check for valid handle
            if (handle == IntPtr.Zero)
                return GetHandleZeroResult<bool>();

            var control = GetControl(handle);

            // check for valid control
            if (control == null)
                return GetControlNullResult<bool>();

            // The select flag is passed only to a ListView; other controls can only be selected,
            // never deselected, by this path.
            var selected = SelectInternal(control, store, select);

            return Task.FromResult(WinFormsResult.From(selected));
        }

        /// <inheritdoc />
        public Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<object>, WinFormsError>> GetSpecialValue(IntPtr handle, string propertyName, WinFormsArgumentInfo argumentInfo, IndexStore store)
        {
            // check for valid handle
            if (handle == IntPtr.Zero)
                return GetHandleZeroResult<object>();

            var control = GetControl(handle);

            // check for valid control
            if (control == null)
                return GetControlNullResult<object>();

            // This read runs without the Invoker, and its result is not checked for an Exception,
            // so whatever the helper returns becomes a success value.
            var value = GetSpecialValueInternal(control, propertyName, argumentInfo.Value, store);

            return Task.FromResult(WinFormsResult.From(value));
        }


        /// <inheritdoc />
        public Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<Unit>, WinFormsError>> SetSpecialValue(IntPtr handle, WinFormsArgumentInfo argumentInfo, IndexStore store)
        {
            // check for valid handle
            if (handle == IntPtr.Zero)
                return GetHandleZeroResult<Unit>();

            var control = GetControl(handle);

            // check for valid control
            if (control == null)
                return GetControlNullResult<Unit>();

            var invoker = new Invoker(handle, control);
            // The lambda ignores c and passes the captured control, so the special setter always
            // acts on the resolved control itself.
            var result = invoker.InvokeWithLaxTimeout(c => SetSpecialValueInternal(control, argumentInfo.Name, store, argumentInfo.Value), TimeSpan.FromMilliseconds(defaultTimeout));

            // Rethrow any exceptions
            if (result is Exception)
                return GetInvokeErrorResult<Unit>(result as Exception);

            return Task.FromResult(WinFormsResult.Empty);
        }

        /// <summary>
        /// Splits the chain on '.' and resolves each segment against the result of the one before.
        /// For "Parent.Text" it first reads control.Parent, then Text on that parent. A null in the
        /// middle makes the next step throw InvalidOperationException, and a segment like
        /// "Items[2]" takes the indexed path.
        /// </summary>
        internal static object GetValueInternal(object currentObject, BindingFlags bindingAttr, string propertyNameChain)
        {
            // value name chain i.e. "Form.Button.Text" is possible
            // navigate into the chain
            foreach (var propName in propertyNameChain.Split('.'))
            {
                currentObject = GetProperty(currentObject, propName, bindingAttr);
            }

            return currentObject;
        }

        internal static object SetValueInternal(object control, BindingFlags bindingAttr, String propertyName, Object value)
        {
            // Throws InvalidOperationException for a null target and MissingFieldException when no
            // property matches the flags.
            var propertyInfo = GetTypeProperty(control, propertyName, bindingAttr);

            // Convert between int and long automatically because 
            // the cli still uses legacy ints but the native winform checks use actual long
            if (value != null && !propertyInfo.PropertyType.IsInstanceOfType(value))
            {
                if (value is long && propertyInfo.PropertyType == typeof (int))
                {
                    value = (int) (long) value;
                }
                else
                {
                    value = TypeDescriptor.GetConverter(propertyInfo.PropertyType).ConvertFrom(value);
                }
            }

            // The null index argument means only non-indexed properties are set here.
            propertyInfo.SetValue(control, value, null);
            // Returns null so callers going through the Invoker see a non-Exception result on
            // success.
            return null;
        }

        private static Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<T>, WinFormsError>> GetInvokeErrorResult<T>(Exception invokeResult)
        {
            // ToString on an exception includes its type, message and stack trace, so the error
            // text is the full diagnostic, not just the message.
            return Task.FromResult(WinFormsResult.ErrorFrom<T>(WinFormsErrorCase.InvokeException, invokeResult?.ToString()));
        }

        private static Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<T>, WinFormsError>> GetHandleZeroResult<T>()
        {
            return Task.FromResult(WinFormsResult.ErrorFrom<T>(WinFormsErrorCase.InvalidHandle, "Window handle is zero"));
        }

        private static Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<T>, WinFormsError>> GetControlNullResult<T>()
        {
            return Task.FromResult(WinFormsResult.ErrorFrom<T>(WinFormsErrorCase.InvalidHandle, "Could not get control from handle"));
        }

        private static Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<T>, WinFormsError>> GetInvalidPropertyResult<T>()
        {
            return Task.FromResult(WinFormsResult.ErrorFrom<T>(WinFormsErrorCase.UnknownProperty, "Property name is not valid"));
        }

        private static Task<Ranorex.Core.Contracts.Res<WinFormsResultInfo<T>, WinFormsError>> GetInvalidMethodResult<T>()
        {
            return Task.FromResult(WinFormsResult.ErrorFrom<T>(WinFormsErrorCase.UnknownMethod, "Method name is not valid"));
        }

        /// <summary>
        /// Fallback control lookup that walks all open forms and their child controls
        /// to find the control with the given window handle.
        /// </summary>
        /// <returns>The control if found, null otherwise</returns>
        private static Control TryGetControlFromOpenForms(IntPtr handle)
        {
            // Visits the open forms in order and returns the first control whose handle matches.
            // Forms without a created handle are skipped. Any exception during the walk is written
            // to the trace output and the method returns null.
            try
            {
                foreach (Form openForm in Application.OpenForms)
                {
                    if (openForm.IsHandleCreated)
                    {
                        var control = FindControlByHandleSafe(openForm, handle);
                        if (control != null)
                            return control;
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is only traced; the null return tells the caller the control was not
                // found.
                System.Diagnostics.Trace.WriteLine($"[WinForms .NET 9/10] Control lookup fallback failed: {ex.Message}");
            }

            return null;
        }

        /// <summary>
        /// Does not throw exceptions when handles don't match.
        /// </summary>
        private static Control FindControlByHandleSafe(Control parent, IntPtr targetHandle)
        {
            // IsHandleCreated is checked before reading Handle, because the WinForms Handle getter
            // creates a window handle if none exists yet; the search thus never creates handles.
            if (!parent.IsHandleCreated)
                return null;

            if (parent.Handle == targetHandle)
                return parent;

            // Depth-first search: each child is compared directly before its own children are
            // searched. A child without a handle is skipped together with its whole subtree.
            foreach (Control child in parent.Controls)
            {
                if (!child.IsHandleCreated)
                    continue;

                if (child.Handle == targetHandle)
                    return child;

                var found = FindControlByHandleSafe(child, targetHandle);
                if (found != null)
                    return found;
            }

            return null;
        }

        private static object InvokeMethodInternal(Control control, BindingFlags bindingAttr, WinFormsMethodInfo methodInfo)
        {
            // Adding InvokeMethod makes InvokeMember call a method rather than reach a property or
            // field of the same name.
            var methodBindingFlags = bindingAttr | BindingFlags.InvokeMethod;

            // LinkLabel calls go through its own InvokeMethod routine instead of direct reflection
            // on the control.
            if (control is LinkLabel)
                return ((LinkLabel)control).InvokeMethod(methodInfo.Name, methodBindingFlags,
                    methodInfo.Arguments.Select(a => a.Value).ToArray());

            // Argument values are passed in the order of methodInfo.Arguments, and the default
            // binder picks the overload that matches their runtime types.
            return control.GetType().InvokeMember(methodInfo.Name, methodBindingFlags, null, control, methodInfo.Arguments.Select(a => a.Value).ToArray());
        }

        /// <summary>
        /// Returns the name of a component. This takes the Name property or the name of the field on the component's 
        /// parent that is pointing to this component.
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        private static string TryGetComponentName(Control instance)
        {
            // The Name property is looked up through TypeDescriptor, so designer-provided or
            // custom descriptors are honoured. An empty name counts as no name.
            var nameProp = TypeDescriptor.GetProperties(instance)["Name"];
            if (nameProp != null)
            {
                var propValue = nameProp.GetValue(instance) as string;
                if (!string.IsNullOrEmpty(propValue))
                {
                    return propValue;
                }
            }

            // Without a parent there is no field to search, so a nameless top-level control yields
            // null.
            var parentControl = instance.Parent;
            if (parentControl == null)
            {
                return null;
            }

            // Only non-public instance fields returned for the parent's runtime type are searched.
            // The loop runs from the last field to the first and compares by reference, so when
            // two fields hold the same control, the later one in GetFields order wins.
            var fields = parentControl.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
            for (var i = fields.Length; i > 0; i--)
            {
                var field = fields[i - 1];
                if (field.GetValue(parentControl) == instance)
                {
                    return field.Name;
                }
            }
            return null;
        }

        /// <summary>
        /// Case-insensitive public instance lookup used by the special-value fallbacks, so "text"
        /// finds the Text property.
        /// </summary>
        internal static BindingFlags BindingFlagsPublicInstanceIgnoreCase = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;

        private static object GetProperty(object obj, string propertyName, BindingFlags flags)
        {
            // Any segment with '[' is treated as property-plus-index, so plain property names must
            // not contain that character.
            if (propertyName.Contains('['))
            {
                return GetIndexdedTypePropertyValue(obj, propertyName, flags);
            }

            // The null index argument means a plain property read.
            return GetTypeProperty(obj, propertyName, flags).GetValue(obj, null);
        }

        private static PropertyInfo GetTypeProperty(object obj, string propertyName,
            BindingFlags flags)
        {
            if (obj == null)
            {
                throw new InvalidOperationException("Cannot get property '" + propertyName +
                                                    "' since object is null.");
            }

            var type = obj.GetType();
            // Lookup follows the given flags; with IgnoreCase, "name" and "Name" resolve to the
            // same property.
            var doMatchProperty = (type.GetProperty(propertyName, flags));
            if (doMatchProperty == null)
            {
                throw new MissingFieldException("Property '" + propertyName + "' not found.");
            }

            return doMatchProperty;
        }

        private static object GetIndexdedTypePropertyValue(object obj, string propertyName,
            BindingFlags flags)
        {
            // For "Items[2]" the name is "Items", and the text between the brackets, "2", parses
            // to index 2. If parsing fails, TryParse leaves index at 0.
            var name = propertyName.Substring(0, propertyName.IndexOf('['));

            int index;
            int.TryParse(
                propertyName.Substring(propertyName.IndexOf('[')).TrimStart('[').TrimEnd(']'),
                out index);

            var type = obj.GetType();
            var doMatchProperty = (type.GetProperty(name, flags));
            if (doMatchProperty == null)
            {
                throw new MissingFieldException("Property '" + propertyName + "' not found.");
            }

            // The named property is read first, and when that value is an IList the element at the
            // parsed index is returned.
            obj = doMatchProperty.GetValue(obj, null);
            var list = obj as IList;
            if (list != null)
            {
                return list[index];
            }
            return doMatchProperty.GetValue(obj, new object[] {index});
        }

        /// <summary>
        /// Makes a control reachable on screen by walking every ancestor from the immediate parent
        /// outward, bringing tab pages to the front and scrolling scrollable containers. A ListView
        /// then also scrolls to the item picked by the store.
        /// </summary>
        private static void EnsureVisibleInternal(Control control, IndexStore indexStore)
        {
            Control current = control;

            while ((current = current.Parent) != null)
            {
                // A hidden tab page is brought to the front by selecting it in its owning
                // TabControl, which makes the target control visible.
                var page = current as TabPage;
                if (page != null)
                {
                    var tabControl = current.Parent as TabControl;
                    if (tabControl != null)
                        tabControl.SelectTab(page);
                }

                // A TabPage is itself a ScrollableControl, so both steps can apply to the same
                // ancestor, and the outer Form is handled here as well.
                var scrollable = current as ScrollableControl;

                if (scrollable != null)
                {
                    // The control's bounds are recomputed in this ancestor's client coordinates on
                    // every pass, so scrolling done by inner ancestors is taken into account.
                    var controlScreenBounds = control.Parent.RectangleToScreen(control.Bounds);
                    var controlClientRect = scrollable.RectangleToClient(controlScreenBounds);

                    var scroll = GeometryUtil.CalculateEnsureVisibleScrollPixels(scrollable.ClientRectangle,
                        controlClientRect, false);

                    if (!scroll.IsEmpty)
                    {
                        // The AutoScrollPosition getter reports negative offsets while the setter
                        // takes positive ones. Subtracting the current position adds it back in:
                        // with a current position of (0,-100) and a scroll of (0,50), the new
                        // position is (0,150).
                        scroll = scroll - (Size)scrollable.AutoScrollPosition;
                        scrollable.AutoScrollPosition = scroll;
                    }
                }
            }

            // Item-level scrolling in a ListView runs only after its containers have been
            // adjusted, and only when a store is supplied.
            var listView = control as ListView;
            if (listView != null && indexStore != null)
            {
                listView.EnsureVisible(indexStore);
            }
        }

        private static Rectangle GetElementRectangleInternal(Control control, IndexStore store)
        {
            var listView = control as ListView;
            if (listView != null)
            {
                // The ListView cell bounds are in the list's client coordinates, so they are
                // converted with the list's own RectangleToScreen.
                var cellBounds = listView.GetBounds(store);
                return control.RectangleToScreen(cellBounds);
            }

            // Control.Bounds is relative to the parent's client area, so the parent converts it to
            // screen coordinates.
            if (control.Parent != null)
                return control.Parent.RectangleToScreen(control.Bounds);

            // should mean we are e.g. on the desktop
            return control.Bounds;
        }

        private bool GetIsVisibleInternal(Control control, IndexStore store)
        {
            var listView = control as ListView;
            if (listView != null)
            {
                // The addressed cell counts as visible when its client bounds overlap the area
                // where cells are displayed.
                var clientRect = listView.GetClientBounds(store);
                var cellsRect = listView.GetCellsDiplayRectangle();

                return cellsRect.IntersectsWith(clientRect);
            }

            // Control.Visible also reads false when any parent is hidden.
            return control.Visible;
        }

        private bool HasFocusInternal(Control control, IndexStore store)
        {
            var listView = control as ListView;
            if (listView != null)
            {
                return listView.Focused(store);
            }
            
            return control.Focused;
        }

        private bool SetFocusInternal(Control control, IndexStore store)
        {
            var listView = control as ListView;
            if (listView != null)
            {
                return listView.SetFocus(store);
            }

            // Focus is tried only when CanFocus is true, and the result reports whether focus was
            // actually taken.
            return control.CanFocus && control.Focus();
        }

        private bool IsSelectedInternal(Control control, IndexStore store)
        {
            var listView = control as ListView;
            if (listView != null)
            {
                return listView.IsSelected(store);
            }

            // Only the immediate parent is checked. If it is not an IContainerControl, for example
            // a Panel, the conditional access gives null and the result is false even when the
            // control is active in an outer form.
            return control.CanSelect && (control.Parent as IContainerControl)?.ActiveControl == control;
        }

        private bool SelectInternal(Control control, IndexStore store, bool select)
        {
            var listView = control as ListView;
            if (listView != null)
            {
                return listView.SetSelected(store, select);
            }

            if (control.CanSelect)
            {
                // Select is called and success is then judged by the same active-control test as
                // IsSelectedInternal, so a control inside a non-container parent reports false.
                control.Select();
                return (control.Parent as IContainerControl)?.ActiveControl == control;
            }

            return false;
        }

        /// <summary>
        /// Tries the specialised types in a fixed order and uses the first that matches. Anything
        /// else falls back to the property-chain read with case-insensitive public flags. Only the
        /// ListView and TabPage routines receive the store, and only the ListView receives the
        /// parameter.
        /// </summary>
        private object GetSpecialValueInternal(Control control, string propertyName, object param, IndexStore store)
        {
            var listView = control as ListView;
            if (listView != null)
                return listView.GetSpecialValue(propertyName, param, store);

            var combo = control as ComboBox;
            if (combo != null)
                return combo.GetSpecialValue(propertyName);

            var listBox = control as ListBox;
            if (listBox != null)
                return listBox.GetSpecialValue(propertyName);

            var tabPage = control as TabPage;
            if (tabPage != null)
                return tabPage.GetSpecialValue(propertyName, store);
                
            var linkLabel = control as LinkLabel;
            if (linkLabel != null)
                return linkLabel.GetSpecialValue(propertyName);

            return GetValueInternal(control, BindingFlagsPublicInstanceIgnoreCase, propertyName);
        }


        /// <summary>
        /// Setter counterpart with the order ListView, TabPage, ComboBox, ListBox; LinkLabel has no
        /// special setter here, so it falls through to plain reflection with case-insensitive
        /// public flags.
        /// </summary>
        private object SetSpecialValueInternal(Control control, string propertyName, IndexStore store, object value)
        {
            var listView = control as ListView;
            if (listView != null)
                return listView.SetSpecialValue(propertyName, store, value);

            var tabPage = control as TabPage;
            if (tabPage != null)
                return tabPage.SetSpecialValue(propertyName, store, value);
            
            var combo = control as ComboBox;
            if (combo != null)
                return combo.SetSpecialValue(propertyName, value);

            var listBox = control as ListBox;
            if (listBox != null)
                return listBox.SetSpecialValue(propertyName, value);

            return SetValueInternal(control, BindingFlagsPublicInstanceIgnoreCase, propertyName, value);
        }

        /// <summary>
        /// Timeout in milliseconds used by GetValue, SetValue and SetSpecialValue; InvokeMethod and
        /// InvokeRemotely take theirs from the caller.
        /// </summary>
        private static readonly int defaultTimeout = 2000;
    }
}
