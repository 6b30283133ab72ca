/*
 * Lists two adapter targets, Element and Info; Element is the default value.
 */
namespace Ranorex.Core.Recorder
{
	/// <summary>Adapter target</summary>
	internal enum AdapterExprType
	{
		Element,
		Info,
	}
}
