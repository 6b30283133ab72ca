/*
 * Asynchronous license operations, each given the license key plus a device fingerprint, license
 * id or machine id; most return their results wrapped in a Document.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Keygen.Licensing {
    public interface IKeygenClient {
        Task<Document<KeyGenLicense, Validation>> ValidateLicense(string licenseKey, string deviceFingerprint);
        Task<Document<Machine>> ActivateDevice(string licenseId, string licenseKey, string deviceFingerprint, string osUsername, string ipAddress);
        Task<Document<Machine>> SendHeartbeat(string licenseKey, string machineId);
        /// <summary>
        /// Parameter order here is machineId, then licenseKey, the reverse of SendHeartbeat.
        /// </summary>
        Task<bool> DeactivateDevice(string machineId, string licenseKey);
        Task<Machine> GetMachineByFingerprint(string licenseKey, string machineFingerprint);
        Task<Document<List<Entitlement>>> GetLicenseEntitlements(string licenseId, string licenseKey);
    }
}
