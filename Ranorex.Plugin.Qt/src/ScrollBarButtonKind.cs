namespace Ranorex.Plugin
{
	/// <summary>
	/// Which part of a scroll bar an element stands for.
	/// </summary>
	public enum ScrollBarButtonKind {
		/// <summary>
		/// Left (or up) arrow button.
		/// </summary>
		LeftArrow = 1,
		/// <summary>
		/// The thumb (slider) between the arrow buttons.
		/// </summary>
		Thumb = 2,
		/// <summary>
		/// Right (or down) arrow button.
		/// </summary>
		RightArrow = 3,
		Left = LeftArrow,
		Slider = Thumb,
		Right = RightArrow
	}
}
