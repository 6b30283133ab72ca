/*
 * Supplies the default document rectangle script and an inner-size variant, and both return
 * "x;y;w;h" for parsing. The default prefers a helper object that CefSharp binds into the page. It
 * falls back to the window's screen position and outer size when CefSharp is absent or the helper
 * is not yet bound.
 */
using System.Drawing;

using Newtonsoft.Json.Linq;

namespace Ranorex.Plugin.CefHost
{
    internal sealed class GenericFrameworkStrategy : IFrameworkStrategy
    {
        /// <summary>
        /// Global JavaScript name under which the helper object is bound and read.
        /// </summary>
        private const string JSCallbackName = "RanorexCefSharpWpfHelper";

        Rectangle? IFrameworkStrategy.GetDocumentRectangle(DomNode node)
        {
            var result = GetGenericDocumentRectangle(node);

            return result.ParseRectangle();
        }

        internal static CefResult<JToken> GetGenericDocumentRectangle(DomNode node)
        {
            // If the helper is not defined yet, the script asks CefSharp to bind it. It then
            // checks again, and uses the helper's left and top with the outer width minus one when
            // the helper exists. Otherwise it returns screenLeft, screenTop and the full outer
            // size.
            return node.RuntimeObject.Invoke(@"function(){
                        if(typeof CefSharp !== 'undefined') {
                            if(typeof " + JSCallbackName + @" === 'undefined') {
                                CefSharp.BindObjectAsync('" + JSCallbackName + @"');
                            }
                            if(typeof " + JSCallbackName + @" !== 'undefined') {
                                return (" + JSCallbackName + @".left) + ';' + (" + JSCallbackName + @".top) + ';' +
                                                       (window.outerWidth - 1) + ';' + (window.outerHeight);
                            }
                        }
                        return (window.screenLeft) + ';' + (window.screenTop) + ';' +
                               (window.outerWidth) + ';' + (window.outerHeight);
                }", true);
        }

        /// <summary>
        /// Same position as the fallback above, but with the inner width and height; the CefSharp
        /// strategy uses this.
        /// </summary>
        internal static CefResult<JToken> GetDocumentRectangleInner(DomNode node)
        {
            return node.RuntimeObject.Invoke(@"function(){
                        return (window.screenLeft) + ';' + (window.screenTop) + ';' +
                               (window.innerWidth) + ';' + (window.innerHeight);
                }", true);
        }
    }
}
