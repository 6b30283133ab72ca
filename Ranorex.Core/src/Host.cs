namespace Ranorex {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Text.RegularExpressions;
	using Microsoft.Win32.SafeHandles;
	using Ranorex.Common.Extensions;
	using Ranorex.Core;
	using Ranorex.Core.Instrumentation;
	using Ranorex.Core.Remote.Service;
	using Ranorex.Core.Remoting;
	using Ranorex.Core.Remoting.RecordItems;
	using Ranorex.Core.Remoting.Web;
	using Ranorex.Core.Resolver;
	using Ranorex.Core.Tracing;
	using Ranorex.Core.Utils.Domain;
	using Ranorex.Core.WinApi;
	using Ranorex.Libs;
	using IRemoteEndpoint = Ranorex.Core.Remoting.IRemoteEndpoint;
	using Ranorex.Libs.Threading;
	using Ranorex.Libs.WinApi;

	/// <summary>
	/// The <see cref="Ranorex.Host"/> class describes the host
	/// operating system.
	/// </summary>
	public partial class Host : Adapter, IHost, IAdapter {
		static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

		static readonly Duration defaultActivateWindowsAppTimeout = Duration.FromMilliseconds(60 * 1000);

		static readonly Regex appUserModelIdExpr = new Regex("^\\S+_\\S+!\\S+", RegexOptions.Compiled);

		private const string LocalHostName = "Localhost";
		/// <summary>
		/// Gets the local host.
		/// </summary>
		/// <value>The local host.</value>
		public static Host Local { get { return new Host( Ranorex.Core.ElementEngine.Instance.LocalRootElement); } }

		/// <summary>
		/// Gets the current host.
		/// </summary>
		/// <value>The current host.</value>
		public static IHost Current {
			get {
				if( Ranorex.Core.ElementEngine.Instance.RootElement.ToString() != Ranorex.Core.ElementEngine.Instance.LocalRootElement.ToString()) {
					return new Ranorex.Core.RemoteHost( Ranorex.Core.ElementEngine.Instance.RootElement);
				}
				return Local;
			}
		}
		/// <summary>
		/// Gets the current host.
		/// </summary>
		/// <value>The current host.</value>
		public static string CurrentHost => RemotePluginService.Instance.ActiveRemote.IsNone? LocalHostName: RemotePluginService.Instance.ActiveRemote.Value.Info.DisplayName.Value;

		/// <summary>
		/// Gets the current host.
		/// </summary>
		/// <value>The current available host.</value>
		public static IEnumerable<string> AvailableHosts => LocalHostName.ToEnumerable().Concat
			(RemotePluginService.Instance.GetAll().Values.SelectMany(x=>x).Where(e => e.IsAlive).Select(e =>e.Info.DisplayName.Value));

		/// <summary>
		/// Indicates what host should be used. Host can be Localhost or a remote host
		/// </summary>
		/// <value>the display name of the host</value>
		public static void MakeCurrentHost(string host) {
			if(  string.IsNullOrWhiteSpace(host) || host.Equals( LocalHostName, StringComparison.InvariantCultureIgnoreCase))
				RemotePluginService.Instance.ResetCurrentRootToLocalhost();
			else
				RemotePluginService.Instance.MakeCurrentRoot( host.ToName());
		}

		/// <summary>
		/// Gets the form element associated with the specified process.
		/// </summary>
		/// <returns>The form element associated with the specified process</returns>
		/// <param name="appText">The window title or process name.</param>
		public Form this[ string appText] {
			get { return FindSingle<Form>(RxPath.Parse( string.Format( "/form[@title='{0}' or @processname='{0}' or @processid='{0}']", RxPath.Escape( appText))));}
		}
		/// <summary>
		/// Gets the form element associated with the specified process.
		/// </summary>
		/// <param name="process">The process.</param>
		/// <returns>
		/// The form element associated with the specified process.
		/// </returns>
		/// <exception cref="System.ArgumentNullException">process</exception>
		/// <exception cref="Ranorex.RanorexException">Failed to get Id from process.</exception>
		public Form GetApplicationForm( Process process) {
			return GetApplicationForm( process, DefaultSearchTimeout);
		}

		/// <summary>
		/// Gets form element associated with the specified process.
		/// </summary>
		/// <param name="process">The process.</param>
		/// <param name="timeout">The timeout.</param>
		/// <returns>
		/// The form element associated with the specified process
		/// </returns>
		/// <exception cref="System.ArgumentNullException">process</exception>
		/// <exception cref="Ranorex.RanorexException">Failed to get Id from process.</exception>
		public Form GetApplicationForm( Process process, Duration timeout) {
			if( process == null)
				throw new ArgumentNullException( "process");

			int processId;
			try { processId = process.Id; } catch( Exception ex) {
				throw new RanorexException( "Failed to get Id from process.", ex);
			}

			return GetApplicationForm( processId, timeout);
		}

		/// <summary>
		/// Gets form element associated with the specified process id.
		/// </summary>
		/// <param name="processId">The process id.</param>
		/// <param name="timeout">The timeout.</param>
		/// <returns>
		/// The form element associated with the specified process
		/// </returns>
		/// <exception cref="Ranorex.RanorexException">No Form found for process with Id ' <paramref name="processId"/> '.</exception>
		public Form GetApplicationForm( int processId, Duration timeout) {
			RxPath path = RxPath.Parse( string.Format( "/form[@processid='{0}']", processId));

			var forms = Find<Form>( path, timeout);
			if( forms.Count > 0) return forms[forms.Count-1];

			var factor = Configuration.Current.Adapter.TimeoutFactor;
			throw new ElementNotFoundException( "No Form found for process with Id '" + processId + "' within " + timeout + (factor != 1 ? (" (timeout factor = " + factor + ")") : string.Empty) + ".", path);
		}

		/// <summary>
		/// Runs an application.
		/// </summary>
		/// <param name="fileName">The filename of the application</param>
		public int RunApplication(string fileName) {
			return RunApplication(fileName, "");
		}

		/// <summary>
		/// Runs an application.
		/// </summary>
		/// <param name="fileName">The filename of the application</param>
		/// <param name="arguments">The command line arguments</param>
		public int RunApplication(string fileName, string arguments) {
			return RunApplication(fileName, arguments, null);
		}

		/// <summary>Runs the application.</summary>
		/// <param name="fileName">The filename of the application.</param>
		/// <param name="arguments">The command line arguments.</param>
		/// <param name="workingDirectory">The working directory.</param>
		/// <exception cref="System.ArgumentNullException">fileName</exception>
		/// <exception cref="Ranorex.RanorexException">
		/// Failed to run application ' <paramref name="fileName" /> '.
		/// </exception>
		public int RunApplication( string fileName, string arguments, string workingDirectory) {
			return RunApplication( fileName, arguments, workingDirectory, false, RunAppFlags.None);
		}

		/// <summary>Runs the application.</summary>
		/// <param name="fileName">The filename of the application.</param>
		/// <param name="arguments">The command line arguments.</param>
		/// <param name="workingDirectory">The working directory.</param>
		/// <param name="maximized">if set to <c>true</c> the application is maximized.</param>
		/// <exception cref="System.ArgumentNullException">fileName</exception>
		/// <exception cref="Ranorex.RanorexException">
		/// Failed to run application ' <paramref name="fileName" /> '.
		/// </exception>
		public int RunApplication(string fileName, string arguments, string workingDirectory, bool maximized) {
			return RunApplication(fileName, arguments, workingDirectory, maximized, RunAppFlags.None);
		}

		/// <summary> Runs the application. </summary>
		/// <param name="fileName">The filename of the application.</param>
		/// <param name="arguments">The command line arguments.</param>
		/// <param name="workingDirectory">The working directory.</param>
		/// <param name="maximized">if set to <c>true</c> the application is maximized.</param>
		/// <param name="runFlags"> Customize run behavior </param>
		/// <exception cref="System.ArgumentNullException">fileName</exception>
		/// <exception cref="Ranorex.RanorexException">Failed to run application ' <paramref name="fileName" /> '.</exception>
		public int RunApplication(string fileName, string arguments, string workingDirectory, bool maximized, RunAppFlags runFlags) {
			if (fileName == null) {
				throw new ArgumentNullException("fileName");
			}
			fileName = fileName.Trim('"');

			// check if its an uwp app
			if (appUserModelIdExpr.IsMatch(fileName) && Win32.IsWin8OrLater())
			{
				var splitted = fileName.Split('!');
				var pid = ActivateWindowsAppInternal(splitted[1], splitted[0], Duration.Zero, arguments);
				return pid.GetValueOrDefault();
			}

			// it seems to be a normal runapp
			try {
				PerfInterval interval = PerfInterval.Start();
				IList<String> paths = FileSystem.EvaluatePath( fileName, workingDirectory);
				if (paths.Count > 0) 
					fileName = Path.GetFullPath (paths [0]);
				
				int internalProcessId;
				if( (runFlags & RunAppFlags.NoElevation) == RunAppFlags.NoElevation) {
					SafeWaitHandle phProcess;
					SafeFileHandle rPipeHandle, wPipeHandle;
					int ret = Win32.RunProcessWithNormalUserIntegrityLevel( fileName, arguments, workingDirectory, maximized, out phProcess, out rPipeHandle, out wPipeHandle);
					using( phProcess)
					using( wPipeHandle)
					using( rPipeHandle) {
						if( ret != 0)
							throw new Win32Exception( ret);
						if( phProcess.IsInvalid)
							throw new InvalidOperationException( Ranorex.Core.CoreResources.MediumILProcessHandleInvalid);

						internalProcessId = NativeMethods.GetProcessId( phProcess.DangerousGetHandle());
					}
				} else {
					var processInfo = new ProcessStartInfo {
						WindowStyle = maximized ? ProcessWindowStyle.Maximized : ProcessWindowStyle.Normal,
						Arguments = arguments,
						FileName = fileName,
						UseShellExecute = true
					};

					if (workingDirectory != null) {
						processInfo.WorkingDirectory = workingDirectory;
					}
										
					var process = Process.Start(processInfo);

					interval.Stop();
					PerfTracing.TraceMisc(interval, "proc-start", fileName);

					internalProcessId = process != null ? process.Id : -1;
				}

				return internalProcessId;
			}
			catch (Exception e)
			{
				throw new RanorexException("Failed to run application '" + fileName + "'.", e);
			}
		}

		/// <summary>
		/// Activates the windows app.
		/// </summary>
		/// <param name="appId">Id of the app as it is specified in the apps package manifest</param>
		/// <param name="appFamilyName">The app family name</param>
		public void ActivateWindowsApp(String appId, String appFamilyName)
		{
			ActivateWindowsApp(appId, appFamilyName, defaultActivateWindowsAppTimeout);
		}

		/// <summary>
		/// Activates the windows app.
		/// </summary>
		/// <param name="appId">Id of the app as it is specified in the apps package manifest</param>
		/// <param name="appFamilyName">The app family name</param>
		/// <param name="timeout">A timeout to use when waiting for the app to start. Can be <code>Duration.Zero</code> if activation shouldn't wait until the app started.</param>
		public void ActivateWindowsApp(String appId, String appFamilyName, Duration timeout)
		{
			this.ActivateWindowsApp(appId, appFamilyName, timeout, String.Empty);
		}

		/// <summary>
		/// Activates the windows app.
		/// </summary>
		/// <param name="appId">Id of the app as it is specified in the apps package manifest</param>
		/// <param name="appFamilyName">The app family name</param>
		/// <param name="arguments">Arguments to pass to the activated app</param>
		public void ActivateWindowsApp(String appId, String appFamilyName, String arguments)
		{
			this.ActivateWindowsApp(appId, appFamilyName, defaultActivateWindowsAppTimeout, arguments);
		}

		/// <summary>
		/// Activates the windows app.
		/// </summary>
		/// <param name="appId">Id of the app as it is specified in the apps package manifest</param>
		/// <param name="appFamilyName">The app family name</param>
		/// <param name="timeout">A timeout to use when waiting for the app to start. Can be <code>Duration.Zero</code> if activation shouldn't wait until the app started.</param>
		/// <param name="arguments">Arguments to pass to the activated app</param>
		public void ActivateWindowsApp(String appId, String appFamilyName, Duration timeout, String arguments)
		{
			ActivateWindowsAppInternal(appId, appFamilyName, timeout, arguments);
		}
		
		/// <summary>
		/// This function is used for running mobile application.<p /> 
		/// </summary>
		/// <param name="deviceDisplayName">The device to run the given application on</param>
		/// <param name="appName">Name for the app to run</param>
		/// <exception cref="System.ArgumentException">
		/// </exception>
		public void RunMobileApp(string deviceDisplayName, string appName) {
			if (string.IsNullOrEmpty(deviceDisplayName)) {
				throw new ArgumentException(Ranorex.Core.CoreResources.ErrorDeviceNameInvalid);
			}

			if (string.IsNullOrEmpty(appName)) {
				throw new ArgumentException(Ranorex.Core.CoreResources.ErrorAppArgumentInvalid);
			}

			IRemoteEndpoint ep = RemoteServiceLocator.Service.GetByDisplayName(deviceDisplayName);
			if (ep == null) {
				throw new ArgumentException(String.Format("Cannot start mobile app '{0}' because there is no device with name '{1}' in the list of configured devices.", appName, deviceDisplayName));
			}

			AppInformation ai = new AppInformation(appName, string.Empty, -1, string.Empty, true, "", "");
			ep.StartApplication(ai, true, "");
		}

		public void RunMobileApp(string deviceDisplayName, string appName, bool resetInitialState)
		{
			if (string.IsNullOrEmpty(deviceDisplayName))
			{
				throw new ArgumentException(Ranorex.Core.CoreResources.ErrorDeviceNameInvalid);
			}

			if (string.IsNullOrEmpty(appName))
			{
				throw new ArgumentException(Ranorex.Core.CoreResources.ErrorAppArgumentInvalid);
			}

			IRemoteEndpoint ep = RemoteServiceLocator.Service.GetByDisplayName(deviceDisplayName);
			if (ep == null)
			{
				throw new ArgumentException(String.Format("Cannot start mobile app '{0}' because there is no device with name '{1}' in the list of configured devices.", appName, deviceDisplayName));
			}

			AppInformation ai = new AppInformation(appName, string.Empty, -1, string.Empty, true, "", "");
			ep.StartApplication(ai, resetInitialState, "");
		}

		public void RunMobileApp(string deviceDisplayName, string appName, bool resetInitialState, string url)
		{
			if (string.IsNullOrEmpty(deviceDisplayName))
			{
				throw new ArgumentException(Ranorex.Core.CoreResources.ErrorDeviceNameInvalid);
			}

			if (string.IsNullOrEmpty(appName))
			{
				throw new ArgumentException(Ranorex.Core.CoreResources.ErrorAppArgumentInvalid);
			}

			IRemoteEndpoint ep = RemoteServiceLocator.Service.GetByDisplayName(deviceDisplayName);
			if (ep == null)
			{
				throw new ArgumentException(String.Format("Cannot start mobile app '{0}' because there is no device with name '{1}' in the list of configured devices.", appName, deviceDisplayName));
			}

			AppInformation ai = new AppInformation(appName, string.Empty, -1, string.Empty, true, "", "");
			ep.StartApplication(ai, resetInitialState, url);
		}

		/// <summary>
		/// Instrument and deploy an android APK file to an android device.
		/// </summary>
		/// <param name="deviceName">name of a device (must be configured in Ranorex Studio)</param>
		/// <param name="sourceApkFilePath">path of an android APK file</param>
		/// <param name="instrument">set to <c>true</c> if you want to instrument this APK</param>
		/// <param name="deployMode">the mode to use when deploying</param>
		/// <param name="timeout">the time to use as a timeout for instrumenting and deploying instrumented APK</param>
		public void InstrumentAndDeployAndroidApp(string deviceName, string sourceApkFilePath, bool instrument,
		                                          DeploymentModes deployMode, Duration timeout)
		{
			InstrumentAndDeployAndroidApp(deviceName, sourceApkFilePath, instrument, deployMode, timeout,
				new Ranorex.Core.Remoting.RecordItems.InstrumentApkOptions());
		}

		/// <summary>
		/// Instrument and deploy an android APK file to an android device.
		/// </summary>
		/// <param name="deviceName">name of a device (must be configured in Ranorex Studio)</param>
		/// <param name="sourceApkFilePath">path of an android APK file</param>
		/// <param name="instrument">set to <c>true</c> if you want to instrument this APK</param>
		/// <param name="deployMode">the mode to use when deploying</param>
		/// <param name="timeout">the time to use as a timeout for instrumenting and deploying instrumented APK</param>
		/// <param name="treeSimplification">(optional, defaults to true) allow simplification of the UI tree</param>
		/// <param name="fullImageComparison">(optional, defaults to false) enable full image comparison</param>
		public void InstrumentAndDeployAndroidApp(string deviceName, string sourceApkFilePath, bool instrument, DeploymentModes deployMode, Duration timeout, bool treeSimplification, bool fullImageComparison)
		{
			var options = new InstrumentApkOptions()
			{
				TreeSimplification = treeSimplification,
				FullImageComparison = fullImageComparison
			};
			InstrumentAndDeployAndroidApp(deviceName, sourceApkFilePath, instrument, deployMode, timeout, options);
		}

		/// <summary>
		/// Instrument and deploy an android APK file to an android device.
		/// </summary>
		/// <param name="deviceName">name of a device (must be configured in Ranorex Studio)</param>
		/// <param name="sourceApkFilePath">path of an android APK file</param>
		/// <param name="instrument">set to <c>true</c> if you want to instrument this APK</param>
		/// <param name="deployMode">the mode to use when deploying</param>
		/// <param name="timeout">the time to use as a timeout for instrumenting and deploying instrumented APK</param>
		/// <param name="options">(optional) Use additional options</param>
		public void InstrumentAndDeployAndroidApp(string deviceName, string sourceApkFilePath, bool instrument, DeploymentModes deployMode, Duration timeout, InstrumentApkOptions options)
		{
			if (FileSystem.IsRelativePath(sourceApkFilePath) && !StringTools2.ContainsEnvironmentVariables(sourceApkFilePath))
			{
				// We want to support using the project directory and not the Ranorex directory as current work directory. So we need to convert to an absolute path first because the remote service is guessing the current working directory is the Ranorex installation directory.
				sourceApkFilePath = Path.Combine(Directory.GetCurrentDirectory(), sourceApkFilePath);
			}

			int specifiedTimeout = (int)timeout.TimeSpan.TotalSeconds;
			var options_ = new AndroidOptions
			{
				SourceApk = sourceApkFilePath,
				DeployMode = ToDeployMode(deployMode),
				DeployTimeoutSeconds = specifiedTimeout,
				InstrumentTimeoutSeconds = specifiedTimeout,
				Device = deviceName,
				InstrumentationOptions = options,
				SkipInstrumentation = options.SkipInstrumentation
			};

			RemoteServiceLocator.Instrumentation.CreateInstrumentationWorker(options_, null).Run();
		}

		/// <summary>
		/// Deploys an iOS IPA file to an iOS device
		/// </summary>
		/// <param name="device">Name of the device</param>
		/// <param name="archivePath">Path to IPA file</param>
		/// <param name="appId">Id of the app in Info.plist, must match the one in the provisioning</param>
		public void DeployIosApp(string device, string archivePath, string appId)
		{
			InstrumentAndDeployIosApp(device, archivePath, appId, options: new InstrumentIpaOptions());
		}

		public void InstrumentAndDeployIosApp(string device, string archivePath, string appId, InstrumentIpaOptions options)
		{
			if (device == null) throw new ArgumentNullException("device");
			if (string.IsNullOrWhiteSpace(device)) throw new ArgumentException("Empty string not allowed", "device");

			if (archivePath == null) throw new ArgumentNullException("archivePath");
			if (string.IsNullOrWhiteSpace(archivePath)) throw new ArgumentException("Empty string now allowed", "archivePath");

			var device_ = RemoteServiceLocator.Service.GetByDisplayName(device.Trim());
			if (device_ == null)
			{
				throw new Exception(string.Format("Device with name '{0}' not found.", device));
			}
			if(device_.RemoteInfo.Platform.MobilePlatform != RemotePlatform.Ios) {
				throw new Exception(string.Format("Device with name '{0}' is not an 'iOS' device.",device));
			}

			if (FileSystem.IsRelativePath(archivePath) && !StringTools2.ContainsEnvironmentVariables(archivePath))
			{
				// We want to support using the project directory and not the Ranorex directory as current work directory. So we need to convert to an absolute path first because the remote service is guessing the current working directory is the Ranorex installation directory.
				archivePath = Path.Combine(Directory.GetCurrentDirectory(), archivePath);
			}

			var pathToInstrumentedIpa = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".ipa");
			if (options.Instrument)
			{
				var options_ = new IosOptions
				{
					DeviceName = device,
					AppId = appId,
					SkipInstrumentation = !options.Instrument,
					SkipDeployment = true,
					InputPath = archivePath,
					OutFile = pathToInstrumentedIpa,
					ExitOnSuspend = options.ExitOnSuspend,
					P12Path = options.KeyPath,
					EntitlementsPath = options.EntitlementsPath,
					ProvisionPath = options.ProvisionPath,
					Password = options.Password
				};

				RemoteServiceLocator.Instrumentation.CreateInstrumentationWorker(options_, null).Run();
				archivePath = pathToInstrumentedIpa;
			}
			
			try
			{
				device_.DeployApplication(archivePath, appId, null);
			}
			finally
			{
				if (options.Instrument)
				{
					try
					{
						File.Delete(pathToInstrumentedIpa);
					}
					catch (Exception e)
					{
						Host.logger.Info("Failed to delete instrumented IPA file '" + pathToInstrumentedIpa + "': " + e.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Closes the specified application.
		/// </summary>
		/// <param name="processId">The process id.</param>
		public void CloseApplication(int processId) {
			this.CloseApplication (processId, Duration.Zero);
		}

        /// <summary>
        /// Closes the specified application.
        /// </summary>
        /// <param name="processId">The process id.</param>
        /// <param name="gracePeriod">Grace period, in ms, that the Close mechanism will wait for the process's termination when requesting through 'close' action or killing via Kill().
        /// Using Duration.Zero means that the close action will not wait for the process to terminate.</param>
        /// <exception cref="ArgumentOutOfRangeException">gracePeriod is negative.</exception>
        /// <return><code>true</code> if the process is successfully terminated in the <code>gracePeriod</code> otherwise, returns <code>false</code>.</return>

        public bool CloseApplication(int processId, Duration gracePeriod)
        {
            if (Duration.ToMilliseconds(gracePeriod) < 0)
                throw new ArgumentOutOfRangeException("gracePeriod", " must not be negative.");
		    try {
		        GetApplicationForm( processId, gracePeriod).Close();
                return true;
            }
            catch( ElementNotFoundException) {
                if (Duration.ToMilliseconds(gracePeriod) == 0)
                    return false;
                KillApplication( processId);
                return false;
		}
		}

		/// <summary>
		/// Closes the application of the specified element.
		/// </summary>
		/// <param name="containedElement">The contained element.</param>
		public void CloseApplication(Ranorex.Core.Element containedElement) {
			this.CloseApplication (containedElement, Duration.Zero);
		}

        /// <summary>
        /// Closes the application of the specified element.
        /// </summary>
        /// <param name="containedElement">The contained element.</param>
        /// <param name="gracePeriod">Grace period, in ms, that the Close mechanism will wait for the process's termination when requesting through 'close' action or killing via Kill().
        /// Using Duration.Zero means that the close action will not wait for the process to terminate.</param>
        /// <exception cref="ArgumentOutOfRangeException">gracePeriod is negative.</exception>
        /// <return><code>true</code> if the process is successfully terminated in the <code>gracePeriod</code> otherwise, returns <code>false</code>.</return>
        public bool CloseApplication(Ranorex.Core.Element containedElement, Duration gracePeriod)
        {
            if (Duration.ToMilliseconds(gracePeriod) < 0)
                throw new ArgumentOutOfRangeException("gracePeriod", " must not be negative.");
            if (containedElement.Role == Role.Host)
                throw new ArgumentException("containedElement must not be the host element.");

            // search for the root element
            var uiRoot = containedElement;
			while (uiRoot.Parent.Role != Core.Role.Host) {
                uiRoot = uiRoot.Parent;
            }

            if (uiRoot.IsRemote) {
                return CloseMobileApp(uiRoot);
            }

            bool waitProcTerm = gracePeriod != Duration.Zero;
            var id = uiRoot["processid"];
            var procId = id != null && id is int ? (int)id : -1;

            bool isWebdocument;
            if ((isWebdocument = uiRoot.HasCapability("webdocument")) || uiRoot.Role == Role.Form)
            {
                // for browserwindows.. close the form and retrieve the processid from window handle
                var hwnd = uiRoot["handle"];
                if (hwnd != null)
                {
                    int processId;
                    Ranorex.Core.WinApi.Win32.GetWindowThreadProcessId((IntPtr)hwnd, out processId);
                    if (processId != 0)
                        procId = processId;
                }

                try
                {
                    uiRoot.InvokeAction("close");
                }
                catch (Exception)
				{
                    if (!waitProcTerm)
                        throw;
				}
            }
            else
            {
                // hook on other windows..
                if (procId == -1)
                    throw new RanorexException("Could not retrieve process ID for element '" + containedElement + "'.");
                CloseApplication((int)id);
            }
            // wait for kill completion
            if (procId != -1 && waitProcTerm)
            {
                PerfInterval interval = PerfInterval.Start();
                try
                {
                    if (isWebdocument) {
                        var startTime = System.DateTime.Now;
                        while (uiRoot.Valid && System.DateTime.Now - startTime < gracePeriod.TimeSpan) {
                            ThreadOps.TracedSleep(10);
                        }
                        if (!uiRoot.Valid) {
                            // The close of the webdocument happened in time
                            return true;
                        }

                        // 10ms timeout is already used up, -> lower gracePeriod
                        gracePeriod = new Duration(10);
                    }
                    
                    Process proc = null;
                    try { proc = Process.GetProcessById( procId); } catch { return true;}
                    if (!proc.WaitForExit( gracePeriod.Milliseconds)) {
                        try {
                            // if need, try killing the process manually
                            int pid = proc.Id;
                            proc.Kill();
                            WaitForProcRemoved(pid);
                            return false;
                        }
                        catch {
                            return false;
                        }
                    }
                }
                finally
                {
                    if (interval.ElapsedMs > 10)
                        PerfTracing.TraceMisc(interval, "wait-proc-close", "pid:" + procId);
                }
            }
            return true;
        }

        /// <summary>
        /// Closes all applications with the specified process name.
        /// </summary>
        /// <param name="processName">Name of the process.</param>
        public void CloseApplications(string processName) {
            Process[] processes;
            try {
                processes = Process.GetProcessesByName( processName);
            } catch( Exception) {
                return;
            }

			foreach (var p in processes) {
			    try {
			        GetApplicationForm( p, Duration.Zero).Close();
			    } catch( ElementNotFoundException) {
			    }
			}
		}

		/// <summary>
		/// Kills the application of the specified element.
		/// </summary>
		/// <param name="containedElement">The element.</param>
		public void KillApplication(Ranorex.Core.Element containedElement) {
			
			Ranorex.Core.Element uiRoot = containedElement;
			while (uiRoot.Parent.Role != Core.Role.Host) {
				uiRoot = uiRoot.Parent;
			}
			
			if (uiRoot.IsRemote) {
				CloseMobileApp(uiRoot);
				return;
			}

			// handle webdocument
			if (uiRoot.HasCapability ("webdocument")) {
				Form browser = uiRoot["browser"] as Form;
				if (browser != null)
					uiRoot = browser.Element;
			}

			// searching for the process with the id
			object pid = uiRoot ["processid"];
			if (pid is int == false) {
				throw new RanorexException ("Could not retrieve process ID for element '" + containedElement + "'.");
			}
			
			// use KillApplication with pid
			KillApplication((int)pid);
		}

		/// <summary>
		/// Kills the application with the specified process id.
		/// </summary>
		/// <param name="processId">The process id.</param>
		public void KillApplication(int processId) {
			Process process;
			try {
				process = Process.GetProcessById( processId);
			} catch(Exception e) {
				throw new RanorexException( "The process with id '" + processId + "' does not exist.", e);
			}

			var killPid = process.Id;
			if (!process.CloseMainWindow())
				process.Kill ();
			WaitForProcRemoved (killPid);
			if (!process.HasExited) {
				try {
					process.Kill ();
				} catch (InvalidOperationException) {
				}
				WaitForProcRemoved (killPid);
			}
		}

		/// <summary>
		/// Kills all applications with the specified process name.
		/// </summary>
		/// <param name="processName">Name of the process.</param>
		public void KillApplications(string processName) {
			Process[] processes;
			try {
				processes = Process.GetProcessesByName( processName);
			} catch( Exception) {
				return;
			}

			foreach( Process proc in processes) {
				if (proc.HasExited == false) {
					proc.Kill ();
					proc.WaitForExit (50);
				}
			}
		}


		/// <summary>
		/// This function is used to open a specified URL with the default internet browser.
		/// </summary>
		/// <param name="url">The URL that should be opened.</param>
		/// <returns>Returns the process id of the browser.</returns>
		/// <exception cref="Ranorex.RanorexException">Failed to open URL ' <paramref name="url"/>' with browser.</exception>
		public int OpenBrowser(string url) {
			return RunApplication(url);
		}

		/// <summary>
		/// Open the given URL in a specified browser.
		/// </summary>
		/// <param name="url">The URL that should be opened</param>
		/// <param name="browserName">The name of the browser ("IE", "FireFox", "Chrome"
		/// or any other, which will be cast to executable names)</param>
		/// <returns>Returns the process id of the browser</returns>
		/// <exception cref="Ranorex.RanorexException">Failed to open URL ' <paramref name="url"/>' with browser ' <paramref name="browserName"/> '.</exception>
		public int OpenBrowser(string url, string browserName) {
			return OpenBrowser( url, browserName, false, false);
		}

		/// <summary>
		/// Open the given URL in a specified browser.
		/// </summary>
		/// <param name="url">The URL that should be opened</param>
		/// <param name="browserName">The name of the browser ("IE", "FireFox", "Chrome"
		/// or any other, which will be cast to executable names)</param>
		/// <param name="killExisting">if true, the specified browser gets killed
		/// before the new instance is deployed.</param>
		/// <exception cref="Ranorex.RanorexException">
		/// Thrown when any error occurred that results in not opening the URL with the specified browser
		/// </exception>
		/// <returns>Returns the process id of the browser</returns>
		public int OpenBrowser(string url, string browserName, bool killExisting) {
			return OpenBrowser (url, browserName, killExisting, false);
		}

		/// <summary>
		/// Open the given URL in a specified browser.
		/// </summary>
		/// <param name="url">The URL that should be opened</param>
		/// <param name="browserName">The name of the browser ("IE", "FireFox", "Chrome"
		/// or any other, which will be cast to executable names)</param>
		/// <param name="killExisting">if true, the specified browser gets killed
		/// before the new instance is deployed.</param>
		/// <param name="maximized">If true the browser will be maximized</param>
		/// <exception cref="Ranorex.RanorexException">
		/// Thrown when any error occurred that results in not opening the URL with the specified browser
		/// </exception>
		/// <returns>Returns the process id of the browser</returns>
		public int OpenBrowser(string url, string browserName, bool killExisting, bool maximized) {
			return this.OpenBrowser(url, browserName, string.Empty, killExisting, maximized);
		}
	
		/// <summary>
		/// Opens a specific browser with the specified url
		/// </summary>
		/// <param name="url">url</param>
		/// <param name="browserName">name of the browser</param>
		/// <param name="browserArgs">arguments for the command line</param>
		/// <param name="killExisting">true to kill the existing browser</param>
		/// <param name="maximized">true to start the window maximized</param>
		/// <returns></returns>
		public int OpenBrowser(string url, string browserName, string browserArgs, bool killExisting, bool maximized)
		{
			return OpenBrowser(url, browserName, browserArgs, killExisting, maximized, false, false, false, false, false);
		}

		/// <summary>
		/// Opens a specific browser with the specified url
		/// </summary>
		/// <param name="url">url</param>
		/// <param name="browserName">name of the browser</param>
		/// <param name="browserArgs">arguments for the command line</param>
		/// <param name="killExisting">true to kill the existing browser</param>
		/// <param name="maximized">true to start the window maximized</param>
		/// <param name="clearCache">true to clean the cache</param>
		/// <param name="incognitoMode">run browser in incognito mode</param>
		/// <param name="clearCookies">Clears the cookies for all users</param>
		/// <returns></returns>
		public int OpenBrowser(string url, string browserName, string browserArgs, bool killExisting, bool maximized, bool clearCache, bool incognitoMode, bool clearCookies)
		{
			return this.OpenBrowser(url, browserName, browserArgs, killExisting, maximized, clearCache, false, false, incognitoMode, clearCookies, true);
		}

        /// <summary>
        /// Opens a specific browser with the specified url
        /// </summary>
        /// <param name="url">url</param>
        /// <param name="browserName">name of the browser</param>
        /// <param name="browserArgs">arguments for the command line</param>
        /// <param name="killExisting">true to kill the existing browser</param>
        /// <param name="maximized">true to start the window maximized</param>
        /// <param name="clearCache">true to clean the cache</param>
        /// <param name="incognitoMode">run browser in incognito mode</param>
        /// <param name="clearCookies">Clears the cookies for all users</param>
        /// <param name="instrument">Defines if browser and application are instrumented, default true</param>
        /// <returns></returns>
        public int OpenBrowser(string url, string browserName, string browserArgs, bool killExisting, bool maximized, bool clearCache, bool incognitoMode, bool clearCookies, bool instrument)
		{
			try {
				var browser = Browser.Create(browserName);

				// add clear cache functionality
				browser.KillExistingBrowser = killExisting || clearCache;

				// run maximized window
				browser.RunMaximized = maximized;

				// set clear cache option clear the browser cache.
				browser.ClearCache = clearCache;

				// set clear code cache option clear the browser code cache.
				browser.ClearCodeCache = false;

				// set clear service worker option to clear the browser service worker.
				browser.ClearServiceWorker = false;

                // set incognito mode: does not load from cache and the new session will be a fresh one
                browser.IncognitoMode = incognitoMode;

				// set clear cookies
				browser.ClearCookies = clearCookies;

                // set instrumentation
                browser.InstrumentBrowser = instrument;

                // opera can not clean cache before starting
                browser.OnOperationNotSupported = msg => Host.logger.Debug(() => msg);

				// start the browser
				return browser.Start(url, browserArgs);
			} catch (Exception e) {
				throw new RanorexException("Failed to open URL '" + url + "' with browser " + browserName + ".", e);
			}
		}

		/// <summary>
		/// Opens a specific browser with the specified url
		/// </summary>
		/// <param name="url">url</param>
		/// <param name="browserName">name of the browser</param>
		/// <param name="browserArgs">arguments for the command line</param>
		/// <param name="killExisting">true to kill the existing browser</param>
		/// <param name="maximized">true to start the window maximized</param>
		/// <param name="clearCache">true to clean the cache</param>
		/// <param name="clearCodeCache">true to clean the code cache</param>
		/// <param name="clearServiceWorker">true to clean the service worker</param>
		/// <param name="incognitoMode">run browser in incognito mode</param>
		/// <param name="clearCookies">Clears the cookies for all users</param>
		/// <returns></returns>
		public int OpenBrowser(string url, string browserName, string browserArgs, bool killExisting, bool maximized, bool clearCache, bool clearCodeCache, bool clearServiceWorker, bool incognitoMode, bool clearCookies)
		{
			return this.OpenBrowser(url, browserName, browserArgs, killExisting, maximized, clearCache, clearCodeCache, clearServiceWorker, incognitoMode, clearCookies, true);
		}

        /// <summary>
        /// Opens a specific browser with the specified url
        /// </summary>
        /// <param name="url">url</param>
        /// <param name="browserName">name of the browser</param>
        /// <param name="browserArgs">arguments for the command line</param>
        /// <param name="killExisting">true to kill the existing browser</param>
        /// <param name="maximized">true to start the window maximized</param>
        /// <param name="clearCache">true to clean the cache</param>
        /// <param name="clearCodeCache">true to clean the code cache</param>
        /// <param name="clearServiceWorker">true to clean the service worker</param>
        /// <param name="incognitoMode">run browser in incognito mode</param>
        /// <param name="clearCookies">Clears the cookies for all users</param>
        /// <returns></returns>
		/// <param name="instrument">Defines if browser and application are instrumented, default true</param>
		public int OpenBrowser(string url, string browserName, string browserArgs, bool killExisting, bool maximized, bool clearCache, bool clearCodeCache, bool clearServiceWorker, bool incognitoMode, bool clearCookies, bool instrument)
		{
			try {
				var browser = Browser.Create(browserName);

				// add clear cache functionality
				browser.KillExistingBrowser = killExisting || clearCache;

				// run maximized window
				browser.RunMaximized = maximized;

				// set clear cache option clear the browser cache.
				browser.ClearCache = clearCache;

				// set clear code cache option clear the browser code cache.
				browser.ClearCodeCache = clearCodeCache;

				// set clear service worker option to clear the browser service worker.
				browser.ClearServiceWorker = clearServiceWorker;

				// set incognito mode
				browser.IncognitoMode = incognitoMode;

				// set clear cookies
				browser.ClearCookies = clearCookies;
                
                // set instrumentation
                browser.InstrumentBrowser = instrument;

				// opera can not clean cache before starting
				browser.OnOperationNotSupported = msg => Host.logger.Debug(() => msg);

				// start the browser
				return browser.Start(url, browserArgs);
			} catch (Exception e) {
				throw new RanorexException("Failed to open URL '" + url + "' with browser " + browserName + ".", e);
			}
		}

		/// <summary>
		/// Clear the cache of the specified browser.
		/// </summary>
		/// <param name="browserName">
		/// The name of the browser ("IE", "Firefox", "Chrome" or any other, which will be cast to executable names)
		/// </param>
		///  <exception cref="Ranorex.RanorexException">Failed to clear cache for browser ' <paramref name="browserName"/> '.</exception>
		public void ClearBrowserCache(string browserName) {
			this.ClearBrowserCache( browserName, null);
		}


		/// <summary>
		/// Clear the cache of the specified browser profile.
		/// </summary>
		/// <param name="browserName">
		/// The name of the browser ("IE", "Firefox", "Chrome" or any other, which will be cast to executable names)
		/// </param>
		/// <param name="userProfile">
		/// The name of the user profile. Can be used for Firefox only (for now).
		/// </param>
		/// <exception cref="Ranorex.RanorexException">Failed to clear cache for browser ' <paramref name="browserName"/> '.</exception>
		public void ClearBrowserCache(string browserName, string userProfile) {
			try {
				var browser = Browser.Create(browserName);

				// set profile
				browser.UserProfile = userProfile;

				// set clear cache
				browser.ClearCache = true;

				// opera can not clean cache before starting
				browser.OnOperationNotSupported = msg => { throw new NotSupportedException(msg); };

				// prepare (but do not start) a browser
				browser.Prepare();
			}
			catch (Exception e) {
				throw new RanorexException(string.Format("Failed to clear cache for browser {0}", browserName), e);
			}
		}

		/// <summary>
		/// Clear the cookies of the specified browser.
		/// </summary>
		/// <param name="browserName">
		/// The name of the browser ("IE", "Firefox", "Chrome" or any other, which will be cast to executable names)
		/// </param>
		/// <exception cref="Ranorex.RanorexException">
		/// Failed to clear cookies for browser ' <paramref name="browserName"/> '.
		/// </exception>
		public void ClearBrowserCookies(string browserName) {
			this.ClearBrowserCookies( browserName, null);
		}


		/// <summary>
		/// Clear the cookies of the specified browser profile.
		/// </summary>
		/// <param name="browserName">
		/// The name of the browser ("IE", "Firefox", "Chrome" or any other, which will be cast to executable names)
		/// </param>
		/// <param name="userProfile">
		/// The name of the user profile. Can be used for Chrome only (for now).
		/// </param>
		/// <exception cref="Ranorex.RanorexException">Failed to clear cookies for browser ' <paramref name="browserName"/> '.</exception>
		public void ClearBrowserCookies(string browserName, string userProfile) {
			try {
				var browser = Browser.Create(browserName);

				// set profile
				browser.UserProfile = userProfile;

				// set clear cookies
				browser.ClearCookies = true;

				// opera can not clean cache before starting
				browser.OnOperationNotSupported = msg => { throw new NotSupportedException(msg); };

				// prepare (but do not start) a browser
				browser.Prepare();
			}
			catch (Exception e) {
				throw new RanorexException(string.Format("Failed to clear cookies for browser {0}", browserName), e);
			}
		}

		/// <summary>
		/// Closes a specific browser by name.
		/// </summary>
		/// <param name="browserName">The name of the browser.</param>
		/// <returns><c>true</c> if the main browser window has been closed; otherwise, <c>false</c>.</returns>
		public bool CloseBrowser(string browserName) {
			try {
				var mainProc = Process
					.GetProcessesByName(browserName)
					.Where(p=> !string.IsNullOrEmpty(p.MainWindowTitle))
					.FirstOrDefault();

				return mainProc != null && mainProc.CloseMainWindow();
			}
			catch (Exception) {
				return false;
			}
		}

		/// <summary>
		/// Kills a specific browser by name.
		/// </summary>
		/// <param name="browserName">The name of the browser.</param>
		public void KillBrowser(string browserName) {

			//Map the Browser names on the processnames
			browserName = browserName.ToLowerInvariant();
			if( browserName == "ie")
				browserName = "iexplore";
			else if( browserName == "edge") {
				try {
					var doms = Find( RxPath.Parse( "/dom[@browserversion='Microsoft Edge']"));
					if( doms.Count > 0) {
						for( int i = 0; i < doms.Count - 1; i++)
							doms[ i].InvokeAction( "close");
						var form = doms[ doms.Count - 1]["browser"] as Form;
						if( form != null) {
							form.Close();
							Delay.Seconds( 1);
							return;
						}
					}
				} catch {}
				browserName = "MicrosoftEdge";
			} else if (browserName == "edgechromium")
				browserName = "msedge";

			if (!CloseBrowser(browserName))
				KillApplications(browserName);
		}

		public IDevToolsSession GetDevToolsSession()
		{
			throw new NotSupportedException("Devtools session is not supported by local host");
		}

		#region Nested type: ProcessWaitHandle
		private class ProcessWaitHandle : System.Threading.WaitHandle {
			public ProcessWaitHandle( SafeWaitHandle procHandle) {
				this.SafeWaitHandle = procHandle;
			}
		}
		#endregion

		#region Nested type: DeploymentModes
		/// <summary>
		/// Specifies different media for installing the project.
		/// </summary>
		public enum DeploymentModes
		{
			/// <summary>
			/// Device/Emulator will be deployed with Ranorex agent over a WLAN connection. You may use this mode for remote testing.
			/// </summary>
			WiFi,
			/// <summary>
			/// Device/Emulator will be deployed with Ranorex agent over an USB connection.
			/// </summary>
			Usb,
			/// <summary>
			/// The project or archive won't be deployed to the device/emulator.
			/// This option is useful if the app is testable as soon as it is compiled or the app is already installed on the device.
			/// </summary>
			NoDeploy,
			/// <summary>
			/// Detects an USB connection of the device and uses it for installation. If no USB connection is found, WiFi is used.
			/// </summary>
			Auto
		}
		#endregion

		#region private methods
		/// <summary>
		/// Internal method to execute windows app activation.
		/// Will use the client process' user token if we are not on desktop and the runapp test!
		/// </summary>
		/// <param name="appId">The windows app id</param>
		/// <param name="appFamilyName">The app family name</param>
		/// <param name="timeout">Activation timeout</param>
		/// <param name="arguments">The app args</param>
		/// <returns>The windows process id</returns>
		static int? ActivateWindowsAppInternal(String appId, String appFamilyName, Duration timeout, string arguments)
		{
			int? pid = null;
			if (timeout == null) timeout = Duration.Zero;
			try
			{
				var appUserModelId = appFamilyName + "!" + appId;
				logger.Trace(() => "Activating windows app '" + appUserModelId + "' with " + timeout?.ToString() + " timeout and args '" + arguments + "'...");

				string appLauncherPath = Paths.GetAppLauncherPath();

				// Build the commandline for the app launcher
				// The first arguments are mandatory, the last n arguments are optional arguments we pass to the app
				var cmdline = "\"" + appLauncherPath + "\" " + appUserModelId + " " + timeout.Milliseconds;
				if (!String.IsNullOrEmpty(arguments))
				{
					cmdline += " " + arguments;
				}

				// assume we run under runas and the launcher runs under runas, thus the exit code of the launcher indicates errors
				int ret;
				SafeWaitHandle phProcess;
				SafeFileHandle rPipeHandle, wPipeHandle;
				ret = Ranorex.Core.WinApi.Win32.RunProcessWithNormalUserIntegrityLevel(appLauncherPath, cmdline, out phProcess, out rPipeHandle, out wPipeHandle);
				using (phProcess)
				using( rPipeHandle)
				{
					using (wPipeHandle)
					{
						if (ret != 0)
							throw new Win32Exception(ret);
					}

					if (!rPipeHandle.IsInvalid)
					{
						// read out launched app PID
						pid = GetProcessIdFromStdOut(rPipeHandle);
					}
					else
						logger.Error(() => nameof(ActivateWindowsAppInternal) + ": StdOut handle is invalid.");

					// wait for launch completion
					if (timeout != Duration.Zero) {
						using (var avHandle = new ProcessWaitHandle(phProcess)) {
							avHandle.WaitOne();

							ret = Ranorex.Core.WinApi.Win32.GetExitCodeProcess(phProcess);
							if (ret != 0)
								throw new Ranorex.Core.RanorexCoreException(Ranorex.Core.Util.APP_LAUNCHER_NAME + $" failed to activate the app. Exitcode: {ret}");
						}
					}
				}
				logger.Trace(() => "Windows app '" + appUserModelId + "' activated successfully.");

				return pid;
			}
			catch (Exception e)
			{
				throw new RanorexException("Failed to activate Windows app '" + appId
					+ "' from app family '" + appFamilyName + "'.", e);
			}
		}

		private static int? GetProcessIdFromStdOut(SafeFileHandle rPipeHandle)
		{
			var stdOuts = new List<string>();
			try
			{
				using (var sr = new StreamReader(new FileStream(rPipeHandle, FileAccess.Read), Console.OutputEncoding))
				{
					while (sr.Peek() > -1)
					{
						stdOuts.Add(sr.ReadLine());
					}
				}
			}
			catch (Exception ex)
			{
				logger.Error(() => nameof(GetProcessIdFromStdOut) + ": Could not get process id from StdOut: " + ex);
				return null;
			}
			// Try read launched PID from stdout

			int pid;
			if (int.TryParse(stdOuts
					.FirstOrDefault(o => o.StartsWith("Application launched with process ID: ", StringComparison.Ordinal))?
					.Substring("Application launched with process ID: ".Length),
				out pid))
			{
				return new Nullable<int>(pid);
			}

			return null;
		}
		
		private static bool CloseMobileApp(Element mobileElement) {
			try {
				mobileElement.InvokeAction( "CloseApplication");
				return true;
			} catch( Exception exc) {
				logger.Warn(() => "Invoking CloseApplication failed. " + exc);
				return false;
			}
		}

		private static void WaitForProcRemoved(int pid) {
			try {
				var startWait = System.DateTime.Now;
				while (Process.GetProcessById (pid) != null && System.DateTime.Now - startWait < new TimeSpan (0, 0, 2))
					ThreadOps.TracedSleep (1);
			} catch(Exception) {

			}
		}

		private static AndroidOptions.DeploymentModes ToDeployMode(DeploymentModes deployMode)
		{
			switch (deployMode)
			{
				case DeploymentModes.Auto:
					return AndroidOptions.DeploymentModes.Auto;
				case DeploymentModes.NoDeploy:
					return AndroidOptions.DeploymentModes.NoDeploy;
				case DeploymentModes.Usb:
					return AndroidOptions.DeploymentModes.Usb;
				case DeploymentModes.WiFi:
					return AndroidOptions.DeploymentModes.WiFi;
				default:
					return AndroidOptions.DeploymentModes.Auto;
			}
		}
		#endregion
	}
}
