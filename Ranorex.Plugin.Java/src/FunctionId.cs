namespace Ranorex.Plugin
{
	/// <summary>
	/// The functions of the Java agent, sent as the function byte of a request (JavaProxy.CallFunction).
	/// They stay below the smallest JavaTech offset.
	/// </summary>
	internal enum FunctionId : int
	{
		FuncPing = 1,
		FuncGetVersion = 2,
		FuncGetWindow = 3,
		FuncGetApplet = 4,
		FuncGetChildren = 5,
		FuncGetChildItems = 6,
		FuncGetProperty = 7,
		FuncSetProperty = 8,
		FuncGetField = 9,
		FuncGetSpecialProperty = 10,
		FuncGetItemProperty = 11,
		FuncSetItemSpecialProperty = 12,
		FuncInvoke = 13,
		FuncInvokeSpecial = 14,
		FuncGetPropertyAndMethodNames = 15,
	}
}
