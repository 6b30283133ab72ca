namespace Ranorex.Core.Recorder
{
	/// <summary>
	/// Specifies which mode is used in the ImageSelectionEditor
	/// </summary>
	public enum ImageSelectionEditorMode
	{
		/// <summary>ClickEditMode</summary>
		ClickEditMode,
		/// <summary>ValidationEditModeLive</summary>
		ValidationEditModeLive,
		/// <summary>ValidationEditModeRecorder</summary>
		ValidationEditModeRecorder,
		/// <summary>CaptureImage</summary>
		CaptureImage,
		Validation,
		ClickLocation,
		EditLocation,
		EditImage,
		EditClickLocation,
		CreateValidation,
		EditValidation,
		ImageDataExtractor
	}
}
