using System;
using System.Linq;

namespace Ranorex.Plugin.WinForms.ControlTypes
{
	/// <summary>
	/// The type of a control in the application, given by the assembly-qualified names of its type
	/// and base types (most derived first), as the application reports them.
	/// </summary>
	public sealed class ControlType
	{
		readonly string[] lineage;

		internal ControlType(string[] assemblyQualifiedLineage)
		{
			lineage = assemblyQualifiedLineage;
		}

		/// <summary>
		/// The full names of the type and its base types, most derived first.
		/// </summary>
		public string[] FullNameLineage
		{
			get { return lineage.Select(ToFullName).ToArray(); }
		}

		/// <summary>
		/// The full name of the control's type.
		/// </summary>
		public string FullName
		{
			get { return lineage.Length == 0 ? null : ToFullName(lineage[0]); }
		}

		/// <summary>
		/// Whether the control's type is the given type or derives from it.
		/// </summary>
		public bool IsSubclassOrSame(Type type)
		{
			return lineage.Any(t => ToFullName(t) == type.FullName);
		}

		/// <summary>
		/// The type name before the assembly name (commas inside the brackets of generic arguments belong to the type).
		/// </summary>
		static string ToFullName(string assemblyQualifiedName)
		{
			int depth = 0;
			for (int i = 0; i < assemblyQualifiedName.Length; i++)
			{
				char c = assemblyQualifiedName[i];
				if (c == '[')
					depth++;
				else if (c == ']')
					depth--;
				else if (c == ',' && depth == 0)
					return assemblyQualifiedName.Substring(0, i);
			}
			return assemblyQualifiedName;
		}
	}
}
