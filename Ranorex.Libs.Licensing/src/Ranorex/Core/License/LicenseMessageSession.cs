/*
 * Frames and encrypts messages exchanged with a license manager over a NetworkStream. SendMessage
 * and ReceiveMessage wrap each payload in an 8-byte header of PacketMagic followed by the payload
 * length, both written with BitConverter, and apply DefaultTimeout to the stream. The static
 * EncryptMessage and DecryptMessage do not touch the stream. They lay out a 4-byte length, an
 * 8-byte nonce, the message and an 8-byte truncated MD5 checksum, then run that through AES
 * configured by SetupAes. ReadFully serves both sides, pulling an exact byte count from either the
 * network or a CryptoStream.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace Ranorex.Core.License
{
    /// <summary>
    /// Message session with License Manager server. Governs package framing and encryption.
    /// </summary>
    internal class LicenseMessageSession
    {
        /// <summary>
        /// Applied in milliseconds as ReadTimeout before each receive and as WriteTimeout before
        /// each send.
        /// </summary>
        internal const int DefaultTimeout = 5000; // milliseconds

        // protected data
        private readonly NetworkStream ns;

        /// <summary>
        /// Written as the first four header bytes of every sent frame; ReceiveMessage throws for
        /// any frame that does not start with it.
        /// </summary>
        const int PacketMagic = 0x1337AFFE;

        #region Constructor
        public LicenseMessageSession(NetworkStream ns)
        {
            this.ns = ns;
        }
        #endregion

        public static byte[] DecryptMessage(byte[] encryptedData, byte[] key, out long nonce)
        {
            nonce = 0;

            var aes = SetupAes(key);
            CryptoStream inputCryptoStream = null;
            try
            {
                // start decrypting
                var dec = aes.CreateDecryptor(aes.Key, aes.IV);
                var memStreamEncrypted = new MemoryStream(encryptedData);
                inputCryptoStream = new CryptoStream(memStreamEncrypted, dec, CryptoStreamMode.Read);
                var decryptedData = new byte[encryptedData.Length];
                ReadFully(inputCryptoStream, decryptedData, encryptedData.Length);
                aes.Clear();

                // compute MD5 checksum for data
                var md5 = MD5.Create();
                // The plaintext layout is length (4 bytes), nonce (8), message, checksum (8), so
                // the unpadded size is length + 20 and any AES zero padding after it is ignored.
                // Example: a stored length of 5 gives 25, the hash covers bytes 0 to 16 and the
                // checksum sits at bytes 17 to 24.
                var unpaddedSize = BitConverter.ToInt32(decryptedData, 0) + 20;
                var check = md5.ComputeHash(decryptedData, 0, unpaddedSize - 8);
                md5.Clear();

                // verify computed MD5 hash against stored one
                for (int i = 0; i < 8; ++i)
                {
                    // Only the first 8 of the 16 MD5 bytes are stored and compared; a mismatch
                    // throws before the nonce or message is read out, so nonce stays zero.
                    if (check[i] != decryptedData[unpaddedSize - 8 + i])
                        throw new Exception("Invalid message checksum.");
                }

                // unpad message data
                nonce = BitConverter.ToInt64(decryptedData, 4);
                // The message starts after the length and nonce, at offset 12, and is exactly the
                // stored length long.
                var unpaddedMessage = new byte[unpaddedSize - 20];
                Array.Copy(decryptedData, 12, unpaddedMessage, 0, unpaddedSize - 20);

                return unpaddedMessage;
            }
            finally
            {
                //only the CryptoStream needs to be closed
                if (inputCryptoStream != null)
                    inputCryptoStream.Close();
            }
        }

        public static byte[] EncryptMessage(byte[] messageData, byte[] key, long nonce)
        {
            var aes = SetupAes(key);
            CryptoStream inputCryptoStream = null;
            try
            {
                // start encrypting
                var enc = aes.CreateEncryptor(aes.Key, aes.IV);

                // add header and footer to data
                var paddedData = new byte[messageData.Length + 20];
                // Builds the layout DecryptMessage expects: length in bytes 0-3, nonce in 4-11,
                // message from 12, and the first 8 MD5 bytes of everything before them in the last
                // 8 bytes.
                Array.Copy(BitConverter.GetBytes(messageData.Length), 0, paddedData, 0, 4);
                Array.Copy(BitConverter.GetBytes(nonce), 0, paddedData, 4, 8);
                Array.Copy(messageData, 0, paddedData, 12, messageData.Length);

                // compute MD5 checksum for data
                var md5 = MD5.Create();
                Array.Copy(md5.ComputeHash(paddedData, 0, messageData.Length + 12), 0, paddedData, messageData.Length + 12, 8);
                md5.Clear();

                var memStreamUnencrypted = new MemoryStream(paddedData);
                inputCryptoStream = new CryptoStream(memStreamUnencrypted, enc, CryptoStreamMode.Read);
                // The output buffer is the plaintext size rounded up to the AES block. For
                // example, a 5-byte message gives 25 bytes of plaintext and 32 bytes of
                // ciphertext, which is what the CryptoStream yields with zero padding.
                var paddedEncryptedSize = GetPaddedSize((int)memStreamUnencrypted.Length);
                var paddedEncryptedData = new byte[paddedEncryptedSize];
                ReadFully(inputCryptoStream, paddedEncryptedData, paddedEncryptedSize);
                aes.Clear();

                return paddedEncryptedData;
            }
            finally
            {
                //only the CryptoStream needs to be closed
                if (inputCryptoStream != null)
                    inputCryptoStream.Close();
            }
        }

        /// <summary>
        /// Both directions use identical settings: 128-bit blocks and key, ECB mode, zero padding
        /// and a 16-byte zero IV that ECB does not use, so only the key must match between the two
        /// ends.
        /// </summary>
        private static RijndaelManaged SetupAes(byte[] key)
        {
            var aes = new RijndaelManaged();
            aes.BlockSize = 128;
            aes.KeySize = 128;
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.Zeros;
            aes.IV = new byte[128 >> 3];
            aes.Key = key;

            return aes;
        }

        /// <summary>
        /// Compute the required padded buffer size for an AES algorithm. If ln is
        /// not a multiple of a block size (16 bytes) add padding.
        /// </summary>
        /// <param name="ln">     Size of the unpadded message</param>
        /// <returns>
        /// Computed size of the padded buffer.
        /// </returns>
        static int GetPaddedSize(int ln)
        {
            // Example: 25 is not a multiple of 16, so 25 + 16 - 9 = 32 is returned; 32 is returned
            // unchanged.
            if ((ln % 16) != 0)
                return ln + 16 - ln % 16;
            return ln;
        }

        public byte[] ReceiveMessage()
        {
            var header = new byte[8];
            ns.ReadTimeout = DefaultTimeout;
            // The whole header must arrive in a single Read call; a short read throws rather than
            // being retried.
            if (ns.Read(header, 0, 8) != 8)
                throw new Exception("Unable to read header.");

            var r = BitConverter.ToInt32(header, 0);
            if (r != PacketMagic)
                throw new Exception("Invalid packet header.");

            var id = BitConverter.ToInt32(header, 4);
            // Payload sizes must be from 1 to 4 << 20 (4,194,304) bytes, which bounds the buffer
            // allocated next.
            if (id <= 0 || id > 4 << 20)
                throw new Exception("Invalid packet payload size.");

            var packet = new byte[id];
            ReadFully(ns, packet, id);

            // The payload is returned as received; no decryption is done here.
            return packet;
        }

        public void SendMessage(byte[] message)
        {
            ns.WriteTimeout = DefaultTimeout;
            var header = new byte[8];
            Array.Copy(BitConverter.GetBytes(PacketMagic), 0, header, 0, 4);
            Array.Copy(BitConverter.GetBytes(message.Length), 0, header, 4, 4);

            ns.Write(header, 0, header.Length);
            ns.Write(message, 0, message.Length);
            ns.Flush();
        }

        private static void ReadFully(Stream stream, byte[] buffer, int length)
        {
            int bytesRead = 0;
            while (bytesRead < length)
            {
                int numBytes = stream.Read(buffer, bytesRead, length - bytesRead);
                // A zero-byte read means the stream has ended, so further looping could never
                // reach length.
                if (numBytes == 0)
                    throw new EndOfStreamException("Connection closed before all data was received.");

                bytesRead += numBytes;
            }
        }
    }
}
