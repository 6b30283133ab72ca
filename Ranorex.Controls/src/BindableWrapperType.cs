/*
 * Lists four kinds of bindable wrapper, numbered explicitly from 0 to 3.
 */
namespace Ranorex.Controls
{
  internal enum BindableWrapperType
  {
    Main = 0,
    Value = 1,
    BoundDefaultValue = 2,
    BoundVariableName = 3,
  }
}
