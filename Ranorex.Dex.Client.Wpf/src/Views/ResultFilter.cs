using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Dex.Client.Panel.Views
{
    public enum ResultFilter
    {
        /// <summary>
        /// Displays every Result in the executionList.
        /// </summary>
        All,

        /// <summary>
        /// Displays only the 'successfull' results in the list.
        /// </summary>
        Success,

        /// <summary>
        /// Displays only the 'failures' in the list.
        /// </summary>
        Failure,

        /// <summary>
        /// Displays only the 'unknown' inconclusive in the list.
        /// </summary>
        Unknown
    }
}
