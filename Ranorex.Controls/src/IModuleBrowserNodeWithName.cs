/*
 * Contract for an object that exposes a readable and writable string Name.
 */
namespace Ranorex.Controls
{
  internal interface IModuleBrowserNodeWithName
  {
    string Name { get; set; }
  }
}
