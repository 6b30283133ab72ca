namespace Ranorex.Plugin
{
	/// <summary>
	/// The status byte of the Java agent's reply (JavaProxy.CallFunction). With Exception the first
	/// field holds the Java exception's message.
	/// </summary>
	internal enum CallStatus : byte
	{
		Ok = 0,
		Exception = 1,
	}
}
