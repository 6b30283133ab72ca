namespace Ranorex.Controls.Instrumentation.Enums
{
	/// <summary>
	/// What the instrumentation wizard was started to set up, from its page option.
	/// </summary>
	public enum WizardSetupType
	{
		UserSelect,
		Browser,
		Mobile,
	}
}
