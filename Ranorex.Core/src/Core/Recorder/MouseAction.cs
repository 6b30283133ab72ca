namespace Ranorex.Core.Recorder
{
	/// <summary>Mouse actions within the recorded, generated code</summary>
	public enum MouseAction
	{
		/// <summary>Mouse up</summary>
		Up,
		/// <summary>Mouse down</summary>
		Down,
		/// <summary>Mouse click</summary>
		Click,
		/// <summary>Mouse double click</summary>
		DoubleClick,
		/// <summary>Mouse movement</summary>
		Move,
		Drag,
		MouseWheel,
		/// <summary>Smooth mouse movement</summary>
		Smooth
	};
}
