/*
 * Replaces $(name) references in a JSON text with the values of variables in one context, and
 * checks that a null value yields an empty string.
 */
using Ranorex.Common.Types;
using Ranorex.Core.Reporting;
using Ranorex.Core.Variables;
using Xunit;

namespace Ranorex.Core.Tests
{
    public class VarContentProcessorTests
    {
        [Fact]
        public void VariableWithoutValueIsReplacedByNothing()
        {
            var service = new VariableService(ActivityStack.Instance);
            using (var context = service.CreateContext(new Name("Task")))
            {
                // A null value is the case under test; it must become an empty substitution.
                context.AddWithValue(new CIName("Assignee"), null);
                context.AddWithValue(new CIName("Project"), "SHOP");

                var text = new VarContentProcessor(service).Process("{\"project\":\"$(Project)\",\"assignee\":\"$(Assignee)\"}");

                // Only the $(...) parts change and the quotes around them stay, so assignee
                // becomes an empty JSON string.
                Assert.Equal("{\"project\":\"SHOP\",\"assignee\":\"\"}", text);
            }
        }
    }
}
