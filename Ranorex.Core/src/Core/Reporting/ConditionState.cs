/*
 * Three-valued condition outcome; None, value zero, is the default.
 */
namespace Ranorex.Core.Reporting
{
  internal enum ConditionState
  {
    None = 0,
    Met = 1,
    NotMet = 2
  }
}
