namespace Ranorex.Core.Recorder
{
	/// <summary>Validation Actions</summary>
	public enum ValidationAction
	{
		/// <summary>Test if the element exists</summary>
		Exists,
		/// <summary>Test if the element does not exist</summary>
		NotExists,
		/// <summary>Test if the given attribute value is equal to the element attribute value</summary>
		AttributeEqual,
		/// <summary>Test if the given attribute value is not equal to the element attribute value</summary>
		AttributeNotEqual,
		/// <summary>Test if the element attribute value matches the given regular expression</summary>
		AttributeRegex,
		/// <summary>Test if the element attribute value contains the given value as a string</summary>
		AttributeContains,
        /// <summary>Test if the element attribute value does not contain the given value as a string</summary>
        AttributeNotContains,
        /// <summary>Test if the element contains the given image</summary>
        ContainsImage,
        /// <summary>Compare the element's screenshot with the given image</summary>
        CompareImage,
        AttributeTest,
        AttributeAbove,
        AttributeBelow,
        AttributeBetween,
        AttributeCompareToVariable,
        ScreenshotTest,
        ScreenshotStore,
        ImageExists,
        ImageNotExists,
        ValueValidation,
        XPathValueValidation,
        RegexValueValidation,
        ExactValueValidation,
        WarnValueValidation,
        ImageValidation,
        ImageMismatchValidation
	};
}
