namespace Ranorex.Controls.Instrumentation
{
	/// <summary>
	/// The step of the instrumentation wizard that a page belongs to.
	/// </summary>
	public enum WizardStep
	{
		Welcome,
		ConfigurationStepOne,
		ConfigurationStepTwo,
		Finalization,
	}
}
