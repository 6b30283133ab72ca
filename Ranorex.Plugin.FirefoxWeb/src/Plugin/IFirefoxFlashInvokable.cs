/*
 * Contract for invoking on an embed element and reading its Tag.
 */
namespace Ranorex.Plugin
{
	public interface IFirefoxFlashInvokable
	{
		string InvokeOnEmbedElement(string param);

		string Tag { get; }
	}
}
