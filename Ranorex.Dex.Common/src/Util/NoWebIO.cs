namespace Ranorex.Dex.Common.Util
{
	internal sealed partial class NoWebIO : IWebIO
	{
	}
}
