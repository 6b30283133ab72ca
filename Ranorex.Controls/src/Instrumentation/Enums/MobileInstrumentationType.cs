namespace Ranorex.Controls.Instrumentation.Enums
{
	/// <summary>
	/// What the instrumentation wizard does on an iOS device.
	/// </summary>
	public enum MobileInstrumentationType
	{
		InstrumentApplication,
		InstrumentWeb,
		ServicesUpdate,
		InstrumentHelperApps,
	}
}
