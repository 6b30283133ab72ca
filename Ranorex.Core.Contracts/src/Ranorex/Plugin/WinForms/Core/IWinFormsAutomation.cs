/*
 * Declares the asynchronous operations for reading, writing and invoking members of WinForms
 * controls, each control named by its window handle and, for list view items and sub-items, also
 * by an IndexStore. Every call yields a Res that holds either a WinFormsResultInfo, which carries
 * the value with its runtime type name, or a WinFormsError, whose Check throws a matching
 * WinFormsException. Operations with nothing to return carry Unit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading.Tasks;
using Ranorex.Core.Contracts;

namespace Ranorex.Plugin.WinForms.Core
{
	/// <summary>
	/// Remote access to the WinForms controls of a .NET WinForms application, served inside that
	/// application. Controls are addressed by window handle; list view items by an <see cref="IndexStore"/>.
	/// </summary>
	public interface IWinFormsAutomation : IPingable
	{
		Task<Res<WinFormsResultInfo<String>, WinFormsError>> GetControlAssembly(IntPtr handle);

		Task<Res<WinFormsResultInfo<String>, WinFormsError>> GetClassName(IntPtr handle);

		Task<Res<WinFormsResultInfo<String>, WinFormsError>> GetComponentName(IntPtr handle);

		Task<Res<WinFormsResultInfo<IEnumerable<String>>, WinFormsError>> GetControlTypeNameLineage(IntPtr handle);

		/// <summary>
		/// bindingAttr is standard reflection BindingFlags: it chooses which members, such as
		/// public instance ones, the property name is looked up among.
		/// </summary>
		Task<Res<WinFormsResultInfo<object>, WinFormsError>> GetValue(IntPtr handle, BindingFlags bindingAttr, String propertyName);

		/// <summary>
		/// The IndexStore picks an item by ItemIndex and a sub-item by SubItemIndex; a SubItemIndex
		/// of -1 addresses the whole item.
		/// </summary>
		Task<Res<WinFormsResultInfo<object>, WinFormsError>> GetValue(IntPtr handle, BindingFlags bindingAttr, String propertyName, IndexStore store);

		Task<Res<WinFormsResultInfo<object>, WinFormsError>> InvokeMethod(IntPtr handle, BindingFlags bindingAttr, WinFormsMethodInfo methodInfo, int timeout);

		/// <summary>
		/// The method to run is given by its assembly path, full type name and method name, and
		/// inputData is passed along with it.
		/// </summary>
		Task<Res<WinFormsResultInfo<object>, WinFormsError>> InvokeRemotely(IntPtr handle, String assemblyPath, String fullTypeName, String methodName, object inputData, int timeout);

		Task<Res<WinFormsResultInfo<Unit>, WinFormsError>> SetValue(IntPtr handle, BindingFlags bindingAttr, WinFormsArgumentInfo argumentInfo);

		Task<Res<WinFormsResultInfo<Unit>, WinFormsError>> EnsureVisible(IntPtr handle, IndexStore store);

		Task<Res<WinFormsResultInfo<Rectangle>, WinFormsError>> GetElementRectangle(IntPtr handle, IndexStore store);

		Task<Res<WinFormsResultInfo<bool>, WinFormsError>> IsVisible(IntPtr handle, IndexStore store);

		Task<Res<WinFormsResultInfo<bool>, WinFormsError>> HasFocus(IntPtr handle, IndexStore store);

		Task<Res<WinFormsResultInfo<bool>, WinFormsError>> SetFocus(IntPtr handle, IndexStore store);

		Task<Res<WinFormsResultInfo<bool>, WinFormsError>> IsSelected(IntPtr handle, IndexStore store);

		Task<Res<WinFormsResultInfo<bool>, WinFormsError>> Select(IntPtr handle, IndexStore store, bool select);

		Task<Res<WinFormsResultInfo<object>, WinFormsError>> GetSpecialValue(IntPtr handle, string propertyName, WinFormsArgumentInfo argumentInfo, IndexStore store);

		Task<Res<WinFormsResultInfo<Unit>, WinFormsError>> SetSpecialValue(IntPtr handle, WinFormsArgumentInfo argumentInfo, IndexStore store);
	}
}
