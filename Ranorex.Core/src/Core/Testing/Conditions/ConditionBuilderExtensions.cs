/*
 * Fluent helpers for building condition groups. And and Or wrap exactly two conditions in a new
 * group with the matching operator, so combining an existing group nests it rather than flattening
 * it.
 */
using System.Linq;

namespace Ranorex.Core.Testing.Conditions
{
    internal static class ConditionBuilderExtensions
    {
        public static ConditionGroup And(this ICondition self, ICondition condition)
        {
            return new ConditionGroup(
                LogicalComparisonOperator.AND,
                new[] {self, condition});
        }

        public static ConditionGroup Or(this ICondition self, ICondition condition)
        {
            return new ConditionGroup(
                LogicalComparisonOperator.OR,
                new[] { self, condition });
        }

        public static IConditionGroup Add(this IConditionGroup self, params ICondition[] conditions)
        {
            // Replaces the array with the old conditions followed by the new ones, then returns
            // the same group so calls can be chained.
            self.Conditions = self.Conditions.Concat(conditions).ToArray();
            return self;
        }
    }
}
