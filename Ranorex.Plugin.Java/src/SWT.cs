namespace Ranorex.Plugin
{
	/// <summary>
	/// Style bits of the SWT toolkit (org.eclipse.swt.SWT) read from a widget's getStyle().
	/// </summary>
	internal static class SWT
	{
		internal const int MULTI = 1 << 1;
		internal const int SINGLE = 1 << 2;
		internal const int HORIZONTAL = 1 << 8;
	}
}
