/*
 * Immutable bundle of everything needed for one hash kind. It holds the size and type byte, a
 * whole-buffer hash function, a variant taking a buffer plus two integers, the name used in CMS
 * signing, and an app-specific hash value. All values are set only through the constructor.
 */
using System;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
	#region --- struct HashInfo ---
	internal struct HashInfo
	{
		public HashInfo(
		    byte hashSize,
            byte hashType,
            Func<byte[], byte[]> HashFunction,
            Func<byte[], int, int, byte[]> HashFunctionEx,
			string	cmsSignedHashName,
			byte[]	appSpecificHash
			)
		{
			HashSize = hashSize;
			HashType = hashType;
			this.HashFunction = HashFunction;
		    this.HashFunctionEx = HashFunctionEx;
			CmsSignedHashName = cmsSignedHashName;
		    AppSpecificHash = appSpecificHash;
		}
		internal byte			HashSize				{get;}
		internal byte			HashType				{get;}
		internal Func<byte[], byte[]>	HashFunction	{get;}
        internal Func<byte[], int, int, byte[]> HashFunctionEx   {get;}
		internal string			CmsSignedHashName	{get;}
		internal byte[] AppSpecificHash					{get;}
	}
	#endregion
}
