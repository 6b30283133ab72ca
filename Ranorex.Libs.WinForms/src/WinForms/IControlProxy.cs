/*
 * Contract for working with a control by name: reading or setting a property, invoking a method or
 * delegate with a timeout, and querying or extending assembly lookups, with results wrapped in
 * InvokeResult.
 */
namespace Ranorex.Libs.WinForms {
	using System;
	using System.Reflection;
	
	[CLSCompliant(true)]
	public interface IControlProxy {
		
		/// <summary>
		/// Receives the control's new handle.
		/// </summary>
		delegate void HandleChangedHandler(SerializableIntPtr value0);
		
		event HandleChangedHandler HandleChanged;
		
		string GetClassName();
		
		string GetComponentName();
		
		SerializableIntPtr SerializableHandle { get; }
		
		string ControlTypeName { get; }
		
		InvokeResult GetValue(BindingFlags bindingAttr, string propertyName);
		
		InvokeResult SetValue(BindingFlags bindingAttr, string propertyName, object value);
		
		InvokeResult InvokeMethod(BindingFlags bindingAttr, string name, object[] args, int timeout);
		
		InvokeResult InvokeRemotely(Delegate deleg, object inputData, int timeout);
		
		string[] GetAssemblyNamesAndPaths();
		
		string[] GetRecentFailInfos();
		
		void AddAssemblyLookup(string assemblyName, string assemblyPath);
	}
}
