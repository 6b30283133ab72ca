namespace Ranorex.Plugin
{
	/// <summary>
	/// The Java UI technology a remote call addresses. The value is added onto the function id
	/// (see JavaProxy.CallFunction), so it selects the agent's technology-specific handler.
	/// </summary>
	internal enum JavaTech : int
	{
		/// <summary>AWT/Swing, or a call that is the same for every technology.</summary>
		DontCare = 0,
		Swt = 0x40,
		Fx = 0x80,
	}
}
