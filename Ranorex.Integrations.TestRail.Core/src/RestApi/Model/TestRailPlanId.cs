/*
 * Plan identifier, printed with the prefix "M".
 */
namespace Ranorex.Integrations.TestRail.Core.RestApi.Model
{
	internal sealed class TestRailPlanId : TestRailId
	{
		#region constructors 

		public TestRailPlanId(int id) : base(id, IdType.Plan)
		{
		}

		#endregion
	}
}
