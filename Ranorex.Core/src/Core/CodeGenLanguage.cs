namespace Ranorex.Core
{
    /// <summary>
	/// Identifies a code generation language.
	/// </summary>
	public enum CodeGenLanguage
	{
		/// <summary>
		/// C# Code Generator.
		/// </summary>
		CSharp=0,

		/// <summary>
		/// VB.NET Code Generator.
		/// </summary>
		VBNet=1
	}
}
