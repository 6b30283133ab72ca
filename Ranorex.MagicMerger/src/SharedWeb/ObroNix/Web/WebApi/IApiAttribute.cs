/*
 * Internal contract exposing a verb string and an entity string.
 */
namespace Ranorex.SharedWeb.ObroNix.Web.WebApi
{
	internal interface IApiAttribute
	{
		string Verb { get; }
		string Entity { get; }
	}
}
