namespace Ranorex
{
	using System;

	/// <summary>
    /// Report metadata class for action timeout overwrite.
    /// </summary>
    public class ActionTimeout : Core.SimpleReportMetadata
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActionTimeout"/> class.
        /// </summary>
        /// <param name="timeout">Action timeout specified for current item.</param>
        public ActionTimeout(Duration timeout)
            : base("timeout", (timeout * Core.Configuration.Current.Adapter.TimeoutFactor).Milliseconds.ToString())
		{
		}
	}
}
