using System.Windows;
using Ranorex.Core.Contracts;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
	/// <summary>
	/// Focuses dependency objects and invokes their methods.
	/// </summary>
	internal interface IActionOperator
	{
		bool SetFocus(DependencyObject depo);

		Res<object, WpfError> InvokeMethod(DependencyObject depo, string name, AutomationArgumentInfo[] args);
	}
}
