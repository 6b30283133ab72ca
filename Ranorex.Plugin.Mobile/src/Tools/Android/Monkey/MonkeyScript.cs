using System;

namespace Ranorex.Plugin.Mobile.Tools.Android.Monkey
{
	/// <summary>
	/// Scripted automation of the Android OS (Monkey channel).
	/// </summary>
	internal static class MonkeyScript
	{
		/// <summary>
		/// The OS-level automation failed; the device cannot be connected any more.
		/// </summary>
		[Serializable]
		internal sealed class MonkeyAutomationException : Exception
		{
			public MonkeyAutomationException(string message, Exception inner)
				: base(message, inner)
			{
			}
		}
	}
}
