namespace Ranorex.Integrations.TestRail.Core.RestApi.Model
{
	/// <summary>
	/// The server's type_id of a custom case or result field.
	/// </summary>
	internal enum TestRailCustomFieldType
	{
		String = 1,
		Integer = 2,
		Text = 3,
		Url = 4,
		Checkbox = 5,
		Dropdown = 6,
		User = 7,
		Date = 8,
		Milestone = 9,
		Steps = 10,
		StepResults = 11,
		Multiselect = 12
	}
}
