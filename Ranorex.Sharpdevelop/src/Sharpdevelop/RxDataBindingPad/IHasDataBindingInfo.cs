/*
 * Marks an object that can refresh its data binding information on request.
 */
namespace Ranorex.Sharpdevelop.RxDataBindingPad
{
    internal interface IHasDataBindingInfo
    {
        void UpdateDataBindingInfo();
    }
}
