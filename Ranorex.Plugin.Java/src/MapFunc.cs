namespace Ranorex.Plugin
{
	/// <summary>
	/// Maps an item to a value, e.g. to its key.
	/// </summary>
	internal delegate S MapFunc<T, S>(T item);
}
