/*
 * The first-run wizard's welcome page has no state of its own. It always allows moving on, so the
 * can-go-next callback is never needed.
 */
using System;
using Ranorex.Common;
using Ranorex.Dex.Client.ViewModels;
namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    internal sealed class AgentWelcomeViewModel : PageViewModel, IAgentWelcomeViewModel
    {
        #region Attributes
        #endregion

        #region Constructors

        #endregion

        #region Methods
        #endregion

        #region Properties
        public bool CanGoNext => true;
        /// <summary>
        /// The setter discards the callback because CanGoNext is constant and never changes.
        /// </summary>
        public Action CanGoNextChanged { set { } }
        #endregion
    }
}
