using System.Drawing;
using Ranorex.Libs.WinApi;

namespace Ranorex.Plugin.WinForms
{
	/// <summary>
	/// Provides conversion methods between <see cref="RECT"/> and <see cref="Rectangle"/>.
	/// </summary>
	/// <remarks>
	/// Existing code might need the values as System.Drawing.Rectangle or Ranorex.Libs.WinApi.RECT.
	/// In order to avoid confusion with multiple RECT and Rectangle types floating around in the API,
	/// the following methods are usually considered internal.
	/// </remarks>
	internal static class RECTExtensions
	{
		/// <summary>
		/// Converts a <see cref="Rectangle"/> to a <see cref="RECT"/> representation.
		/// </summary>
		/// <param name="r">The <see cref="Rectangle"/> that should be converted.</param>
		/// <returns>The <see cref="RECT"/> representation for the specified <see cref="Rectangle"/></returns>
		public static RECT ToRECT(Rectangle r)
		{
			// Rectangle's Right and Bottom are X+Width and Y+Height, edges just outside the area,
			// so X=10, Width=30 gives Right=40.
			return new RECT(r.Left, r.Top, r.Right, r.Bottom);
		}

		/// <summary>
		/// Converts a <see cref="RECT"/> to a <see cref="Rectangle"/> representation.
		/// </summary>
		/// <param name="r">The <see cref="RECT"/> that should be converted.</param>
		/// <returns>The <see cref="Rectangle"/> representation for the specified <see cref="RECT"/></returns>
		public static Rectangle ToRectangle(RECT r)
		{
			// The Rectangle constructor takes width and height rather than right and bottom edges,
			// so the RECT's Width and Height are passed here.
			return new Rectangle(r.Left, r.Top, r.Width, r.Height);
		}
	}
}
