namespace Ranorex.SharedWeb.ObroNix.Http
{
	/// <summary>
	/// HTTP methods
	/// </summary>
	public enum HttpMethod
	{
		Get = 0,
		Head = 1,
		Post = 2,
		Put = 3,
		Delete = 4,
		Options = 5,
		Connect = 6,
		Invalid = 7,
	}//enum

	/// <summary>
	/// HTTP status codes
	/// </summary>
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
		ServiceUnavailable = 503,
	}//enum
}//nms
