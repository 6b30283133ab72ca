/*
 * Decides whether a test-suite entry may be added as a child by matching its exact runtime type
 * against an allowed list. On a mismatch it returns a negative ChildAllowedResult carrying an
 * ArgumentException whose message names the allowed types and the rejected one.
 */
using System.Linq;
using System.Text;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Common.Validation;

namespace Ranorex.Core.Testing
{
    internal static class StandardTypeChecks
    {
        public static IChildAllowedResult CreateAllowedTypesResult(System.Collections.Generic.List<System.Type> allowedTypes, TestSuiteEntry child)
        {
            // Runtime types are compared with ==, so a subclass of an allowed type is rejected.
            if (allowedTypes.Any(at => at == child.GetType()))
                return ChildAllowedResult.True();

            return ChildAllowedResult.False(
                new System.ArgumentException(CreateInvalidTypesMessage(allowedTypes, child), nameof(child)));
        }

        private static string CreateInvalidTypesMessage(
            System.Collections.Generic.IList<System.Type> allowedTypes,
            TestSuiteEntry childType)
        {
            // An empty list gets here because Any returned false; this check runs before First(),
            // which would throw on an empty list.
            allowedTypes.CheckNotNullOrEmpty(nameof(allowedTypes));
            Ranorex.Common.Validation.GenericValidationExtensions.CheckNotNull<TestSuiteEntry>(childType, nameof(childType));

            var sb = new StringBuilder();
            // With allowed types A and B and a child of type C, the message reads 'Only nodes of
            // type A, or B are supported as children. You were trying to add a node of type C'.
            sb.Append("Only nodes of type ");
            sb.Append(allowedTypes.First().Name);
            foreach (var at in allowedTypes.Skip(1))
            {
                sb.Append(", or ");
                sb.Append(at.Name);
            }

            sb.Append($" are supported as children. You were trying to add a node of type {childType.GetType().Name}");

            return sb.ToString();
        }
    }

}
