/*
 * Names HTTP request methods, plus an Invalid member outside them.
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
        Invalid,
    }
}
