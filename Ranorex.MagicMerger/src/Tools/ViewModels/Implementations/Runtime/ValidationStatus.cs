/*
 * Validation state that defaults to Running as zero, otherwise Ok or Error.
 */
namespace Ranorex.Tools.ViewModels.Implementations.Runtime
{
	public enum ValidationStatus
	{
		Running = 0,
		Ok,
		Error
	}
}
