namespace Ranorex.Core.Recorder
{
	/// <summary>Key actions within the recorded, generated code</summary>
	public enum KeyAction
	{
		/// <summary>Key up</summary>
		Up,
		/// <summary>Key down</summary>
		Down,
		/// <summary>Key press</summary>
		Press,
		Single = Press
	};
}
