/*
 * Runs a floating-license server as a hosted background service. On start it loads the license
 * files kept under the shared application-data folder into an in-memory manager. It then answers
 * UDP discovery queries with the host name, accepts TCP connections that each carry a two-round
 * encrypted request/reply exchange, and exposes administrative operations over IPC. Lease, release
 * and heartbeat requests are parsed from semicolon-delimited text and checked against an optional
 * IP allow list before the manager is asked. Network callbacks, the lease-check timer and IPC
 * calls run on different threads and share the manager through stateLock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Infralution.Licensing;

using Ranorex.Core;
using Ranorex.Core.License;
using Ranorex.Libs;
using Ranorex.Licensing;

using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;

namespace Ranorex.Tools.LicenseService
{
    /// <summary>
    /// Derives from BackgroundService so the generic host drives startup and shutdown through
    /// ExecuteAsync; Start offers the same startup for a console runner.
    /// </summary>
    public class LicenseService : BackgroundService
    {
        #region Constants
        /// <summary>
        /// Folder name joined to the common application-data directory by DataStoragePath; license
        /// files are written into and loaded from that folder.
        /// </summary>
        internal static readonly string SettingsDir = "RanorexLicenseServer";

        /// <summary>
        /// Delay in milliseconds before each lease check; the timer is one-shot and is re-armed
        /// only after a check finishes, so checks never overlap.
        /// </summary>
        private const int LeaseCheckMillis = 10000;
        /// <summary>
        /// Lower bound in milliseconds (300000, five minutes) for the release timeout reported to
        /// clients; SetClientTimeoutFromAppSettings raises smaller configured values to it.
        /// </summary>
        private const int MinimumTimeoutLimitBeforeRelease = 300000;
        /// <summary>
        /// Two minutes; passed to CheckLockState on every lease check together with
        /// LockResetTimeout.
        /// </summary>
        private readonly TimeSpan ClientHeartbeatTimeout = new TimeSpan(0, 2, 0);
        /// <summary>
        /// Five minutes; the second time limit handed to CheckLockState.
        /// </summary>
        private readonly TimeSpan LockResetTimeout = new TimeSpan(0, 5, 0);

        #endregion

        #region Fields

        /// <summary>
        /// Assigned during startup before the IPC endpoint is registered, because every method of
        /// the nested IPC class reaches the running instance through this static field.
        /// </summary>
        private static LicenseService service;

        /// <summary>
        /// Holds the installed licenses and their leases; the lease, release, heartbeat, insert,
        /// lookup and lock-check paths below wrap their calls in stateLock because they run on
        /// different threads.
        /// </summary>
        private readonly LicenseManager licenseManager = new LicenseManager();
        private readonly object stateLock = new object();
        /// <summary>
        /// Milliseconds sent back for ReleaseTimeOutQuery; starts at the minimum and is replaced
        /// from configuration at the end of startup.
        /// </summary>
        private int timeoutBeforeClientRelease = MinimumTimeoutLimitBeforeRelease;
        /// <summary>
        /// Default port for both the UDP discovery socket and the TCP listener; OnServiceStart
        /// resets it and may replace it with the first command-line argument.
        /// </summary>
        private int currentPort = 7266;
        /// <summary>
        /// Identity of the server itself, used as the client of the "ServiceStarted" and
        /// "ServiceStopped" log entries; recreated during startup.
        /// </summary>
        private Client serverClient = CreateServerClient();

        private TcpListener listener;
        private UdpClient udp;
        private Timer leaseCheckTimer;
        /// <summary>
        /// Only read by Dispose, which disposes it when it is set.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion Fields

        #region Public interface

        /// <summary>
        /// All state comes from field initializers; the listeners are opened later by
        /// OnServiceStart.
        /// </summary>
        public LicenseService()
        {
        }

        
        /// <summary>
        /// This method is used while running <b>Ranorex.LicenseService.exe</b> not as windows service
        /// but as console application.
        /// </summary>
        /// <param name="args">args parameter that can be passed by console runner</param>
        public void Start(string[] args)
        {
            // Returns once the listeners are running; args[0], when present, selects the port.
            OnServiceStart(args);
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Hosted mode passes no arguments, so the service always listens on the default port
            // 7266 here.
            OnServiceStart(Array.Empty<string>());
            try
            {
                // Blocks until the host cancels the token; the resulting
                // OperationCanceledException is swallowed so that the finally block performs the
                // shutdown.
                await Task.Delay(Timeout.Infinite, stoppingToken);
            }
            catch (OperationCanceledException)
            {
                // Ignore
            }
            finally
            {
                // Runs on cancellation and also when the delay faults, so sockets are closed and
                // leases dropped in either case.
                OnServiceStop();
            }
        }

        /// <summary>
        /// Startup order matters: license files are loaded first, then the data store, watchdog
        /// thread, UDP and TCP sockets, the static instance and IPC, and finally the lease timer,
        /// so handlers never run before the licenses they serve are loaded.
        /// </summary>
        private void OnServiceStart(string[] args)
        {
            Log("Starting service...");
      
            // Default port where to listen for connections...
            currentPort = 7266;

            // if a port number was requested we try parsing it...
            if (args.Length != 0)
            {
                // Only the first argument is considered; any further arguments are ignored.
                var pArg = args[0];
                try
                {
                    currentPort = int.Parse(pArg);
                }
                catch (Exception)
                {
                    // A non-numeric value such as "abc" ends startup with this ArgumentException;
                    // the parse exception itself is not kept.
                    throw new ArgumentException("Failed to parse License Manager port '" + pArg + "'.");
                }
            }
            logger.Trace(string.Format("Using port {0}...", currentPort));
      
            // Runs before the try block, so an exception raised while loading licenses propagates
            // without the data-store shutdown in the catch below.
            UpdateLicenses();

            try
            {
                LicensingDataStore.Initialize();

                StartReceiver();

                // Instead of explicitly listening on IPv4 interfaces (127.0.0.1),
                // it suffices to specify the IPv6 any address (::) to accept IPv6 AND IPv4 connections.
                // And it is assured that the server listens only once for connections.

                udp = DualModeNetFactory.CreateLicenseManagerUdpClient(currentPort);
                // The client is passed as async state; UdpListenerReceiveCallback re-arms the
                // receive itself after every datagram.
                udp.BeginReceive(UdpListenerReceiveCallback, udp);

                listener = DualModeNetFactory.CreateTcpListener(currentPort);
                // Allows a backlog of at most three pending connections.
                listener.Start(3);
                // Starts the accept chain; ListenerAcceptCallback re-arms it after each accepted
                // connection.
                listener.BeginAcceptTcpClient(ListenerAcceptCallback, null);

                service = this;

                // Exposes the nested IPC class under the name "RxLicenseService" so administrative
                // tools can add, remove, transfer and list licenses.
                IpcRemotingService.Register<RanorexLicenseService>("RxLicenseService", true);

                // Due time 10 seconds with no period: a single shot that LeaseCheckCallback
                // re-arms.
                leaseCheckTimer = new Timer(LeaseCheckCallback, null, LeaseCheckMillis, Timeout.Infinite);

                serverClient = CreateServerClient();
                LicensingDataStore.CreateLeaseLogEntry("ServiceStarted", serverClient, "NA", null);
            }
            catch (Exception ex)
            {
                // Any failure in the block is logged, the data store is shut down, and the
                // original exception is rethrown with its stack trace intact.
                logger.Error("Failed to start License Manager service: " + ex);

                LicensingDataStore.Shutdown();
                throw;
            }

            // Runs only after a successful start; until then timeoutBeforeClientRelease keeps its
            // initial minimum value.
            SetClientTimeoutFromAppSettings();
        }

        /// <summary>
        /// Closing the sockets makes pending async callbacks see ObjectDisposedException, which
        /// ends their re-arm loops; if udp.Close throws, listener.Stop is skipped and the error is
        /// logged.
        /// </summary>
        private void OnServiceStop()
        {
            try
            {
                udp.Close();
                listener.Stop();
            }
            catch (Exception ex)
            {
                logger.Error(() => "OnStop failed. " + ex);
            }

            lock (stateLock)
            {
                // Drops every lease and license from memory under the lock, so no request handler
                // observes a half-cleared manager.
                licenseManager.RemoveAll();
            }

            LicensingDataStore.CreateLeaseLogEntry("ServiceStopped", serverClient, "NA", null);

            // Shutdown comes after the stop entry is written, since the log entry needs an open
            // data store.
            LicensingDataStore.Shutdown();
        }

        /// <summary>
        /// Resolved from the licensing configuration on each access rather than cached.
        /// </summary>
        private static ILogger logger
        {
            get { return LicensingSystem.Config.Logger; }
        }

        /// <summary>
        /// Writes the message both to the event log through the data store and to the trace log.
        /// </summary>
        private static void Log(string logMessage)
        {
            LicensingDataStore.WriteEventLogInfo(logMessage);
            logger.Trace(logMessage);
        }

        internal static string DataStoragePath
        {
            // Joins the common application-data folder with SettingsDir; the directory is not
            // created here, only by GetAndCreateLicenseFilesDirPath.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),SettingsDir); }
        }

        private static Client CreateServerClient()
        {
            // Describes the server process with "localhost" as address, the machine name, the
            // current session id and the current user name.
            return new Client("localhost", Environment.MachineName, LicenseHelper.GetCurrentSessionId()) { Info = { UserName = Environment.UserName } };
        }

        /// <summary>
        /// Gets the path to the directory where our licenses are stored on hard disk.
        /// </summary>
        /// <returns>The path to the directory where our licenses are stored on hard disk.</returns>
        private static string GetAndCreateLicenseFilesDirPath()
        {
            var licenseFilesDirPath = DataStoragePath;
            try
            {
                // CreateDirectory also succeeds when the folder already exists, so this runs on
                // every call.
                Directory.CreateDirectory(licenseFilesDirPath);
            }
            catch (Exception e)
            {
                // Wraps any failure in an IOException that keeps the cause as its inner exception.
                throw new IOException("Failed to create directory for Ranorex floating licenses.", e);
            }
            return licenseFilesDirPath;
        }

        /// <summary>
        /// <pre>product;exactMatch;epoch;userName@computerID;sessionId;features (optional)</pre>
        /// </summary>
        private static void ParseLeaseLicenseMessage(string messageString, out char product, out bool exactMatch, out int epoch, out string userName, out string computerId, out int sessionId, out ProductFeaturesFlags features)
        {
            // Fewer than five characters cannot hold product, flag and epoch. Example:
            // "X1100alice@PC1;3;5;" gives product 'X', exactMatch true, epoch 100, user "alice",
            // computer "PC1", session 3 and features 5.
            if (messageString.Length < 5)
            {
                throw new ArgumentException("Mandatory information is missing.");
            }
            product = messageString[0];
            // Any character other than '1' means false.
            exactMatch = messageString[1] == '1';
            // The epoch occupies exactly characters 2 to 4; a non-numeric value such as "abc"
            // falls back to 100.
            if (!int.TryParse(messageString.Substring(2, 3), out epoch))
            {
                // NOTE: ideally we should require that we receive epoch information. But for backwards compatibility
                // we accept the case where this is not provided. This should not lead to any problems, since all currently
                // supported version specify the epoch.
                epoch = 100;
            }
            // Drops the five fixed characters; both helpers consume their part through ref, so
            // each sees only what the previous one left.
            messageString = messageString.Substring(5);
            ParseIdentification(ref messageString, out userName, out computerId, out sessionId);
            features = ParseFeatures(ref messageString);
        }

        /// <summary>
        /// Throwing wrapper around TryParseIdentification, which reports errors by returning them.
        /// </summary>
        private static void ParseIdentification(ref string message, out string userName, out string computerId, out int sessionId)
        {
            var parseError = TryParseIdentification(ref message, out userName, out computerId, out sessionId);
            if (parseError != null) throw parseError;
        }

        /// <summary>
        /// Outputs are set to defaults first, so an empty message yields an empty user name,
        /// NO_COMPUTER_ID and NO_SESSION_ID, returns null and leaves the message unchanged.
        /// </summary>
        private static Exception TryParseIdentification(ref string message, out string userName, out string computerId, out int sessionId)
        {
            userName = String.Empty;
            computerId = Client.NO_COMPUTER_ID;
            sessionId = Client.NO_SESSION_ID;

            if (message.Length > 0)
            {
                int seppos = message.IndexOf('@');
                if (seppos <= -1)
                {
                    return new ArgumentException("User name is missing.");
                }
                // For "alice@PC1;3;5;" the '@' sits at index 5, so the user name is "alice".
                userName = message.Substring(0, seppos);
      
                // Incrementing first moves the start past '@'; in the example the next ';' is
                // found at index 9.
                int seppos2 = message.IndexOf(';', ++seppos);
                if (seppos2 <= -1)
                {
                    return new ArgumentException("Computer ID is missing.");
                }
                // Substring(6, 3) gives "PC1".
                computerId = message.Substring(seppos, seppos2 - seppos);

                int seppos3 = message.IndexOf(';', ++seppos2);
                // The session id must be numeric and terminated by ';'; in the example it is "3",
                // with its terminator at index 11.
                if (seppos3 <= -1 || !int.TryParse(message.Substring(seppos2, seppos3 - seppos2), out sessionId))
                {
                    return new ArgumentException("Parsing session ID failed.");
                }
      
                // Leaves only the text after the session terminator, "5;" in the example, for
                // ParseFeatures.
                message = message.Substring(seppos3 + 1);
            }

            return null;
        }


        /// <summary>
        /// An empty rest means no features were sent and yields None. Otherwise an integer followed
        /// by ';' is required: "5;" gives 5, while "5" without the terminator throws.
        /// </summary>
        private static ProductFeaturesFlags ParseFeatures(ref string message)
        {      
            if (message.Length <= 0) 
                return ProductFeaturesFlags.None; // features not sent, not uncommon

            int seppos = message.IndexOf(';');

            int featureint;
            if (seppos <= -1 || !int.TryParse(message.Substring(0, seppos), out featureint))
            {
                throw new ArgumentException("Parsing product features failed.");
            }
            // Consumes the features field so the ref message holds any remaining text.
            message = message.Substring(seppos + 1);

            // The integer is cast directly; values outside the defined flags are not filtered.
            return (ProductFeaturesFlags)featureint;
        }

        /// <summary>
        /// Checks the key format, authenticates it through the license provider and maps each
        /// failure to an exception carrying a user-facing message. On success it stores the masked
        /// key for later file naming.
        /// </summary>
        private static AuthenticatedLicenseHelper AuthenticateFloatingLicense(string key)
        {
            if (!LicenseHelper.IsFloatingAuthenticationKey(key))
            {
                throw new ArgumentException(LicenseResources.InvalidFloatingKeyText);
            }

            // Starts with no license and no masked key; both are filled in below before the helper
            // is returned.
            AuthenticatedLicenseHelper licenseHelper = new AuthenticatedLicenseHelper(LicenseHelper.GetLicenseProvider(), null, null);

            try
            {
                licenseHelper.License = licenseHelper.LicenseProvider.AuthenticateKey(key);
            }
            catch (AuthenticationsExceededException)
            {
                // An exhausted authentication count is reported separately from other failures.
                throw new ArgumentException(LicenseResources.AuthenticationsExceededMsg);
            }
            catch(Exception ex)
            {
                // The machine's computer id is put into the explanation text that both following
                // exceptions carry.
                string computerId = licenseHelper.LicenseProvider.GetComputerID();
                string explanation = string.Format(LicenseResources.OnlineAuthenticationExplanation,computerId);

                if (ex is WebException)
                {
                    // A network failure stays a WebException so callers can tell connection
                    // problems apart from rejected keys.
                    throw new WebException(string.Format(LicenseResources.ConnectionErrorMsg, explanation,  string.Empty));
                }
                else
                {                 
                    throw new ArgumentException(string.Format(LicenseResources.AuthenticationErrorMsg, explanation, string.Empty, ex.Message));
                }                
            }            

            // Authentication that returns no license counts as an invalid key.
            if (licenseHelper.License == null)
            {
                throw new ArgumentException(LicenseResources.InvalidRanorexKeyText);
            }

            licenseHelper.MaskedAuthenticationKey = LicenseHelper.MaskKey(key);
            return licenseHelper;
        }

        /// <summary>
        /// Accepts license text rather than a key: it must read as a license, validate with status
        /// Valid and be a floating license. The masked key is left null, so AddLicense sets it
        /// afterwards.
        /// </summary>
        private static AuthenticatedLicenseHelper ValidateFloatingLicense(string licenseText)
        {
            // parse the license from the license text
            var lp = LicenseHelper.GetLicenseProvider();
            var license = lp.ReadLicenseFromString(licenseText);

            // make sure the license is for a floating license
            var status = lp.ValidateLicense(license);
            if (status != AuthenticatedLicenseStatus.Valid)
            {
                throw new ArgumentException(lp.GetInvalidStatusMessage(license));
            }

            if(!LicenseHelper.IsFloatingLicense(license.ProductInfo))
            {
                throw new ArgumentException("The license is not a floating license.");
            }

            return new AuthenticatedLicenseHelper(lp, license, null);
        }

        /// <summary>
        /// GetCorrectFilePath only returns paths that do not exist yet, so the write does not meet
        /// an older read-only file.
        /// </summary>
        private static void CreateReadOnlyFileWithLicenseText(string filePath, string licenseText)
        {
            // Create/overwrite file and mark it read-only.

            File.WriteAllText(filePath, licenseText, Encoding.UTF8);
            // RemoveLicense clears this attribute again before deleting the file.
            File.SetAttributes(filePath, FileAttributes.ReadOnly);
        }

        /// <summary>
        /// Example with masked key "K": if "K.lic" is free it is used; if it exists, "K (2).lic" is
        /// tried next, then "K (3).lic", and so on.
        /// </summary>
        private static string GetCorrectFilePath(string maskedAuthenticationKey)
        {
            // The masked authentication key is unique, however it possible that
            // several licenses are for the same masked authentication key.
            // In that case we simply choose a paradigm: append "(x)" to the filename, where x is 2 first and than counts upwards.

            string fullBaseFilePath = Path.Combine(GetAndCreateLicenseFilesDirPath(), maskedAuthenticationKey);

            int currentNumber = 2;
            string appendStr = string.Empty;
            string completeFilePath;
            while (File.Exists(completeFilePath = fullBaseFilePath + appendStr + ".lic"))
            {
                // The post-increment builds " (2)" first and leaves currentNumber at 3 for the
                // next round.
                appendStr = " (" + currentNumber++ + ")";
            }

            return completeFilePath;
        }

        /// <summary>
        /// This method inspects if there is a setting
        /// saved in a custom LicenseService file.
        /// If no setting is found, the default value is used.
        /// E.g. LicenseService.exe.config
        /// </summary>
        private void SetClientTimeoutFromAppSettings()
        {
            // A missing setting yields null, which Convert.ToInt32 turns into 0 and the finally
            // block raises to the minimum; non-numeric text throws and also ends at the minimum.
            // For example "600000" is kept, while "1000" becomes 300000.
            try
            {
                string timeoutSIdentifier = "TimeoutBeforeInactiveClientsReleaseTheirLicense";
                string timeoutS = ConfigurationManager.AppSettings[timeoutSIdentifier];
                this.timeoutBeforeClientRelease = Convert.ToInt32(timeoutS);
            }
            catch (Exception)
            {
                this.timeoutBeforeClientRelease = MinimumTimeoutLimitBeforeRelease;
            }
            finally
            {
                if (this.timeoutBeforeClientRelease < MinimumTimeoutLimitBeforeRelease)
                {
                    this.timeoutBeforeClientRelease = MinimumTimeoutLimitBeforeRelease;
                }
            }
        }

        /// <summary>
        /// Starts a background thread that shuts down this application
        /// if it is not the entry assembly or a debugger is attached.
        /// </summary>
        private void StartReceiver()
        {
            // Checks every 100 milliseconds for the whole life of the process, since the loop has
            // no exit other than Environment.Exit.
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    try
                    {
                        if (Assembly.GetEntryAssembly() != GetType().Assembly || Debugger.IsAttached)
                            Environment.Exit(0);
                    }
                    catch (ThreadAbortException)
                    {
                        // Cancels a thread abort so the watchdog loop keeps running.
                        Thread.ResetAbort();
                    }
                    catch (Exception ex)
                    {
                        logger.Fatal(() => "Exception occurred in Receiver thread. " + ex);
                    }
                    Thread.Sleep(100);
                }
            }) { Name = "Receiver", IsBackground = true };
            thread.Start();

            // prevent the garbage collector from finalizing the thread object
            GCHandle.Alloc(thread);
        }

        /// <summary>
        /// Answers only datagrams whose UTF-8 text starts with DetectQueryPrefix, replying to the
        /// sender with DetectAnswerPrefix followed by the host name. ObjectDisposedException means
        /// the socket was closed during stop, so the callback returns without re-arming.
        /// </summary>
        private static void UdpListenerReceiveCallback(IAsyncResult ar)
        {
            UdpClient udpClient = (UdpClient)ar.AsyncState;
            try
            {
                // EndReceive fills this with the sender's endpoint, which becomes the reply
                // address.
                IPEndPoint remoteUdpEndpoint = null;
                var receiveBuf = udpClient.EndReceive(ar, ref remoteUdpEndpoint);
                if (receiveBuf != null
                    && remoteUdpEndpoint != null
                    && Encoding.UTF8.GetString(receiveBuf).StartsWith(LicenseHelper.DetectQueryPrefix))
                {
                    var sendBuf = Encoding.UTF8
        .GetBytes(LicenseHelper.DetectAnswerPrefix + GetLocalHostName());
                    udpClient.Send(sendBuf, sendBuf.Length, remoteUdpEndpoint);
                }
            }
            catch (ObjectDisposedException)
            {
                logger.Info(() => "Returning from UDP receive callback.");
                return;
            }
            catch (Exception ex)
            {
                logger.Error(() => "Failed to process incoming udp query. " + ex);
            }
            // Re-arms the receive and retries every 10 milliseconds until BeginReceive succeeds;
            // other errors above were logged and do not end the chain.
            while (true)
            {
                try
                {
                    udpClient.BeginReceive(UdpListenerReceiveCallback, udpClient);
                }
                catch (Exception ex)
                {
                    logger.Error(() => "Failed to accept new udp query. " + ex);
                    Thread.Sleep(10);
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// Falls back to the machine name when DNS cannot supply a host name, so both the discovery
        /// reply and the local-request check always get a name.
        /// </summary>
        private static string GetLocalHostName()
        {
            try
            {
                return Dns.GetHostName();
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Dns.GetHostName failed. " + ex);
                return Environment.MachineName;
            }
        }

        /// <summary>
        /// Runs on a timer thread and checks lease locks under stateLock.
        /// </summary>
        private void LeaseCheckCallback(object state)
        {
            lock (stateLock)
            {
                licenseManager.CheckLockState(ClientHeartbeatTimeout, LockResetTimeout);
            }

            // Re-arming after the check means the next check starts 10 seconds after this one
            // ends, not 10 seconds after it began.
            leaseCheckTimer.Change(LeaseCheckMillis, Timeout.Infinite);
        }

        /// <summary>
        /// Loads every file in the license folder whose name ends in ".lic" in any letter case.
        /// Subfolders are not searched.
        /// </summary>
        private void UpdateLicenses()
        {
            string ld = GetAndCreateLicenseFilesDirPath();
            lock (stateLock)
            {
                foreach (var s in Directory.GetFiles(ld))
                {
                    if (s.ToLower().EndsWith(".lic"))
                    {
                        UpdateLicense(ld, s);
                    }
                }

                // Runs once, after all files are inserted, so it sees every loaded license
                // regardless of the order in which the files were listed.
                licenseManager.InvalidateAllOldLicenses();
            }
        }

        /// <summary>
        /// Directory.GetFiles returns full paths, and Path.Combine returns a rooted second argument
        /// unchanged, so path equals fileName here.
        /// </summary>
        private void UpdateLicense(string directory, string fileName)
        {
            try
            {
                string path = Path.Combine(directory, fileName);

                string licenseText = File.ReadAllText(path);

                licenseManager.Insert(path, licenseText);
            }
            catch (Exception ex)
            {
                // Errors are logged per file, so one unreadable or invalid license does not stop
                // the others from loading.
                logger.Error(() => "Failed to load license '" + fileName + "'. " + ex);
                return;
            }
        }

        /// <summary>
        /// Each accepted connection gets Nagle disabled and a 5-second receive timeout, then is
        /// handed to the thread pool so that accepting continues at once. ObjectDisposedException
        /// after stop ends the chain; other errors are logged, and accepting is re-armed with
        /// 10-millisecond retries.
        /// </summary>
        private void ListenerAcceptCallback(IAsyncResult ar)
        {
            try
            {
                var client = listener.EndAcceptTcpClient(ar);
                client.NoDelay = true;
                client.ReceiveTimeout = 5000;

                ThreadPool.QueueUserWorkItem(OnClientRequest, client);
            }
            catch (ObjectDisposedException)
            {
                logger.Info(() => "Returning from TCP listener callback.");
                return;
            }
            catch (Exception ex)
            {
                logger.Error(() => "Failed to process incoming client connection. " + ex);
            }
            while (true)
            {
                try
                {
                    listener.BeginAcceptTcpClient(ListenerAcceptCallback, null);
                }
                catch (Exception ex)
                {
                    logger.Error(() => "Failed to accept new client connection. " + ex);
                    Thread.Sleep(10);
                    continue;
                }
                break;
            }
        }
    
        /// <summary>
        /// Handles exactly two request/reply rounds per connection. The first reply is encrypted
        /// with a fresh random salt; the client's second message must carry its own first salt XOR
        /// that salt, and the final reply is encrypted with the combined value. Example: client
        /// salt 5 and server salt 3 require 6 in the second message. Any failure is only logged.
        /// </summary>
        private void OnClientRequest(object param)
        {
            try
            {
                var client = (TcpClient)param;
                NetworkStream stream = client.GetStream();
                LicenseMessageSession session = new LicenseMessageSession(stream);

                var ipAddressarray = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

                var saltBytes = new byte[4];
                // On the dual-mode socket an IPv4 client may appear in IPv6-mapped form here, so
                // the mapped IPv4 form is kept as well for allow-list lookups.
                string ipAddress = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();

                string remoteIPv4address = ((IPEndPoint)client.Client.RemoteEndPoint).Address.MapToIPv4().ToString();
                var recBytes = session.ReceiveMessage();

                long recSalt;
                recBytes = LicenseMessageSession.DecryptMessage(recBytes, ipAddressarray, out recSalt);

                var sendBytes = ProcessClientMessage(recBytes, ipAddress, remoteIPv4address);
                using (var random = RandomNumberGenerator.Create())
                {
                    // Four random bytes are read as a signed 32-bit value and widened to long.
                    random.GetBytes(saltBytes);
                }
                long sendSalt = BitConverter.ToInt32(saltBytes, 0);
                var encryptedSendBytes = LicenseMessageSession.EncryptMessage(sendBytes, ipAddressarray, sendSalt);
                session.SendMessage(encryptedSendBytes);

                recBytes = session.ReceiveMessage();

                long recSalt2;
                recBytes = LicenseMessageSession.DecryptMessage(recBytes, ipAddressarray, out recSalt2);
                // A mismatch aborts the connection before the second message is processed.
                if (recSalt2 != (recSalt ^ sendSalt))
                {
                    throw new InvalidDataException("Message error.");
                }

                sendBytes = ProcessClientMessage(recBytes, ipAddress, remoteIPv4address);
                encryptedSendBytes = LicenseMessageSession.EncryptMessage(sendBytes, ipAddressarray, recSalt2);
                session.SendMessage(encryptedSendBytes);

                stream.Close();
            }
            catch (Exception ex)
            {
                logger.Error(() => "Failed to process incoming client connection. " + ex);
            }
        }

        /// <summary>
        /// Shape of one entry in the allow-list JSON: a license key name and the hosts listed for
        /// it.
        /// </summary>
        public class LicenseData
        {
            public string LicenseKeyName { get; set; }
            /// <summary>
            /// A public field rather than a property; the JSON deserializer fills fields as well.
            /// </summary>
            public List<HostStatus> HostsList = new List<HostStatus>();
        }

        public class HostStatus
        {
            public string IP { get; set; }
            public bool IsEnabled { get; set; }
        }

        /// <summary>
        /// Returns only IPv4 addresses. It returns null when resolution fails and an empty list
        /// when the name resolves to no IPv4 address.
        /// </summary>
        private List<string> ConvertHostName(string hostName)
        {
            List<string> ipStrList = null;
            try
            {
                var ipList = Dns.GetHostAddresses(hostName);
                ipStrList = new List<string>();

                foreach (var ip in ipList.Where(ip => (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)))
                {
                    if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        ipStrList.Add(ip.ToString());
                    }
                }
            }
            catch (Exception)
            {
                ipStrList = null;
            }

            return ipStrList;
        }

        /// <summary>
        /// A request counts as local when either address form is loopback, or when the IPv4 form is
        /// one of the local host's own IPv4 addresses.
        /// </summary>
        private bool IsLocalClientAddress(string ipAddress, string remoteIPv4address)
        {
            IPAddress address;
            if ((IPAddress.TryParse(ipAddress, out address) && IPAddress.IsLoopback(address))
                || (IPAddress.TryParse(remoteIPv4address, out address) && IPAddress.IsLoopback(address)))
            {
                return true;
            }

            List<string> localIPList = ConvertHostName(GetLocalHostName());
            return localIPList != null && localIPList.Contains(remoteIPv4address);
        }

        /// <summary>
        /// Has three outcomes. It returns "" when the allow-list file is absent or empty, meaning
        /// no restriction. It returns the key name when the address is listed for an entry. It
        /// returns null when the JSON reads as null, the address is empty, or no entry lists the
        /// address. Callers treat null as not listed.
        /// </summary>
        private string ValidIPAddress(string ipAddress)
        {            
            // The allow-list file is looked up next to the entry assembly, not in the license data
            // folder.
            string currentPath = new FileInfo(Assembly.GetEntryAssembly().Location).Directory.ToString();
            string fileName = "LicensorInfo.json";
            string fullPath = Path.Combine(currentPath, fileName);
            string readText = "";
            if (File.Exists(fullPath))
            {
                using (StreamReader stream = new System.IO.StreamReader(fullPath))
                {
                    readText = stream.ReadToEnd();
                }

                if (string.IsNullOrEmpty(readText))
                {
                    return "";
                }
                List<LicenseData> licenseinfoList = JsonConvert.DeserializeObject<List<LicenseData>>(readText);

                if (licenseinfoList == null || string.IsNullOrEmpty(ipAddress))
                {
                    return null;
                }

                foreach (var item in licenseinfoList)
                {
                    foreach (var ipInfo in item.HostsList)
                    {
                        if (ipAddress.Equals(ipInfo.IP))
                        {
                            return item.LicenseKeyName;
                        }
                    }
                }
            }
            else
            {
                return "";
            }

            return null;
        }

        /// <summary>
        /// Processes the message sent by client.
        /// Returns response to the client.
        /// </summary>
        /// <param name="msgBytes">Message sent by client</param>
        /// <returns>Response to the client</returns>
        private byte[] ProcessClientMessage(byte[] msgBytes, string ipAddress, string remoteIPv4address)
        {
            MessageType msgType;
            int protocolVersion;

            // An empty message is rejected before decoding; OnClientRequest catches and logs this.
            if (msgBytes.Length == 0)
            {
                throw new ArgumentException("Message has zero length.");
            }

            var msgString = LicenseHelper.DecodeMessage(msgBytes, out msgType, out protocolVersion);
            // A client speaking a newer protocol gets an Error reply encoded in its own version.
            if (protocolVersion > LicenseHelper.ProtocolVersion)
            {
                return LicenseHelper.EncodeMessage(protocolVersion, MessageType.Error, string.Empty);
            }

            switch (msgType)
            {
                case MessageType.VersionQuery:
                    // Replies with the server's protocol version string.
                    return LicenseHelper.EncodeMessage(protocolVersion, MessageType.Version, LicenseHelper.ProtocolVersionString);

                case MessageType.LeaseLicense:
                    {
                        char product;
                        bool exactMatch;
                        int epoch;
                        string userName, computerId, licenseKeyName;
                        int sessionId;
                        ProductFeaturesFlags features;

                        try
                        {
                            ParseLeaseLicenseMessage(msgString, out product, out exactMatch, out epoch, out userName, out computerId, out sessionId, out features);
                        }
                        catch (Exception ex)
                        {
                            // Parse failures are sent back as LeaseError with the full exception
                            // message instead of dropping the connection.
                            return LicenseHelper.EncodeMessage(protocolVersion, MessageType.LeaseError, "Failed to parse LeaseLicense message. " + ExceptionHelper.GetExceptionFullMessage(ex));
                        }

                        // The lease is keyed by the remote address as seen by the socket, together
                        // with the computer and session ids the client reports.
                        Client client = new Client(ipAddress, computerId, sessionId) { Info = { UserName = userName } };

                        lock (stateLock)
                        {
                            licenseKeyName = null;

                            // Check if the request comes from the local machine
                            if (string.Compare(GetLocalHostName().ToLower(), computerId.ToLower()) == 0
                                && IsLocalClientAddress(ipAddress, remoteIPv4address))
                            {
                                // Get the local host IP addresses
                                List<String> hostIPList = ConvertHostName(computerId);

                                // If the host's addresses cannot be resolved, or there are no IPv4
                                // ones, the loopback address is checked instead.
                                if (hostIPList == null || hostIPList.Count()<=0)
                                {
                                    // None of local machine IP addresses are attached
                                    // with this license definition, so we check if license defintion
                                    // has no restrictions for IP addresses
                                    licenseKeyName = ValidIPAddress("127.0.0.1");
                                }
                                else
                                {
                                    // IP addresses of this local machine are defined, so we must
                                    // check if some of IP addresses are allowed
                                    foreach (var hostIP in hostIPList)
                                    {
                                        // Stops at the first address that is unrestricted ("") or
                                        // listed (a key name). Unlike the remote branch, a null
                                        // result here does not end the request.
                                        licenseKeyName = ValidIPAddress(hostIP);
                                        if (licenseKeyName == "")
                                        {
                                            break;
                                        }

                                        if (licenseKeyName != null)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Request from other machines -- we check IP addresses validity
                                licenseKeyName = ValidIPAddress(remoteIPv4address);

                                // Only null denies; both "" and a key name let the request go on
                                // to the lease.
                                if (licenseKeyName == null)
                                {
                                    return LicenseHelper.EncodeMessage(protocolVersion, MessageType.ErrorClientNotAllowed, "Your machine is restricted to access this license. Contact license adminstrator");
                                }
                            }

                            string strLeaseLogDesc;
                            // Runs under the same lock as the allow-list check, so no other thread
                            // changes lease state between the decision and the lease.
                            LicenseInfo body = licenseManager.Lease(client, product, exactMatch, epoch, features, out strLeaseLogDesc);

                            if (body != null)
                            {
                                var licenseText = body.LicenseText;

                                // Example: with log description "D" and license text "L", a
                                // version 2 client receives "D;L".
                                if (protocolVersion > 1)
                                {
                                    // from protocol version 2 the license text is extended:
                                    // <strLeaseLogDesc>;<licenseText>
                                    licenseText = strLeaseLogDesc + ";" + licenseText;
                                }
                                return LicenseHelper.EncodeMessage(protocolVersion, MessageType.LicenseLeased, licenseText);
                            }
                        }

                        // Reached when Lease returned no license; the message is encoded after the
                        // lock is released.
                        return LicenseHelper.EncodeMessage(protocolVersion, MessageType.NoStockError, "No suitable licenses are available.");
                    }
            
                // Protocol 2 and later identify the lease by the message text; version 1 clients
                // are matched only by IP address. A successful release is acknowledged with the
                // LicenseLeased message type.
                case MessageType.ReleaseLicense:
                    {
                        bool canRelease = false;
                        lock (stateLock)
                        {
                            if (protocolVersion > 1)
                            {
                                canRelease = licenseManager.ReleaseGlobal(msgString);
                            }
                            else
                            {
                                var client = new Client(ipAddress);
                                canRelease = licenseManager.ReleaseGlobal(client);
                            }
                        }

                        if (!canRelease)
                        {
                            return LicenseHelper.EncodeMessage(protocolVersion, MessageType.ReleaseError, "Client does not have a valid license lease.");
                        }
                        return LicenseHelper.EncodeMessage(protocolVersion, MessageType.LicenseLeased, "License released.");
                    }
            
                // Refreshes a lease using the same identification rules as release, so the lease
                // check does not treat the client as inactive.
                case MessageType.HeartBeat:
                    {
                        bool canHeartBeat = false;
                        lock (stateLock)
                        {
                            if (protocolVersion > 1)
                            {
                                canHeartBeat = licenseManager.HeartBeatGlobal(msgString);
                            }
                            else
                            {
                                var client = new Client(ipAddress);
                                canHeartBeat = licenseManager.HeartBeatGlobal(client);
                            }
                        }

                        if (!canHeartBeat)
                        {
                            return LicenseHelper.EncodeMessage(protocolVersion, MessageType.BeatError, "Client does not have a valid license lease.");
                        }
                        return LicenseHelper.EncodeMessage(protocolVersion, MessageType.HeartBeatAck, string.Empty);
                    }
            
                case MessageType.ReleaseTimeOutQuery:
                {
                    // Tells clients the release timeout in milliseconds as decimal text.
                    return LicenseHelper.EncodeMessage(protocolVersion, MessageType.ReleaseTimeOutResponse, this.timeoutBeforeClientRelease.ToString());
                }

                default:
                    // Unknown types throw; OnClientRequest logs the error and sends no reply for
                    // that connection.
                    throw new ArgumentException("Invalid message type.");
            }
        }

        /// <summary>
        /// Authenticates a key and installs the resulting license file.
        /// </summary>
        private void AddAndAuthLicenseKey(string key)
        {
            AuthenticatedLicenseHelper licenseHelper = AuthenticateFloatingLicense(key);

            SaveLicense(licenseHelper);
        }

        /// <summary>
        /// Authentication runs before anything is removed, so a failed renewal leaves the installed
        /// license in place. The old entry is removed before saving because SaveLicense refuses a
        /// serial number that is still installed.
        /// </summary>
        private void RenewLicense(int serialNo)
        {
            LicenseInfo info = licenseManager.GetLicense(serialNo);
            // Only licenses that expire can be renewed.
            if (info.ExpirationDate == null)
                throw new InvalidOperationException("Cannot renew non expiring license");

            string key = LicenseHelper.GetAuthenticationKey(((License)info.License).LicenseKey);
            AuthenticatedLicenseHelper licenseHelper = AuthenticateFloatingLicense(key);
            RemoveLicense(info);
            SaveLicense(licenseHelper);
        }

        private void AddLicense(string licenseText)
        {
            AuthenticatedLicenseHelper licenseHelper = ValidateFloatingLicense(licenseText);
            // ValidateFloatingLicense leaves the masked key unset, so it is derived from the
            // license key here for file naming.
            licenseHelper.MaskedAuthenticationKey = LicenseHelper.GetMaskedAuthenticationKey(((License)licenseHelper.License).LicenseKey);
            SaveLicense(licenseHelper);
        }

        /// <summary>
        /// Rejects duplicates by serial number, writes a read-only file under a free name, inserts
        /// the license, and then invalidates the older licenses that this one lists.
        /// </summary>
        private void SaveLicense(AuthenticatedLicenseHelper lh)
        {
            EnsureLicenseNotAlreadyInstalled(lh.License);

            string completeFilePath = GetCorrectFilePath(lh.MaskedAuthenticationKey);
            string licenseText = lh.LicenseProvider.WriteLicenseToString(lh.License);
            CreateReadOnlyFileWithLicenseText(completeFilePath, licenseText);

            // parse properties from the new file and put it in the list
            lock (stateLock)
            {
                LicenseInfo info = licenseManager.Insert(completeFilePath, licenseText);
                licenseManager.InvalidateOldLicenses(info);
            }
        }

        private void EnsureLicenseNotAlreadyInstalled(AuthenticatedLicense license)
        {
            lock (stateLock)
            {
                // Duplicates are detected only by serial number.
                if (null != licenseManager.GetLicense(license.SerialNo))
                {
                    throw new ArgumentException("The license is already installed on the License Manager.");
                }
            }
        }

        private ICollection<string> GetLicensesToInvalidate(string licenseTextOrKey)
        {

            // Text starting with the license XML root element is validated locally; anything else
            // is treated as a key and authenticated through the provider.
            AuthenticatedLicenseHelper licenseHelper = licenseTextOrKey.StartsWith("<AuthenticatedLicense>") ? ValidateFloatingLicense(licenseTextOrKey) : AuthenticateFloatingLicense(licenseTextOrKey);
            return GetMaskedLicenseKeysToInvalidate(licenseHelper);
        }

        private bool IsInvalidatedLicense(string licenseText)
        {
            AuthenticatedLicenseHelper licenseHelper = ValidateFloatingLicense(licenseText);
            // Checks whether the given license's serial number is recorded as invalidated.
            return licenseManager.HasLicenseBeenInvalidated(licenseHelper.License.SerialNo);
        }

        /// <summary>
        /// Throws if the new license is already installed. Otherwise returns the masked keys of
        /// installed licenses that it lists as old; serials that are not installed are skipped.
        /// </summary>
        private ICollection<string> GetMaskedLicenseKeysToInvalidate(AuthenticatedLicenseHelper lh)
        {
            EnsureLicenseNotAlreadyInstalled(lh.License);

            var serials = AuthenticatedLicense.ParseOldLicenseSerials(lh.License.OldLicenses);

            ICollection<string> result = new List<string>();
            foreach (var serial in serials)
            {
                LicenseInfo info = licenseManager.GetLicense(serial);
                if (info == null) continue;
                result.Add(info.MaskedAuthenticationKey);
            }
            return result;
        }

        /// <summary>
        /// The license is removed under the lock before the transfer request, and the overload
        /// reinstalls it when the transfer does not succeed.
        /// </summary>
        private TransferStatus TransferLicense(int serialNo, out string errorMessage)
        {
            lock (stateLock)
            {
                LicenseInfo info = licenseManager.GetLicense(serialNo);
                if (info == null)
                {
                    throw new ArgumentException("No license with serial number '" + serialNo + "' found.");
                }

                AuthenticatedLicense lic = info.License;
                RemoveLicense(info);
                return TransferLicense(info, lic, out errorMessage);
            }
        }

        private TransferStatus TransferLicense(LicenseInfo licInfo, AuthenticatedLicense lic, out string errorMessage)
        {
            // Starting at UnknownError means that an exception from the licensing context also
            // triggers the reinstall in finally before propagating.
            var tStatus = TransferStatus.UnknownError;
            try
            {
                using (var licCon = new LicensorContext())
                {
                    tStatus = licCon.Service.RequestTransfer(lic.SerialNo, ((License)lic).LicenseKey, lic.ComputerID, string.Empty, out errorMessage);
                }
            }
            finally
            {
                if (tStatus != TransferStatus.Success)
                {
                    ReinstallLincense(licInfo, lic);
                }
            }
            return tStatus;
        }

        /// <summary>
        /// Reinstalls through SaveLicense using the stored masked key, so the file gets a fresh
        /// free name and the license is inserted again.
        /// </summary>
        private void ReinstallLincense(LicenseInfo licInfo, AuthenticatedLicense lic)
        {
            SaveLicense(new AuthenticatedLicenseHelper(LicenseHelper.GetLicenseProvider(), lic, licInfo.MaskedAuthenticationKey));
        }

        private void RemoveLicense(int serialNo)
        {
            lock (stateLock)
            {
                var li = licenseManager.GetLicense(serialNo);
                if (li != null)
                {
                    RemoveLicense(li);
                    return;
                }
                // Reached only when no license has that serial; thrown while the lock is still
                // held.
                throw new ArgumentException("No license with serial number '" + serialNo + "' found.");
            }
        }

        private void RemoveLicense(LicenseInfo li)
        {
            string licfile = li.FileName;
            if (File.Exists(licfile))
            {
                // The file was made read-only on creation, so the attribute must be cleared before
                // it can be deleted.
                File.SetAttributes(licfile, FileAttributes.Normal);
                File.Delete(licfile);
            }
            // The in-memory entry is removed even when the file is already gone.
            licenseManager.Remove(li);
        }

        /// <summary>
        /// IPC facade: each call runs in the service process and forwards to the static instance
        /// set during startup.
        /// </summary>
        internal class RanorexLicenseService
            : MarshalByRefObject, IRanorexLicenseService, IpcRemotingService.IPingable
        {
            public void AddAndAuthLicenseKey(string key)
            {
                LicenseService.service.AddAndAuthLicenseKey(key);
            }

            public void RenewLicense(int serialNo)
            {
                LicenseService.service.RenewLicense(serialNo);
            }

            public void AddLicense(string licenseText)
            {
                LicenseService.service.AddLicense(licenseText);
            }

            public ICollection<string> GetOldLicensesToInvalidate(string licenseText)
            {
                return LicenseService.service.GetLicensesToInvalidate(licenseText);
            }

            public bool IsInvalidatedLicense(string licenseText)
            {
                return LicenseService.service.IsInvalidatedLicense(licenseText);
            }

            public TransferStatus TransferLicense(int serialNo, out string errorMessage)
            {
                return LicenseService.service.TransferLicense(serialNo, out errorMessage);
            }

            public void RemoveLicense(int serialNo)
            {
                LicenseService.service.RemoveLicense(serialNo);
            }

            /// <summary>
            /// Builds a snapshot under stateLock. Licenses with more than one lease slot show a
            /// count such as "  2 /  10" (2 leases of 10) with clients joined by ';'. Single-lease
            /// licenses show "Locked" or "Leased" with one client, or "Free".
            /// </summary>
            public Dictionary<int, FormattedLicenseInfo> GetLicenseInfos()
            {
                var result = new Dictionary<int, FormattedLicenseInfo>();
                lock (LicenseService.service.stateLock)
                {
                    foreach (var li in LicenseService.service.licenseManager.GetLicensesInfo)
                    {
                        var fli = new FormattedLicenseInfo(li.SerialNo)
                        {
                            ProductName = li.ProductName,
                            Epoch = li.Epoch,
                            Key = li.MaskedAuthenticationKey,
                            ExpirationDate = li.ExpirationDate
                        };

                        if (li.MaxLeases > 1)
                        {
                            var count = li.Leases.Count;
                            // PadLeft(3) right-aligns both numbers in three characters, so columns
                            // stay aligned up to 999.
                            fli.Status = count.ToString().PadLeft(3) + " / " + li.MaxLeases.ToString().PadLeft(3);
                            fli.Clients = string.Join(";", li.Leases.ConvertAll(ll => ll.Client.ToString()).ToArray());
                        }
                        else if (li.Leases.Count > 0)
                        {
                            var l = li.Leases[0];
                            fli.Status = l.IsLocked ? "Locked" : "Leased";
                            fli.Clients = l.Client.ToString();
                        }
                        else
                        {
                            fli.Status = "Free";
                            fli.Clients = string.Empty;
                        }
                        // A missing licensee name is shown as an empty string.
                        fli.LicensedTo = li.License.LicensedTo ?? string.Empty;

                        // Dictionary.Add throws if two licenses share a serial number.
                        result.Add(fli.SerialNo, fli);
                    }
                }
                return result;
            }

            public void CreateRanorexLeaseCsvDump(string destinationFilePath, int lastN)
            {
                LicensingDataStore.CreateLeaseCsvDump(destinationFilePath, lastN);
            }

            public void CreateRanorexLeaseXmlDump(string destinationFilePath, int lastN)
            {
                LicensingDataStore.CreateLeaseXmlDump(destinationFilePath, lastN);
            }

            public void ClearRanorexLeaseLog()
            {
                LicensingDataStore.ClearLeasesLog();
            }

            /// <summary>
            /// Does nothing, so a successful call only shows that the endpoint can be reached.
            /// </summary>
            public void Ping()
            {
            }
        }

        /// <summary>
        /// Value type: the assignments in AuthenticateFloatingLicense change a local copy, and the
        /// caller receives that copy on return.
        /// </summary>
        internal struct AuthenticatedLicenseHelper
        {
            public readonly AuthenticatedLicenseProvider LicenseProvider;
            public AuthenticatedLicense License;
            public string MaskedAuthenticationKey;

            public AuthenticatedLicenseHelper(AuthenticatedLicenseProvider alp, AuthenticatedLicense al, string mak)
            {
                LicenseProvider = alp;
                License = al;
                MaskedAuthenticationKey = mak;
            }
        }

        #endregion Non public implementation

        /// <summary>
        /// Disposes the components container when called with disposing true and the container is
        /// set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
        }
    }
}
