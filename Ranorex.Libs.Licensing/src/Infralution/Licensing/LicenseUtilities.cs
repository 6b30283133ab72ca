using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Xml;

namespace Infralution.Licensing
{
    /// <summary>
    /// Helpers shared by the license providers.
    /// </summary>
    internal static class LicenseUtilities
    {
        /// <summary>
        /// Create new RSA keys in the machine key store instead of the user key store.
        /// </summary>
        public static bool UseMachineKeyStore { get; set; }

        public static bool ArrayEqual(byte[] a1, byte[] a2)
        {
            if (a1 == null || a2 == null)
                return a1 == a2;
            if (a1.Length != a2.Length)
                return false;
            for (int i = 0; i < a1.Length; i++)
            {
                if (a1[i] != a2[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Read an RSA key (base64 elements as written by <see cref="WriteRSAParameters"/>) into the provider.
        /// </summary>
        public static void ReadRSAParameters(RSACryptoServiceProvider rsa, XmlReader reader, string elementName)
        {
            var parameters = new RSAParameters();
            reader.ReadStartElement(elementName);
            while (reader.IsStartElement())
            {
                var name = reader.Name;
                var value = Convert.FromBase64String(reader.ReadElementString());
                switch (name)
                {
                    case "Modulus": parameters.Modulus = value; break;
                    case "Exponent": parameters.Exponent = value; break;
                    case "P": parameters.P = value; break;
                    case "Q": parameters.Q = value; break;
                    case "DP": parameters.DP = value; break;
                    case "DQ": parameters.DQ = value; break;
                    case "InverseQ": parameters.InverseQ = value; break;
                    case "D": parameters.D = value; break;
                }
            }
            reader.ReadEndElement();
            rsa.ImportParameters(parameters);
        }

        /// <summary>
        /// Write the RSA key of the provider as base64 elements.
        /// </summary>
        public static void WriteRSAParameters(RSACryptoServiceProvider rsa, XmlWriter writer, string elementName, bool includePrivateParameters)
        {
            var parameters = rsa.ExportParameters(includePrivateParameters);
            writer.WriteStartElement(elementName);
            writer.WriteElementString("Modulus", Convert.ToBase64String(parameters.Modulus));
            writer.WriteElementString("Exponent", Convert.ToBase64String(parameters.Exponent));
            if (includePrivateParameters)
            {
                writer.WriteElementString("P", Convert.ToBase64String(parameters.P));
                writer.WriteElementString("Q", Convert.ToBase64String(parameters.Q));
                writer.WriteElementString("DP", Convert.ToBase64String(parameters.DP));
                writer.WriteElementString("DQ", Convert.ToBase64String(parameters.DQ));
                writer.WriteElementString("InverseQ", Convert.ToBase64String(parameters.InverseQ));
                writer.WriteElementString("D", Convert.ToBase64String(parameters.D));
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Ends the other processes of the product in this session, so that they pick up the
        /// changed licensing configuration on their next start.
        /// </summary>
        public static void TerminateRanorexProcess()
        {
            var current = Process.GetCurrentProcess();
            foreach (var process in Process.GetProcesses())
            {
                try
                {
                    if (process.Id != current.Id && process.SessionId == current.SessionId
                        && process.ProcessName.StartsWith("Ranorex", StringComparison.OrdinalIgnoreCase))
                        process.Kill();
                }
                catch (Exception)
                {
                    // process already gone or not ours to end
                }
            }
        }
    }
}
