/*
 * Lists the HTTP request verbs, with Invalid as the last member.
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
