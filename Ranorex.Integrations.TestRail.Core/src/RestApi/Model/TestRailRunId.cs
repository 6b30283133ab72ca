/*
 * Run identifier, printed with the prefix "R".
 */
namespace Ranorex.Integrations.TestRail.Core.RestApi.Model
{
	internal sealed class TestRailRunId : TestRailId
	{
		#region constructors 

		public TestRailRunId(int id) : base(id, IdType.Run)
		{
		}

		#endregion
	}
}
