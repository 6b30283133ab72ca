using Ranorex.Common.Types;

namespace Ranorex.Core.Variables
{
   static class WellKnownVariables
   {
      /// <summary>
      /// Gets a variable name as a string tag ready for string replacement, e.g. "$(foo)".
      /// </summary>
      /// <param name="varName"></param>
      /// <returns></returns>
      public static string VarTag(CIName varName) => $"$({varName})";

      /// <summary>
      /// The variable name for the test case tag. This variable represents the test case (*not*
      /// test run!) tag, a special string that can be used to identify test cases
      /// in external systems.
      /// </summary>
      public static CIName TestCaseTag { get; } = new CIName("TestCaseTag");

      public static CIName TestCaseShortTag { get; } = new CIName("TestCaseShortTag");

      /// <summary>
      /// The variable name for the name of the currently running test case.
      /// </summary>
      public static CIName TestCaseName { get; } = new CIName("TestCaseName");

      /// <summary>
      /// The variable name for the id of the currently running test case.
      /// </summary>
      public static CIName TestCaseId { get; } = new CIName("TestCaseId");

   }
}
