/*
 * Command that opens the studio pad of type RxDataBindingPad.
 */
using ICSharpCode.Core;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
	public class OpenRxDataBindingPadCommand : AbstractCommand
	{
		public override void Run()
		{
			SharpDevelopHelper.OpenStudioPadByType(typeof(RxDataBindingPad));
		}
	}
}
