namespace Ranorex.Core.Path
{
	/// <summary>
	/// Selector type
	/// </summary>
	public enum SelectorType
	{
		/// <summary>
		/// XPath
		/// </summary>
		XPath,
		/// <summary>
		/// CSS
		/// </summary>
		CSS
	}
}
