/*
 * Lists image formats as a COM enum; the explicit values must match the type library's constants.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.SAPFEWSELib {
	#region GuiImageType start
	[Guid("CF30F0BC-0E51-4D10-AECC-3C2701F652C8")]
	internal enum GuiImageType {
		BMP = 0,
		JPEG = 1,
		PNG = 2,
		GIF = 3,
	}
	#endregion // GuiImageType end
} // end of namespace Interop.SAPFEWSELib
