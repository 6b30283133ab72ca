/*
 * Fluent extensions that prepare a Web API self-host configuration: routes, JSON formatting,
 * upload size limit and controller assembly lookup. Each returns the configuration for chaining.
 * AllowLargePayload takes the self-host type but returns the base type, so it has to come first in
 * a chain. The nested filter adds opt-in indented JSON per request.
 */
using System.Web.Http;
using System.Net.Http;
using Ranorex.Dex.Infrastructure.Serialization.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http.Controllers;
using System.Web.Http.Dispatcher;
using System.Web.Http.Filters;
using System.Web.Http.SelfHost;

namespace Ranorex.Dex.Components.Network
{
    internal static class HttpConfigurationExtensions
    {
        public static HttpConfiguration AddRanorexRoutes(this HttpConfiguration config)
        {
            // Attribute routes are registered before the convention routes, and Web API tries
            // convention routes in the order they are added.
            config.MapHttpAttributeRoutes();

            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional});

            config.Routes.MapHttpRoute(
                name: "JobCommand",
                routeTemplate: "api/{controller}/{id}/{command}");

            config.Routes.MapHttpRoute(
                 name: "NonIdempotentMultiCommand",
                 routeTemplate: "api/{controller}/multi/{command}");

            config.Routes.MapHttpRoute(
                 name: "DebugCommand",
                 routeTemplate: "api/{controller}/debug/{command}");

            return config;
        }

        public static HttpConfiguration SetJsonAsTheDefaultFormat(this HttpConfiguration config)
        {
            config.Formatters.JsonFormatter.SupportedMediaTypes.Add(new MediaTypeHeaderValue("text/html")); /* make chrome submit JSON as POST payload */
            config.Formatters.JsonFormatter.SerializerSettings.Converters.Add(new KeyValueDataConverter());
            // Enums are written as camel-cased strings, and the true argument still lets integer
            // values be read.
            config.Formatters.JsonFormatter.SerializerSettings.Converters.Add(new StringEnumConverter(new CamelCaseNamingStrategy(), true));
            config.Filters.Add(new PrettyPrintFilterAttribute());
            return config;
        }

        public static HttpConfiguration AllowLargePayload(this HttpSelfHostConfiguration config)
        {
            // Raises the request size limit to Int32.MaxValue bytes, about 2 GB.
            config.MaxReceivedMessageSize = Int32.MaxValue;
            return config;
        }

        public static HttpConfiguration EnsureRanorexWebApiAssembliesGetLoaded(this HttpConfiguration config)
        {
            // Controllers are then looked up only in the assembly that CustomAssemblyResolver
            // returns.
            config.Services.Replace(typeof (IAssembliesResolver), new CustomAssemblyResolver());
            return config;
        }

        internal class PrettyPrintFilterAttribute : ActionFilterAttribute
        {
            private const string prettyPrintConstant = "prettyprint";
            
            public override void OnActionExecuted(HttpActionExecutedContext actionExecutedContext)
            {
                // This is the configuration-wide JsonFormatter, so each call resets Formatting to
                // None first, and an earlier prettyprint request does not carry over.
                var formatter = actionExecutedContext.ActionContext.ControllerContext.Configuration.Formatters.JsonFormatter;
                //per default there is no pretty print

                formatter.SerializerSettings.Formatting = Newtonsoft.Json.Formatting.None;
                var query = actionExecutedContext.ActionContext.Request.RequestUri.Query;
                if (!string.IsNullOrWhiteSpace(query))
                {
                    // The query is lower-cased and its leading ? dropped, so ?PrettyPrint=True
                    // yields "true".
                    var prettyPrintValue = HttpUtility.ParseQueryString(query.ToLower().Substring(1))[prettyPrintConstant];
                    var shouldPrettyPrint = false;
                    // Indents when prettyprint has no value, as in ?prettyprint, or when its value
                    // parses as true. Values such as false or yes leave None, and the single &
                    // always evaluates TryParse.
                    if (string.IsNullOrEmpty(prettyPrintValue) && query.ToLower().Contains(prettyPrintConstant)
                        || bool.TryParse(prettyPrintValue, out shouldPrettyPrint) & shouldPrettyPrint)
                    {
                        formatter.SerializerSettings.Formatting = Newtonsoft.Json.Formatting.Indented;
                    }
                }
                base.OnActionExecuted(actionExecutedContext);
            }
        }

    }
}
