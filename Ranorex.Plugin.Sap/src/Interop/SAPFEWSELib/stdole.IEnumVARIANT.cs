// Stands in for IEnumVARIANT of the OLE Automation type library (stdole), which GuiEnumClass implements.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace stdole
{
	[ComImport]
	[Guid("00020404-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IEnumVARIANT
	{
		void Next([In] uint celt, [In] [MarshalAs(UnmanagedType.Struct)] ref object rgvar, out uint pceltFetched);
		void Skip([In] uint celt);
		void Reset();
		void Clone([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")] out System.Collections.IEnumerator ppenum);
	}
}
