/*
 * Project, suite, case and section identifiers. The project and suite kinds can also be built from
 * REST proxy objects.
 */
namespace Ranorex.Integrations.TestRail.Core.RestApi.Model
{
	#region automatically generated code

	internal sealed class TestRailProjectId : TestRailId
	{
		#region constructors 

		public TestRailProjectId(int id) : base(id, IdType.Project)
		{
		}

		#endregion

		#region methods

		public static TestRailProjectId FromProjectProxy(Project project)
		{
			// A null project or a project without an Id gives -1. The kind stays Project, so the
			// result is not equal to TestRailInvalidId.
			return new TestRailProjectId(project == null ? -1 : project.Id ?? -1);
		}

		#endregion
	}

	internal sealed class TestRailSuiteId : TestRailId
	{
		#region constructors 

		public TestRailSuiteId(int id) : base(id, IdType.Suite)
		{
		}

		#endregion

		#region methods

		public static TestRailSuiteId FromSuiteProxy(Suite suite)
		{
			// Same rule as for projects: -1 for a null suite or a missing Id.
			return new TestRailSuiteId(suite == null ? -1 : suite.Id ?? -1);
		}

		#endregion
	}

	internal sealed class TestRailCaseId : TestRailId
	{
		#region constructors 

		public TestRailCaseId(int id) : base(id, IdType.Case)
		{
		}

		#endregion
	}

	internal sealed class TestRailSectionId : TestRailId
	{
		#region constructors 

		public TestRailSectionId(int id) : base(id, IdType.Section)
		{
		}

		#endregion
	}

	#endregion
}
