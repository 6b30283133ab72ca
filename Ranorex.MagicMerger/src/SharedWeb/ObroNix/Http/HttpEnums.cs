/*
 * HttpMethod lists request methods plus Invalid; HttpStatus values equal their numeric HTTP status
 * codes, with Invalid as zero.
 */
namespace Ranorex.SharedWeb.ObroNix.Http
{
	public enum HttpMethod
	{
		Get,
		Head,
		Post,
		Put,
		Delete,
		Options,
		Connect,
		Invalid
	}

	public enum HttpStatus
	{
		Invalid = 0,
		OK = 200,
		NoContent = 204,
		BadRequest = 400,
		NotFound = 404,
		MethodNotAllowed = 405,
		RequestTimeout = 408,
		InternalServerError = 500,
		ServiceUnavailable = 503
	}

}
