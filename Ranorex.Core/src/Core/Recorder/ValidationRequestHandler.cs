using System.Collections.Generic;

namespace Ranorex.Core.Recorder
{
	/// <summary>Handler that creates validation items for the specified element info</summary>
	public delegate IList<ValidationRecordItem> ValidationRequestHandler(ElementInfo info);
}
