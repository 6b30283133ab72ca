/*
 * Holds a rule's start and stop values and its tree, each nullable and overridable.
 */
namespace Antlr.Runtime;

internal class ParserRuleReturnScope
{
    public virtual object? Start { get; set; }
    public virtual object? Stop { get; set; }
    public virtual object? Tree { get; set; }
}
