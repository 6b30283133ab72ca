using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Runtime.InteropServices;

namespace Ranorex.Core
{
    /// <summary>
    /// Provides functionality to get SAP objects(currently only Scripting Engine) from SAP
    /// </summary>
    public static class SapRotClient
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        [DllImport("ole32.dll")]
        private static extern int CoUnmarshalInterface(
            System.Runtime.InteropServices.ComTypes.IStream pStm,
            ref Guid riid,
            out IntPtr ppv
        );

        /// <summary>
        /// Receives SAP ROT objects via ROTBridgeHelper
        /// </summary>
        /// <returns></returns>
        public static List<object> GetSAPObjectsViaBridge()
        {
            var result = new List<object>();

            try
            {
                using var client = new NamedPipeClientStream(".", "SAPROTBridgePipe", PipeDirection.In);
                client.Connect(5000);

                using var br = new BinaryReader(client);

                while (client.IsConnected && client.CanRead)
                {
                    byte[] lenBytes;
                    try
                    {
                        lenBytes = br.ReadBytes(4);
                        if (lenBytes.Length < 4)
                        {
                            break;
                        }
                    }
                    catch { break; } // pipe closed

                    int len = BitConverter.ToInt32(lenBytes, 0);
                    if (len <= 0)
                    {
                        break;
                    }

                    byte[] bytes = br.ReadBytes(len);
                    if (bytes.Length < len)
                    {
                        break;
                    }

                    try
                    {
                        using var ms = new MemoryStream(bytes);
                        var comStream = new ComStreamWrapper(ms);
                        var clsid = new Guid("00000000-0000-0000-C000-000000000046"); // IID_IUnknown
                        int hr = CoUnmarshalInterface(comStream, ref clsid, out IntPtr pUnk);
                        if (hr != 0)
                        {
                            Marshal.ThrowExceptionForHR(hr);
                        }

                        object obj = Marshal.GetObjectForIUnknown(pUnk);
                        result.Add(obj);
                    }
                    catch (Exception ex)
                    {
                        logger.Error(() => "Error unmarshaling COM object:" + ex.Message);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(() => "Failed to connect to ROT bridge: :" + ex.Message);
            }

            return result;
        }
    }

    /// <summary>
    /// Helper class which wraps stream for COM
    /// </summary>
    public class ComStreamWrapper : System.Runtime.InteropServices.ComTypes.IStream
    {
        private const int E_NOTIMPL = unchecked((int)0x80004001);

        private readonly Stream _stream;

        /// <summary>
        /// Helper class which wraps stream for COM
        /// </summary>
        /// <param name="stream"></param>
        public ComStreamWrapper(Stream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// Reads stream
        /// </summary>
        /// <param name="pv"></param>
        /// <param name="cb"></param>
        /// <param name="pcbRead"></param>
        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            int bytesRead = _stream.Read(pv, 0, cb);
            if (pcbRead != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbRead, bytesRead);
            }
        }

        /// <summary>
        /// Writes stream
        /// </summary>
        /// <param name="pv"></param>
        /// <param name="cb"></param>
        /// <param name="pcbWritten"></param>
        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            _stream.Write(pv, 0, cb);
            if (pcbWritten != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbWritten, cb);
            }
        }

        /// <summary>
        /// Seeks stream
        /// </summary>
        /// <param name="dlibMove"></param>
        /// <param name="dwOrigin"></param>
        /// <param name="plibNewPosition"></param>
        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            long pos = _stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
            {
                Marshal.WriteInt64(plibNewPosition, pos);
            }
        }

        /// <summary>
        /// Sets size of a stream
        /// </summary>
        /// <param name="libNewSize"></param>
        public void SetSize(long libNewSize)
        {
            _stream.SetLength(libNewSize);
        }

        /// <summary>
        /// Copies stream
        /// </summary>
        /// <param name="pstm"></param>
        /// <param name="cb"></param>
        /// <param name="pcbRead"></param>
        /// <param name="pcbWritten"></param>
        public void CopyTo(System.Runtime.InteropServices.ComTypes.IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            throw new COMException("Operation not supported by this stream.", E_NOTIMPL);
        }

        /// <summary>
        /// Commits action
        /// </summary>
        /// <param name="grfCommitFlags"></param>
        public void Commit(int grfCommitFlags)
        {
            _stream.Flush();
        }

        /// <summary>
        /// Reverts action
        /// </summary>
        public void Revert()
        {
            throw new COMException("Operation not supported by this stream.", E_NOTIMPL);
        }

        /// <summary>
        /// Locks region
        /// </summary>
        /// <param name="libOffset"></param>
        /// <param name="cb"></param>
        /// <param name="dwLockType"></param>
        public void LockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new COMException("Operation not supported by this stream.", E_NOTIMPL);
        }

        /// <summary>
        /// Unlocks region
        /// </summary>
        /// <param name="libOffset"></param>
        /// <param name="cb"></param>
        /// <param name="dwLockType"></param>
        public void UnlockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new COMException("Operation not supported by this stream.", E_NOTIMPL);
        }

        /// <summary>
        /// Stats action
        /// </summary>
        /// <param name="pstatstg"></param>
        /// <param name="grfStatFlag"></param>
        public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
        {
            pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG
            {
                cbSize = _stream.CanSeek ? _stream.Length : 0,
                type = 2 /* STGTY_STREAM */
            };
        }

        /// <summary>
        /// Clone action
        /// </summary>
        /// <param name="ppstm"></param>
        public void Clone(out System.Runtime.InteropServices.ComTypes.IStream ppstm)
        {
            throw new COMException("Operation not supported by this stream.", E_NOTIMPL);
        }
    }
}
