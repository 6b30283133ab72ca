/*
 * Gives each named HTTP status its numeric code, so a cast to int yields the code sent on the
 * wire.
 */
namespace Ranorex.SharedWeb.ObroNix.Http
{
    public enum HttpStatus
    {
        /// <summary>
        /// Zero is the enum default, so an unset status reads as Invalid.
        /// </summary>
        Invalid = 0,

        OK = 200,

        NoContent = 204,

        BadRequest = 400,

        NotFound = 404,

        MethodNotAllowed = 405,

        RequestTimeout = 408,

        InternalServerError = 500,

        ServiceUnavailable = 503,
    }
}
