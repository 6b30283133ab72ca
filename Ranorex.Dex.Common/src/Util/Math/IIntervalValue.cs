/*
 * Computes an intermediate value between given start and end values.
 */
namespace Ranorex.Dex.Common.Util.Math;

public interface IIntervalValue<T> {
  T Interpolate (T start, T end);
}
