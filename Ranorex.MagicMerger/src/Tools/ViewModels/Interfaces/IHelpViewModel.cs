namespace Ranorex.Tools.ViewModels.Interfaces
{
	/// <summary>
	/// The help page, shown instead of the merge when the arguments are invalid or help is asked for.
	/// </summary>
	interface IHelpViewModel
	{
		bool AreParamsInvalid { get; }
	}
}
