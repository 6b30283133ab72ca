/*
 * Names a method to invoke and its arguments. The constructor throws ArgumentNullException for a
 * null name or a null argument array.
 */
using System;

namespace Ranorex.Plugin.WinForms.Core
{
	[Serializable]
	public struct WinFormsMethodInfo
	{
		public WinFormsMethodInfo(string name, params WinFormsArgumentInfo[] arguments)
		{
			Name = name ?? throw new ArgumentNullException(nameof(name));
			Arguments = arguments ?? throw new ArgumentNullException(nameof(arguments));
		}

		public string Name { get; set; }
		public WinFormsArgumentInfo[] Arguments { get; set; }
	}
}
