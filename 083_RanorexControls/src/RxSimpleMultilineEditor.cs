using System.ComponentModel.Design;

namespace Ranorex.Controls
{
  /// <summary>
  /// Property grid editor of a text that may span lines (a record item's comment, a log message):
  /// drops down a multi-line text box.
  /// </summary>
  public class RxSimpleMultilineEditor : MultilineStringEditor
  {
  }
}
