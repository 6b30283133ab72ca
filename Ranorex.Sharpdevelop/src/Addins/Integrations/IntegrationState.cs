/*
 * Decides whether integration-dependent workbench items apply: the condition holds only while a
 * solution is open and the integration service reports an existing integration.
 */
namespace Ranorex.Addins.Integrations
{
  using ICSharpCode.Core;
  using ICSharpCode.SharpDevelop.Project;
  using Ranorex.Contracts.Integrations;
  using Ranorex.Libs;
  using Ranorex.Libs.LightInject;

  /// <summary>
  /// Check the integration state.
  /// </summary>
  public sealed class IntegrationState : IConditionEvaluator
  {
    /// <inheritdoc cref="IConditionEvaluator.IsValid(object, Condition)" />
    public bool IsValid(object owner, Condition condition)
    {
      // Short-circuits, so the service locator is queried only when a solution is open.
      return ProjectService.OpenSolution != null &&
             Services.Locator.GetInstance<IIntegration>().IsAnyIntegrated();
    }
  }
}
