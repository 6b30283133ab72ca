/*
 * Failure kinds of a WinFormsError; Check maps each one to its own WinFormsException message.
 */
namespace Ranorex.Plugin.WinForms.Core
{
	public enum WinFormsErrorCase
	{
		InvalidHandle,
		UnknownProperty,
		UnknownMethod,
		InvokeException
	}
}
