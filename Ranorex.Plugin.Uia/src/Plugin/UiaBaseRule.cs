using System;
using NLog;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin
{
  /// <summary>
  /// Base class for Uia rules.
  /// </summary>
  public abstract class UiaBaseRule : LineageGlueRule
  {

    #region Properties and Fields

    /// <summary>
    /// Standard logger for UIA.
    /// </summary>
    protected static readonly new NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

    #endregion

    #region Constructor

    /// <summary>
    /// Creates a new UIA rule with the specified rule properties.
    /// </summary>
    /// <param name="name">Name of the rule.</param>
    /// <param name="description">Description of the rule.</param>
    /// <param name="sourceFlavorName">Source flavor name of this rule.</param>
    /// <param name="outputFlavorName">Output flavor name of this rule.</param>
    /// <param name="action">Action of the rule.</param>
    protected UiaBaseRule(string name, string description,
                      string sourceFlavorName, string outputFlavorName,
                      Action action)
      : base(name, description, sourceFlavorName, outputFlavorName, action)
    { }

    /// <summary>
    /// Creates a new UIA rule with the specified properties.
    /// </summary>
    /// <param name="name">Name of the rule.</param>
    /// <param name="description">Description of the rule.</param>
    /// <param name="sourceFlavorName">Source flavor name of this rule.</param>
    /// <param name="outputFlavorName">Output flavor name of this rule.</param>
    /// <param name="action">Action of the rule.</param>
    /// <param name="before">
    /// Names of the rules that should be executed after the created rule.
    /// These names are always resolved within the current plugin before
    /// trying to resolve names in the other plugins.
    /// </param>
    /// <param name="after">
    /// Names of the rules that should be executed before the created rule.
    /// These names are always resolved within the current plugin before
    /// trying to resolve names in the other plugins.
    /// </param>
    protected UiaBaseRule(string name, string description,
                      string sourceFlavorName, string outputFlavorName,
                      Action action, string[] after, string[] before)
      : base(name, description, sourceFlavorName, outputFlavorName, action, after, before)
    { }

    #endregion

    #region Methods

    /// <inheritdoc/>
    public sealed override void Execute(GlueRuleExecutionState state)
    {
      try
      {
        ExecuteUia(state);
      }
      catch (ApplicationNotRespondingException e)
      {
        logger.Warn(() => "Application not responding. " + e);
      }
    }

    /// <summary>
    /// Execution of a glue rule.
    /// </summary>
    /// <param name="state">stores all necessary information for further processing</param>
    protected abstract void ExecuteUia(GlueRuleExecutionState state);

    #endregion
  }
}
