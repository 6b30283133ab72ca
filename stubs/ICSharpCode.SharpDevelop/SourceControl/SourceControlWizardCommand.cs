// Stand-in of the IDE framework fork's source-control wizard choice (ICSharpCode.SharpDevelop, not served): what the
// user chose in the wizard (the Git add-in names the first two, the provider wizard the others).
namespace ICSharpCode.SharpDevelop.SourceControl
{
    public enum SourceControlWizardCommand
    {
        Create,
        Checkout,
        AddSolution,
        CheckoutExisting
    }
}
