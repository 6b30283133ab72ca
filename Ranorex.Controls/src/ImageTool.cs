namespace Ranorex.Controls
{
    internal enum ImageTool
    {
        SelectRegion,
        IgnoreRegion,
        SetHotSpot,
        AutoSelect
    }
}
