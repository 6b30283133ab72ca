namespace Ranorex.SharedWeb.ObroNix.Http
{
	/// <summary>
	/// Standard HTTP mime types
	/// </summary>
	public static class MimeTypes
	{
		/// <summary>
		/// mime type for JSON content
		/// </summary>
		public const string ApplicationJson = "application/json";

		public const string ApplicationOctetStream = "application/octet-stream";

		/// <summary>
		/// mime type for PNG image
		/// </summary>
		public const string ImagePng = "image/png";

		/// <summary>
		/// mime type for HTML content
		/// </summary>
		public const string TextHtml = "text/html";

		/// <summary>
		/// mime type for plain text content
		/// </summary>
		public const string TextPlain = "text/plain";

		/// <summary>
		/// mime type for multipart/form-data content
		/// </summary>
		public const string MultipartFormData = "multipart/form-data";
	}//class
}//nms
