/*
 * Holds a pass or fail flag together with a message.
 */
namespace Ranorex.Core.Testing
{
    internal struct EvaluationResult
    {
        internal bool HasPassed { get; set; }
        internal string Message { get; set; }
    }
}
