namespace Ranorex
{
	/// <summary>
	/// The filter named by the <see cref="FlexElement"/> adapter's AdapterFilter attribute.
	/// </summary>
	public sealed class FlexElementFilter
	{
	}
}
