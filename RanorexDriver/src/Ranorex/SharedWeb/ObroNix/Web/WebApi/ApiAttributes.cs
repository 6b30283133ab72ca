using System;

namespace Ranorex.SharedWeb.ObroNix.Web.WebApi
{
    /// <summary>
    /// Marks a method as a GET API handler for the given route entity.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ApiGetAttribute : Attribute, IApiAttribute
    {
        /// <summary>
        /// Creates a GET API attribute for the given route entity, e.g. "xml_report/:PART_OF_URL/:page?percentage=:percentage-size".
        /// </summary>
        public ApiGetAttribute(string entity)
        {
            // The entity template is parsed by WebApiRouter: the first segment is the route name,
            // ":x" segments bind parameters, and "key=:x" after '?' binds query parameters.
            Entity = entity;
        }

        public string Entity { get; }

        /// <summary>
        /// The router builds its dispatch key from this verb together with the first entity
        /// segment.
        /// </summary>
        public string Verb => "GET";
    }

    /// <summary>
    /// Marks a method as a POST API handler for the given route entity.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ApiPostAttribute : Attribute, IApiAttribute
    {
        /// <summary>
        /// Creates a POST API attribute for the given route entity, e.g. "xml_report/:PART_OF_URL/:page?percentage=:percentage-size".
        /// </summary>
        public ApiPostAttribute(string entity)
        {
            Entity = entity;
        }

        public string Entity { get; }

        public string Verb => "POST";
    }

    /// <summary>
    /// Marks a method as a DELETE API handler for the given route entity.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ApiDeleteAttribute : Attribute, IApiAttribute
    {
        /// <summary>
        /// Creates a DELETE API attribute for the given route entity, e.g. "xml_report/:PART_OF_URL/:page?percentage=:percentage-size".
        /// </summary>
        public ApiDeleteAttribute(string entity)
        {
            Entity = entity;
        }

        public string Entity { get; }

        public string Verb => "DELETE";
    }

    /// <summary>
    /// Describes the returned mime type of a non json return value, e.g. "image/jpeg".
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ApiResultTypeAttribute : Attribute
    {
        /// <summary>
        /// Creates a result mime type attribute, describing the returned mime type for a non json return value.
        /// </summary>
        public ApiResultTypeAttribute(string mimeType)
        {
            // Only BuildResponse uses this, and only for byte array results.
            MimeType = mimeType;
        }

        public string MimeType { get; }
    }
}
