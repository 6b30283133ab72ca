// Stand-in of the IDE host's condition evaluator interface (ICSharpCode.Core, the IDE framework the add-ins plug into;
// no registry serves it): the add-in tree asks it whether a manifest item is valid.
namespace ICSharpCode.Core
{
    public interface IConditionEvaluator
    {
        bool IsValid(object owner, Condition condition);
    }
}
