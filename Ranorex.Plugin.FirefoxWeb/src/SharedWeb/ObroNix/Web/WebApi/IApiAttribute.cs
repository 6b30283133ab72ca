/*
 * Internal contract exposing a Verb and an Entity, both as strings.
 */
namespace Ranorex.SharedWeb.ObroNix.Web.WebApi
{
	internal interface IApiAttribute
	{
		string Verb { get; }

		string Entity { get; }
	}
}
