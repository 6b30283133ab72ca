using System.Collections;

namespace Ranorex.Controls
{
	/// <summary>
	/// A property descriptor that offers a list of standard values and converts a typed text into a value.
	/// </summary>
	public interface IStandardValuesDescriptor
	{
		bool HasStandardValues();

		ArrayList GetStandardValues();

		object ConvertFromString(string val);
	}
}
