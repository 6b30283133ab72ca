namespace Ranorex.Core.Recorder
{
	/// <summary>Delegate that sets a property value on the given object</summary>
	public delegate void SetPropertyDelegate<TObj, TVal>(TObj obj, TVal val);
}
