/*
 * Indexes for GetWindowLong that select the style word or the extended style word.
 */
namespace Ranorex.Libs.WinApi
{
    enum WindowLongFlags : int
    {
        GWL_EXSTYLE = -20,
        GWL_STYLE = -16
    }
}
