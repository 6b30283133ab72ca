/*
 * Reads, writes, checks and deletes a generic credential in the Windows credential store through
 * advapi32, keyed by Target. The password lives in a private SecureString. Load replaces that
 * string from the stored blob, and Save copies it into a zeroed unmanaged UTF-16 buffer for
 * CredWrite. The property's getter and setter both copy, so callers own and dispose their copies,
 * while Dispose releases only the held one.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Ranorex.Common.CredentialManagement
{
    /// <summary>
    /// A generic credential in the Windows credential store, found by its Target. The password is
    /// handed out as a copy, so it outlives this object.
    /// </summary>
    public sealed class Credential : IDisposable
    {
        private const int CredTypeGeneric = 1;
        /// <summary>
        /// The password starts empty, so calling Save without Load or a set password stores an
        /// empty password.
        /// </summary>
        private SecureString password = new SecureString();

        public string Target { get; set; }

        public string Username { get; set; }

        public PersistanceType PersistanceType { get; set; } = PersistanceType.LocalComputer;

        public SecureString SecurePassword
        {
            get { return password.Copy(); }
            set
            {
                // The old string is disposed before it is replaced, and a null value becomes an
                // empty string.
                password.Dispose();
                password = value == null ? new SecureString() : value.Copy();
            }
        }

        public bool Exists()
        {
            // CredRead allocates the returned buffer, which must go back through CredFree.
            if (!CredRead(Target, CredTypeGeneric, 0, out var handle))
            {
                return false;
            }

            CredFree(handle);
            return true;
        }

        public bool Load()
        {
            if (!CredRead(Target, CredTypeGeneric, 0, out var handle))
            {
                return false;
            }

            try
            {
                var stored = Marshal.PtrToStructure<NativeCredential>(handle);
                Username = stored.UserName;
                password.Dispose();
                password = new SecureString();
                // The blob is UTF-16, so its byte size halved gives the character count. For
                // example, 10 bytes give 5 chars; an odd trailing byte is dropped.
                for (var i = 0; i < stored.CredentialBlobSize / 2; i++)
                {
                    password.AppendChar((char)Marshal.ReadInt16(stored.CredentialBlob, i * 2));
                }

                return true;
            }
            finally
            {
                CredFree(handle);
            }
        }

        public bool Save()
        {
            var blob = Marshal.SecureStringToGlobalAllocUnicode(password);
            try
            {
                // CredentialBlobSize is in bytes, so 5 chars give 10, which matches how Load reads
                // it back. Persist takes the enum's numeric value.
                var toStore = new NativeCredential
                {
                    Type = CredTypeGeneric,
                    TargetName = Target,
                    UserName = Username,
                    CredentialBlob = blob,
                    CredentialBlobSize = (uint)(password.Length * 2),
                    Persist = (uint)PersistanceType
                };
                return CredWrite(ref toStore, 0);
            }
            finally
            {
                // The unmanaged copy of the password is zeroed and freed even if CredWrite throws.
                Marshal.ZeroFreeGlobalAllocUnicode(blob);
            }
        }

        public bool Delete()
        {
            return CredDelete(Target, CredTypeGeneric, 0);
        }

        public void Dispose()
        {
            password.Dispose();
        }

        /// <summary>
        /// Field order and the Unicode charset follow the native CREDENTIALW layout, which
        /// PtrToStructure and CredWrite depend on.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct NativeCredential
        {
            public uint Flags;
            public uint Type;
            public string TargetName;
            public string Comment;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
            public uint CredentialBlobSize;
            public IntPtr CredentialBlob;
            public uint Persist;
            public uint AttributeCount;
            public IntPtr Attributes;
            public string TargetAlias;
            public string UserName;
        }

        [DllImport("advapi32.dll", EntryPoint = "CredReadW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CredRead(string target, int type, int flags, out IntPtr credential);

        [DllImport("advapi32.dll", EntryPoint = "CredWriteW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CredWrite(ref NativeCredential credential, uint flags);

        [DllImport("advapi32.dll", EntryPoint = "CredDeleteW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CredDelete(string target, int type, int flags);

        [DllImport("advapi32.dll")]
        private static extern void CredFree(IntPtr buffer);
    }
}
