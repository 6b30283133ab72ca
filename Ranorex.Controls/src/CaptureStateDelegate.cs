/*
 * Declares a generic callback that takes an object of type T and returns a value of type S.
 */
namespace Ranorex.Controls
{
  public delegate S CaptureStateDelegate<T, S>(T obj);
}
