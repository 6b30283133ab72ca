/*
 * Builds the IWebDriverImpl that carries out commands for one given WebDriverSession.
 */
namespace RanorexDriver.Interfaces
{
	public interface IWebDriverImplFactory
	{
		IWebDriverImpl Create(WebDriverSession session);
	}
}
