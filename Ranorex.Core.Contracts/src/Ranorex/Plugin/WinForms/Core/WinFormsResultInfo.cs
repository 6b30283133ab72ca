using System;

namespace Ranorex.Plugin.WinForms.Core
{
	/// <summary>
	/// A remote call's result value with the full name of its runtime type.
	/// </summary>
	[Serializable]
	public struct WinFormsResultInfo<T>
	{
		public WinFormsResultInfo(T value)
		{
			Type = value?.GetType().FullName;
			Value = value;
		}

		public string Type { get; set; }

		public T Value { get; set; }

		public T AsType()
		{
			return Value;
		}
	}
}
