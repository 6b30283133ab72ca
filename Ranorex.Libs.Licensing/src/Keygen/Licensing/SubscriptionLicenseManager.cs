/*
 * Validates a subscription license against a licensing server, activates or deactivates this
 * machine's seat as the server's answer requires, and keeps that seat alive with timers. Validate
 * is the entry point. On a valid result it looks up the machine and starts the timers once. On an
 * invalid result it picks, by code, whether to activate, re-activate, mark the license expired or
 * throw. StartHeartbeat runs two timers that share CurrentMachine with Validate and with each
 * other: one sends heartbeats and revalidates when the machine is not alive, the other calls
 * Validate hourly. Fatal outcomes end the process through ShowExitFailureMessage.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Infralution.Licensing;
using Timer = System.Threading.Timer;

namespace Keygen.Licensing
{
    public class SubscriptionLicenseManager : IDisposable
    {
        private readonly IKeygenClient keygenClient;
        private readonly string subscriptionKey;
        private readonly string machineFingerPrint;
        private readonly string osUsername;
        private readonly string ipAddress;

        /// <summary>
        /// Validate's valid branch starts the timers only while this is false, and nothing here
        /// resets it, so StopHeartbeat does not make that branch start them again; ActivateDevice
        /// starts them regardless.
        /// </summary>
        public bool IsHeartBeatTriggered { get; private set; }
        public bool LicenseExpired { get; private set; }
        public KeyGenLicense CurrentLicense { get; private set; }
        public Machine CurrentMachine { get; private set; }
        /// <summary>
        /// Server time taken from the latest validation's timestamp, as UTC.
        /// </summary>
        public DateTime CurrentKeygenTime { get; private set; }

        public string ValidationUrl { get { return validationUrl; } }

        private readonly string validationUrl;

        /// <summary>
        /// Read from the shared licensing config on each access, so a logger replaced there is
        /// picked up.
        /// </summary>
        private static ILogger logger { get { return LicensingSystem.Config.Logger; } }

        public SubscriptionLicenseManager(string keygenServerUrl, string subscriptionKey, string machineFingerPrint, string osUsername, string ipAddress)
        {
            this.keygenClient = new KeygenClient(keygenServerUrl);
            this.subscriptionKey = subscriptionKey;
            this.machineFingerPrint = machineFingerPrint;
            this.osUsername = osUsername;
            this.ipAddress = ipAddress;

            this.validationUrl = keygenServerUrl;
        }

        public async Task Validate(bool autoActivateAndHeartbeat = true)
        {
            // CurrentLicense is stored before branching; the expired, suspended, not-found and
            // default branches clear it again.
            var validation = await keygenClient.ValidateLicense(subscriptionKey, machineFingerPrint).ConfigureAwait(false);

            CurrentLicense = validation.Data;
            SetCurrentKeygenTime(validation.Meta);

            string status = validation.Data.Attributes?.Status;
            // A license status of EXPIRED, SUSPENDED or BANNED overrides the meta code, so status
            // "SUSPENDED" with code "NO_MACHINE" reaches the suspended branch instead of
            // activation; BANNED has no case and falls to default.
            var validationCode = (status == "EXPIRED" || status == "SUSPENDED" || status == "BANNED") ? status :validation.Meta.Code;

            // A valid result returns here, refreshing CurrentMachine from the server only when
            // autoActivateAndHeartbeat is set.
            if (validation.Meta.Valid)
            {
                if (autoActivateAndHeartbeat)
                {
                    CurrentMachine = await keygenClient.GetMachineByFingerprint(subscriptionKey, machineFingerPrint);
                    if (!IsHeartBeatTriggered)
                    {
                        StartHeartbeat();
                    }
                }
                return;
            }

            switch (validationCode)
            {
                // These codes mean no seat exists for this fingerprint, so a fresh activation is
                // tried; with auto activation off the method returns quietly and CurrentLicense
                // stays set.
                case "FINGERPRINT_SCOPE_MISMATCH":
                case "NO_MACHINES":
                case "NO_MACHINE":
                    if (!autoActivateAndHeartbeat)
                        return;

                    await ActivateDevice(validation);
                    break;

                // A dead heartbeat or a taken fingerprint means a stale seat exists, so it is
                // freed before a new one is activated.
                case "HEARTBEAT_DEAD":
                case "FINGERPRINT_TAKEN":
                    if (!autoActivateAndHeartbeat)
                        return;

                    await DeactivateDevice();
                    await ActivateDevice(validation);
                    break;

                // With a held machine the seat is freed and the process exits; otherwise the
                // expiry is only recorded and nothing is thrown, so callers must check
                // LicenseExpired.
                case "EXPIRED":
                    if (CurrentMachine != null)
                    {
                        await DeactivateDevice();
                        ShowExitFailureMessage(LicenseResources.SubscriptionLicenseExpired);

                    }
                    LicenseExpired = true;
                    CurrentLicense = null;
                    return;

                case "SUSPENDED":
                    CurrentLicense = null;
                    CurrentMachine = null;
                    throw new InvalidOperationException(LicenseResources.SubscriptionLicenseIsSuspended);

                case "NOT_FOUND":
                    CurrentLicense = null;
                    CurrentMachine = null;
                    throw new InvalidOperationException(LicenseResources.SubscriptionLicenseDoesNotExist);

                // Any other code, BANNED included, throws with the server's detail and code in the
                // message.
                default:
                    CurrentLicense = null;
                    CurrentMachine = null;
                    throw new InvalidOperationException(string.Format(LicenseResources.SubscriptionLicenseValidationFailed, validation.Meta.Detail, validation.Meta.Code));
            }
        }

        public async Task DeactivateDevice()
        {
            // Timers stop before the server call, so no new heartbeat or revalidation tick is
            // scheduled for the seat being removed.
            StopHeartbeat();

            // With no cached machine it falls back to a lookup by fingerprint, so the seat is
            // freed even when this instance never stored it.
            var machineAPI = CurrentMachine ?? await keygenClient.GetMachineByFingerprint(subscriptionKey, machineFingerPrint);
            if (machineAPI is not null)
            {
                await keygenClient.DeactivateDevice(machineAPI.ID, subscriptionKey);
            }

            CurrentMachine = null;
        }

        /// <summary>
        /// Always ends with Environment.Exit(1), so callers never get control back after the
        /// message.
        /// </summary>
        public static void ShowExitFailureMessage(string message)
        {
            // The box is owned by the active form when there is one, and Invoke blocks until it is
            // dismissed; without a form, ServiceNotification lets it show with no owner window.
            var activeForm = Form.ActiveForm;
            if (activeForm != null)
            {
                // Marshal the call back to the main UI thread
                if (activeForm.InvokeRequired)
                {
                    activeForm.Invoke(new Action(() =>
                    {
                        MessageBox.Show(activeForm, message, LicenseResources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }));
                }
                else
                {
                    MessageBox.Show(activeForm, message, LicenseResources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                MessageBox.Show(message, LicenseResources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
            }
            Environment.Exit(1);
        }

        /// <summary>
        /// Uses the ID and key of the given license, not the stored key; license.Attributes must be
        /// non-null.
        /// </summary>
        public async Task<List<Entitlement>> GetLicenseEntitlements(KeyGenLicense license)
        {
            var  entitlements = await keygenClient.GetLicenseEntitlements(license.ID, license.Attributes.Key);
            return entitlements.Data;
        }

        /// <summary>
        /// Activates the seat, then validates again, since the first result predates the
        /// activation.
        /// </summary>
        private async Task ActivateDevice(Document<KeyGenLicense, Validation> licenseValidationResult)
        {
            var activation = await keygenClient.ActivateDevice(licenseValidationResult.Data.ID, subscriptionKey, machineFingerPrint, osUsername, ipAddress);
            if (activation == null || activation.Data == null)
            {
                // The error carries the first validation's detail and code, which explain why
                // activation was tried.
                throw new InvalidOperationException(string.Format(LicenseResources.SubscriptionLicenseDeviceActivationFailed, licenseValidationResult.Meta.Detail, licenseValidationResult.Meta.Code));
            }

            var licenseValidationResult2 = await keygenClient.ValidateLicense(subscriptionKey, machineFingerPrint);
            SetCurrentKeygenTime(licenseValidationResult2.Meta);
            // Only the meta code is checked here, not the license status as in Validate. If the
            // license has expired, a held machine is freed through DeactivateDevice and the
            // process exits. Otherwise the seat is found by fingerprint and freed directly,
            // leaving the timers as they are.
            if (licenseValidationResult2.Meta.Code == "EXPIRED")
            {
                if (CurrentMachine != null)
                {
                    await DeactivateDevice();
                    ShowExitFailureMessage(LicenseResources.SubscriptionLicenseExpired);
                }
                else
                {
                    var machineAPI = await keygenClient.GetMachineByFingerprint(subscriptionKey, machineFingerPrint);
                    if(machineAPI is not null)
                        await keygenClient.DeactivateDevice(machineAPI.ID, subscriptionKey);
                }

                CurrentLicense = null;
                LicenseExpired = true;
                return;
            }

            if (!licenseValidationResult2.Meta.Valid)
            {
                throw new InvalidOperationException(string.Format(LicenseResources.SubscriptionLicenseRevalidationFailed, licenseValidationResult2.Meta.Detail, licenseValidationResult2.Meta.Code));
            }

            // Both fields are set only after a valid revalidation; StartHeartbeat then replaces
            // any running timers.
            CurrentLicense = licenseValidationResult2.Data;
            CurrentMachine = activation.Data;

            StartHeartbeat();
        }

        private void StartHeartbeat()
        {
            // Captured by the heartbeat callback, so each StartHeartbeat call gets its own
            // counter, reset by any successful beat.
            var failedHeartBeatCount = 0;

            // In seconds, the server's heartbeat duration minus 10 so each beat lands before the
            // window closes, e.g. 600 gives 590; CurrentMachine must be non-null here.
            double heartbeatInterval = CurrentMachine.Attributes.HeartBeatDuration - 10;

            // Disposing the old timers first keeps repeated calls from leaving duplicate timers.
            StopHeartbeat();

            // Due time zero makes the first beat fire at once; the callback is async, so a tick
            // does not wait for the previous one to finish.
            heartbeatTimer = new Timer(
                async _ =>
                {
                    try
                    {
                        Document<Machine> machineHeartbeat;

                        // A status other than ALIVE, such as the DEAD set after a failed beat,
                        // triggers a full Validate first, which may re-activate the seat. A plain
                        // request failure is only logged and the beat is still sent; any other
                        // validation failure ends the process.
                        if (CurrentMachine.Attributes.HeartbeatStatus != "ALIVE")
                        {
                            try
                            {
                                await Validate(true);
                            }
                            catch (Exception ex)
                            {
                                logger.ErrorException("License validation has failed.", ex);
                                if (ex.Message != LicenseResources.SubscriptionLicenseValidationRequestFailed)
                                {
                                    ShowExitFailureMessage(ex.Message);
                                }
                            }
                        }

                        machineHeartbeat = await keygenClient.SendHeartbeat(subscriptionKey, CurrentMachine.ID);

                        // Success resets the failure count and stores the machine the server
                        // returned, with its latest heartbeat status.
                        failedHeartBeatCount = 0;
                        CurrentMachine = machineHeartbeat.Data;
                    }
                    catch (Exception heartbeatRequestException)
                    {
                        logger.ErrorException("Heartbeat request failed.", heartbeatRequestException);
                        // Each failure marks the cached machine DEAD so the next tick revalidates;
                        // five failures in a row, about five intervals, end the process.
                        failedHeartBeatCount++;
                        CurrentMachine.Attributes.HeartbeatStatus = "DEAD";
                        if (failedHeartBeatCount >= 5)
                        {
                            ShowExitFailureMessage(LicenseResources.SubscriptionLicenseHeartbeatFailedError);
                        }
                    }
                },
                null,
                TimeSpan.Zero,
                TimeSpan.FromSeconds(heartbeatInterval));

            // Hourly revalidation, also starting at once; unlike the heartbeat path, any exception
            // here ends the process.
            licenseRevalidationTimer = new Timer(
                async _ =>
                {
                    try
                    {
                        await Validate(true);
                    }
                    catch (Exception licenseValidationException)
                    {
                        logger.ErrorException("License revalidation has failed.", licenseValidationException);
                        ShowExitFailureMessage(licenseValidationException.Message);
                    }
                },
                null,
                TimeSpan.Zero,
                // Execute every hour
                TimeSpan.FromSeconds(60 * 60));

            IsHeartBeatTriggered = true;
        }

        /// <summary>
        /// Disposing a Timer stops its future ticks; nulling the fields makes repeated calls
        /// harmless.
        /// </summary>
        private void StopHeartbeat()
        {
            heartbeatTimer?.Dispose();
            heartbeatTimer = null;

            licenseRevalidationTimer?.Dispose();
            licenseRevalidationTimer = null;
        }

        private void SetCurrentKeygenTime(Validation validation)
        {
            // The null provider parses with the current culture before converting to UTC; a
            // timestamp it cannot parse throws.
            CurrentKeygenTime = DateTime.Parse(validation.TimeStamp, null, DateTimeStyles.AdjustToUniversal);
        }

        private Timer heartbeatTimer;
        private Timer licenseRevalidationTimer;
        private bool disposed = false;

        /// <summary>
        /// Only an explicit Dispose with a held machine frees the seat, blocking on the async
        /// deactivation; the disposed flag turns later calls into no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing && CurrentMachine != null)
                {
                    DeactivateDevice().GetAwaiter().GetResult();
                }
                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
