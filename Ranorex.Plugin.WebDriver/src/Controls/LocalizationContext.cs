namespace Ranorex.Plugin.Controls
{
  partial class Localization
  {
  }
}
