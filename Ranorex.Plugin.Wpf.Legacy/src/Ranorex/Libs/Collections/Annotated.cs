/*
 * Wraps a value and an annotation in Annotated<T>; Skip passes false and Take passes true as the
 * third argument.
 */
namespace Ranorex.Libs.Collections
{
	#region Annotated
	
	internal static class Annotated
	{
		public static Annotated<T> Skip<T>(T value, string annotation)
		{
			return new Annotated<T>(value, annotation, false);
		}
		
		public static Annotated<T> Take<T>(T value, string annotation)
		{
			return new Annotated<T>(value, annotation, true);
		}
	}
	
	#endregion
}
