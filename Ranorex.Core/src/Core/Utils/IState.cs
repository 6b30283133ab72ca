/*
 * One state that executes against a StateContext and returns an OptimizationStateResult.
 */
using Ranorex.Core.Utils.KeystrokeOptimization;

namespace Ranorex.Core.Utils
{
  internal interface IState
  {
    OptimizationStateResult Execute ( StateContext stateContext );
  }
}
