/*
 * Id of the Invalid kind with value -1, printing as "X-1".
 */
namespace Ranorex.Integrations.TestRail.Core.RestApi.Model
{
	internal sealed class TestRailInvalidId : TestRailId
	{
		#region constructors 

		public TestRailInvalidId() : base(-1, IdType.Invalid)
		{
		}

		#endregion
	}
}
