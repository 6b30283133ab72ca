/*
 * Pointer states are numbered from one, so the default zero matches no member.
 */
namespace Ranorex.Core.Touch
{
  public enum PointerState
  {
    None = 1,
    Hover = 2,
    Contact = 3
  }
}
