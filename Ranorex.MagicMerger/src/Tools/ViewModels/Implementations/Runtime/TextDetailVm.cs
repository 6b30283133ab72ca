namespace Ranorex.Tools.ViewModels.Implementations.Runtime
{
    /// <summary>
    /// The text of a conflicted text node.
    /// </summary>
    internal sealed class TextDetailVm : StructuredDiffPartBaseVm
    {
        public TextDetailVm(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
