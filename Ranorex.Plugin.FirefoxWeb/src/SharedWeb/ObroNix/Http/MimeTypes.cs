/*
 * Keeps common MIME type strings as constants, so content types are set and compared through one
 * definition instead of repeated literals.
 */
namespace Ranorex.SharedWeb.ObroNix.Http
{
    public static class MimeTypes
    {
        public const string ApplicationJson = "application/json";
        public const string ApplicationOctetStream = "application/octet-stream";
        public const string ImagePng = "image/png";
        public const string TextHtml = "text/html";
        public const string TextPlain = "text/plain";
        public const string MultipartFormData = "multipart/form-data";
    }
}
