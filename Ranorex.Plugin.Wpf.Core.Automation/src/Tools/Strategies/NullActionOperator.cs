/*
 * Implements IActionOperator as a no-op: focusing always reports false, and every method
 * invocation fails with an unknown-method error naming the method.
 */
using System.Windows;
using Ranorex.Core;
using Ranorex.Core.Contracts;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
	internal sealed class NullActionOperator : IActionOperator
	{
		/// <summary>
		/// A single shared instance serves all callers.
		/// </summary>
		public static readonly IActionOperator Instance = new NullActionOperator();
		
		public bool SetFocus(DependencyObject depo)
		{
			return false;
		}

		public Res<object, WpfError> InvokeMethod(DependencyObject depo, string name, AutomationArgumentInfo[] args)
		{
			return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownMethod, name);
		}
	}
}
