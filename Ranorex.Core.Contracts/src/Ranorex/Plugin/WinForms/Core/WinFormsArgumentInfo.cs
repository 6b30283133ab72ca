/*
 * Describes one argument or value sent to a control by name, type name and value; Empty has an
 * empty name and type and a null value.
 */
using System;

namespace Ranorex.Plugin.WinForms.Core
{
	[Serializable]
	public struct WinFormsArgumentInfo
	{
		public static readonly WinFormsArgumentInfo Empty = new WinFormsArgumentInfo(string.Empty, string.Empty, null);

		public WinFormsArgumentInfo(string name, string type, object value)
		{
			Name = name;
			Type = type;
			Value = value;
		}

		public string Name { get; set; }
		public string Type { get; set; }
		public object Value { get; set; }
	}
}
