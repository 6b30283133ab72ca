/*
 * Pushes an APK to a mobile device over a plain TCP connection, and asks the device to start or
 * uninstall an app. Each request is an XML-RPC style methodCall document, sent as UTF-8 bytes on a
 * fresh TcpClient to the device port given at construction. Deploy stores the target in fields and
 * runs DoDeployment, which calls SendData to stream a StartDeployment packet, base64 AppendApkData
 * frames and an EndDeployment packet, raising ProgressChanged along the way. Deploy and uninstall
 * failures are not thrown to the caller but handed to the OnError callback, and IsDeploying blocks
 * a new deploy or uninstall while one is running.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;

using NLog;

using Ranorex.Core;
using Ranorex.Core.Remoting;
using Ranorex.Libs.Threading;

namespace Ranorex.Plugin.Mobile.PlatformComponents.Tools
{
    internal class WifiDeploymentService
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Port on the device that receives every request this class sends: launch, uninstall and
        /// deployment.
        /// </summary>
        private readonly int deploymentStreamPort;

        private readonly IToolConfig config;
        /// <summary>
        /// Bytes sent so far. It can exceed length because SendData advances it by whole frames.
        /// </summary>
        private long pos;
        /// <summary>
        /// Size of the APK file in bytes, set by SendData before any frame is sent.
        /// </summary>
        private long length;
        private string packageName = "";
        private IPAddress addr;
        private string apkPath;
        /// <summary>
        /// Last percentage reported. Starting at -1 ensures the first computed value is always
        /// raised.
        /// </summary>
        private int lastProgress = -1;
        private OnError onError;

        public WifiDeploymentService(IToolConfig config, int devicePort)
        {
            this.config = config;
            deploymentStreamPort = devicePort;
        }

        public bool IsDeploying { get; private set; }

        /// <summary>
        /// Runs synchronously and returns only after the transfer finishes or the error has gone to
        /// onError. deviceSerial is used only in the trace message.
        /// </summary>
        public void Deploy(IPAddress addr, string apkPath, OnError onError, string packageName, string deviceSerial)
        {
            if (IsDeploying == false)
            {
                this.addr = addr;
                this.apkPath = apkPath;
                this.onError = onError;
                this.packageName = packageName;

                DoDeployment();
            }

            // This trace runs even when the guard skipped the work, and then it names the package
            // stored by the earlier operation.
            logger.Trace(()=>"WiFi starts deployment of a package: " + this.packageName + ", device: " + deviceSerial);
        }
        public void UnInstallApp(IPAddress addr, string packageName, OnError onError)
        {
            if (IsDeploying == false)
            {
                this.addr = addr;
                this.onError = onError;
                this.packageName = packageName;

                DoUnInstallApp();
            }

            logger.Trace(()=>"WiFi starts uninstall of a package: " + this.packageName);
        }


        public event EventHandler<ProgressChangedEventArgs> ProgressChanged = delegate { };

        /// <summary>
        /// Unlike deploy and uninstall, a launch failure is only logged as a warning and never
        /// reaches an OnError callback.
        /// </summary>
        public void LaunchApp(IPAddress addr, string packageName)
        {
            TcpClient socket = null;
            try
            {
                socket = new TcpClient(addr.ToString(), this.deploymentStreamPort);
                byte[] buf = CreateStartAppPacket(packageName);
                socket.GetStream().Write(buf, 0, buf.Length);
            }
            catch (Exception exc)
            {
                logger.Warn(()=>"Failed to launch the app on the device. " + exc);
            }
            finally
            {
                socket?.Close();
            }
        }

        private static byte[] CreateStartAppPacket(string packetName)
        {
            // Escape keeps characters such as < or & in the package name from breaking the XML
            // document.
            var s = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"
                    + "<methodCall><methodName>StartApplication</methodName>"
                    + "<params>"
                    + "<value><string>" + SecurityElement.Escape(packetName) + "</string></value>"
                    + "</params></methodCall>";
            return Encoding.UTF8.GetBytes(s);
        }

        private static byte[] CreateStartDeploymentPacket(long length)
        {
            string s = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"
                        + "<methodCall><methodName>StartDeployment</methodName>"
                                + "<params>"
                                + "<value><i4>" + length + "</i4></value>"
                                + "</params></methodCall>";
            return Encoding.UTF8.GetBytes(s);
        }

        private static byte[] CreatePayloadDeploymentPacket(byte[] data)
        {
            // Base64 grows a full 256K frame to about 350K characters before it is wrapped in XML.
            String datastr = Convert.ToBase64String(data);
            string s = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"
                + "<methodCall><methodName>AppendApkData</methodName>"
                + "<params>"
                + "<value><base64>" + datastr + "</base64></value>"
                + "</params></methodCall>";
            return Encoding.UTF8.GetBytes(s);
        }

        private static byte[] CreatEndDeploymentPacket()
        {
            const string s = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"
                        + "<methodCall><methodName>EndDeployment</methodName>"
                                + "<params></params>"
                                + "</methodCall>";
            return Encoding.UTF8.GetBytes(s);
        }

        private static byte[] CreateUninstallData(string data)
        {
            data = "<?xml version=\"1.0\" encoding =\"UTF-8\"?>"
                   + "<methodCall><methodName>UninstallApk</methodName>"
                   + "<params>"
                   + "<value ><string>" + SecurityElement.Escape(data) + "</string ></value ></params></methodCall>";

            return Encoding.UTF8.GetBytes(data);
        }

        /// <summary>
        /// Returns 100 when no deployment is running, and otherwise a value from 0 to 99. The final
        /// 100 is raised only by SendData after the end packet.
        /// </summary>
        private int GetProgress()
        {
            if (!IsDeploying)
            {
                return 100;
            }

            long l = Math.Min(pos, length);
            if (l == 0)
            {
                return 0; //0% transferred
            }

            // Example: for a 614400-byte file, the first frame gives pos 262144, so
            // 26214400/614400 = 42. The second gives 85. The third overshoots, is clamped to
            // 614400 and gives 100, which is capped to 99.
            return Math.Min((int)((l * 100) / length), 99); //99 % transferred
        }

        void FireProgressChanged(int progress)
        {
            ProgressChanged(this, new ProgressChangedEventArgs(progress, null));
        }
        private void DoDeployment()
        {
            try
            {
                // Resets the counters so the first progress value of this run is computed from
                // zero.
                pos = 0;
                length = 0;
                IsDeploying = true;
                SendData(addr, deploymentStreamPort, apkPath);
                IsDeploying = false;
            }
            catch (Exception exc)
            {
                IsDeploying = false;
                pos = 0;
                length = 0;

                //notify the caller
                onError?.Invoke(exc);
            }
        }

        private void DoUnInstallApp()
        {
            try
            {
                IsDeploying = true;
                TcpClient socket = null;
                try
                {
                    socket = new TcpClient(addr.ToString(), deploymentStreamPort);
                    var buf = CreateUninstallData(packageName);
                    // Pause after the write before the finally block closes the socket.
                    const int delayInMilliseconds = 100;

                    var socketStream = socket.GetStream();
                    if (socketStream.CanWrite)
                    {
                        socketStream.Write(buf, 0, buf.Length);
                    }
                    else
                    {
                        // A stream that can't be written to is turned into an exception, so the
                        // catch below reports it through onError.
                        throw new InvalidOperationException(MobileResources.UninstallFailedOverWifi);
                    }
                    ThreadOps.TracedSleep(delayInMilliseconds);
                }
                catch (Exception exc)
                {
                    //notify the caller
                    onError?.Invoke(exc);
                }
                finally
                {
                    // No matter what just set IsDeploying to false
                    IsDeploying = false;
                    socket?.GetStream().Flush();
                    socket?.Close();
                }
                IsDeploying = false;
            }
            catch (Exception exc)
            {
                IsDeploying = false;

                //notify the caller
                onError?.Invoke(exc);
            }
        }
        private void SendData(IPAddress addr, int port, string path)
        {
            // Each deployment opens its own connection, and the file is held open only for the
            // duration of the transfer.
            TcpClient socket = new TcpClient(addr.ToString(), port);

            using (BinaryReader reader = new BinaryReader(File.Open(path, FileMode.Open, FileAccess.Read)))
            {
                const int frameSize = 256 * 1024; //256K frames

                pos = 0;
                // The total size is read before the start packet because that packet announces it
                // to the device.
                length = reader.BaseStream.Length;

                var buf = CreateStartDeploymentPacket(length);
                var socketStream = socket.GetStream();
                socketStream.Write(buf, 0, buf.Length);
                ThreadOps.TracedSleep(100); //thread sleep makes things work more reliably
                var performanceTimer = new SafeWatch();
                performanceTimer.Start();
                // ReadBytes may return fewer than frameSize bytes on the last frame, so that frame
                // is shorter.
                while (pos < length)
                {
                    buf = CreatePayloadDeploymentPacket(reader.ReadBytes(frameSize));
                    socketStream.Write(buf, 0, buf.Length);
                    // Advances by the frame size, not by the bytes actually read. GetProgress
                    // clamps pos to length, so the overshoot on the last frame doesn't push the
                    // percentage past 99.
                    pos += frameSize;
                    int progress = GetProgress();
                    if (progress != lastProgress)
                    {
                        lastProgress = progress;
                        FireProgressChanged(progress);
                    }
                    ThreadOps.TracedSleep(10); //thread sleep makes things work more reliably
                    // The timeout covers only the frame loop and is checked after each frame, so
                    // one slow write can run past it before this check throws.
                    if (performanceTimer.ElapsedMilliseconds > config.DeployTimeout.TotalMilliseconds)
                    {
                        throw new TimeoutException(string.Format(MobileResources.ExcDeployFailedTimeout1A, config.DeployTimeout));
                    }
                }

                ThreadOps.TracedSleep(100); //thread sleep makes things work more reliably
                buf = CreatEndDeploymentPacket();
                socketStream.Write(buf, 0, buf.Length);
                socketStream.Flush();
                ThreadOps.TracedSleep(500); //thread sleep makes things work more reliably

                // Raised explicitly because GetProgress never returns 100 while IsDeploying is
                // still true.
                FireProgressChanged(100);
            }
            socket.Close();
        }

        /// <summary>
        /// Callback that receives deploy or uninstall failures in place of a thrown exception.
        /// </summary>
        public delegate void OnError(Exception exc);
    }
}
