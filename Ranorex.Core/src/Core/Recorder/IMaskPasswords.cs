/*
 * Exposes a settable MaskPasswords switch and per-property checks on whether masking should or can
 * apply.
 */
namespace Ranorex.Core.Recorder
{
    internal interface IMaskPasswords
    {
        bool MaskPasswords
        {
            get;
            set;
        }

        bool ShouldMaskProperty(string propertyName);
        
        bool CanMaskProperty(string propertyName);
    }
}
