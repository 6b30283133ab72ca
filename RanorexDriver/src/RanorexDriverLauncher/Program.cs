/*
 * Starts the driver as a tray application that hosts an HTTP server. Main holds a named mutex,
 * ends an earlier process of the same name if the mutex already existed, and passes a
 * ServerEventManager to MainInternal. MainInternal reads the config, builds the server and sets up
 * the STA thread and the Ranorex environment; only if that succeeds does it start listening and
 * run the tray context. SetupServer builds one WebApp pipeline with RequestMonitor on both sides
 * of the WebApiRouter handler, and registers the controller and services. The static fields
 * globalConfig, context and server are shared with StartServer and StopServer, which the tray menu
 * reaches through the event manager.
 */
using Ranorex;
using Ranorex.Core.Resolver;
using RanorexDriver;
using RanorexDriver.Interfaces;
using RanorexDriver.Model;
using RanorexDriver.Server;
using RanorexDriverLauncher.Utils;
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using Ranorex.SharedWeb.ObroNix;
using Ranorex.SharedWeb.ObroNix.Container;
using Ranorex.SharedWeb.ObroNix.Http;
using Ranorex.SharedWeb.ObroNix.Web;
using Ranorex.SharedWeb.ObroNix.Web.WebApi;
using Ranorex.SharedWeb.ObroNix.Http.WS;

namespace RanorexDriverLauncher
{
    static class Program
    {
        /// <summary>
        /// Read by RequestMonitor for DebugHttp on every request and response, and replaced by
        /// StartServer on a restart.
        /// </summary>
        private static RanorexDriverLauncher.Utils.DriverConfig globalConfig;
        /// <summary>
        /// Set in MainInternal just before Application.Run; StartServer dereferences it, so a
        /// restart works only once the tray context exists.
        /// </summary>
        private static StaApplicationContext context;
        /// <summary>
        /// Reassigned by SetupServer and by StartServer; StartServer and StopServer lock on the
        /// current instance.
        /// </summary>
        private static Ranorex.SharedWeb.ObroNix.Http.HttpServer server;
        /// <summary>
        /// Listed twice in the location pipeline, before and after the router handler, so the same
        /// instance acts as request filter and response filter. It logs traffic to the console when
        /// DebugHttp is set, and for every request it lets UserAgentService read the version and
        /// element id from it.
        /// </summary>
        private class RequestMonitor : IHttpRequestFilter, IHttpResponseFilter
        {
            /// <remarks>
            /// <para>You can modify the request and return it using this interface.</para>
            /// </remarks>
            public HttpRequest Filter(WebApp webApp, HttpRequest request, string relativeUri)
            {
                if (globalConfig.DebugHttp)
                {
                    Console.WriteLine("[debug:http:request] " +
                        request.Method.ToString().ToUpper() +
                        " " + request.LocalUrlRaw);
                    // A null ContentType counts as empty, so the prefix test fails instead of
                    // throwing; a value such as 'application/json; charset=utf-8' still matches.
                    if ((request.ContentType ?? "").StartsWith(MimeTypes.ApplicationJson, StringComparison.OrdinalIgnoreCase))
                    {
                        Console.WriteLine("[debug:http:requestbody] " + request.GetContentString());
                    }
                }
                // UserAgentService is registered by SetupServer, which runs before the server
                // starts, so it is present for every request.
                var uaService = ServiceContainer.Get<UserAgentService>();
                uaService.SetVersion(request);
                uaService.SetElementIdFromURI(request);
                return request;
            }

            /// <remarks>
            /// <para>You can modify the response and return it using this interface.</para>
            /// </remarks>
            public HttpResponse Filter(WebApp webApp, HttpResponse response, string relativeUri)
            {
                if (globalConfig.DebugHttp)
                {
                    // The status is cast to int, so the numeric code such as 404 is printed
                    // instead of the enum name.
                    Console.WriteLine($"[debug:http:response] Status: {(int)response.Status}");
                    if ((response.ContentType ?? "").StartsWith(MimeTypes.ApplicationJson, StringComparison.OrdinalIgnoreCase))
                    {
                        Console.WriteLine("[debug:http:responsebody] " + response.GetContentString());
                    }
                }
                return response;
            }
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            ServerEventManager serverEvents = new ServerEventManager();

            // The handlers are attached before anything else, so the tray menu's Restart and Exit
            // items reach StartServer and StopServer.
            serverEvents.StartServerEvent += new ServerEventManager.ServerStartEvent(StartServer);
            serverEvents.StopServerEvent += new ServerEventManager.ServerStopEvent(StopServer);
            bool createdNew;

            // The mutex name is a GUID string; createdNew is false when a mutex with that name
            // already exists.
            string guid = Assembly.GetExecutingAssembly().GetType().GUID.ToString();
            using (Mutex mutex = new Mutex(false, guid, out createdNew))
            {
                if (createdNew == false)
                {
                    // An earlier instance found through the mutex is ended before this one
                    // continues.
                    KillExistingInstance();
                }
                // Ranorex doesn't use those methods if environment variable
                // for Ranorex bin path is set.
                // As environment variables can change while an application is
                // running, we cannot rely on expressions like
                // typeof(Ranorex.Core.Config).Assembly.CodeBase
                // always returning the Ranorex bin folder.
                if (String.IsNullOrWhiteSpace(Environment.GetEnvironmentVariable("RANOREX_BIN_PATH"))
                    && System.IO.Directory.Exists(@"C:\Work\Ranorex\Repos\Ranorex\bin\debug"))
                {
                    // The variable is set only when it is empty and the folder exists, so an
                    // explicit value is never overridden.
                    Environment.SetEnvironmentVariable("RANOREX_BIN_PATH", @"C:\Work\Ranorex\Repos\Ranorex\bin\debug");
                }
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                AssemblyLoader.Initialize();

                // MainInternal runs inside the using block, so the mutex stays held for the whole
                // life of the application.
                MainInternal(serverEvents);
            }
        }

        private static string GetRxVer()
        {
            // Reads the informational version attribute of the assembly that defines
            // Ranorex.Core.ElementEngine; the banner and the server header both use it.
            return (Assembly.GetAssembly(typeof(Ranorex.Core.ElementEngine)).GetCustomAttribute(typeof(AssemblyInformationalVersionAttribute)) as AssemblyInformationalVersionAttribute).InformationalVersion;
        }

        public static void MainInternal(ServerEventManager serverEvents)
        {
            // IsConfigFileCreated writes a default file when none exists and always returns true,
            // so Configure always reads a file here.
            globalConfig = Configure();
            
            // The server is built here but not started; it starts listening only after the Ranorex
            // environment is set up.
            server = SetupServer(globalConfig);
            
            Console.WriteLine($"Ranorex Driver (Ranorex {GetRxVer()})");
            Console.WriteLine();
            Console.WriteLine($"Note: use '-port=<port>' and '-address=<ip>' to change listening IP/port");
            Console.WriteLine($"Note: use '-debug=http' for dumping requests/responses to stdout");
            Console.WriteLine();
            Console.WriteLine($"Setting up Ranorex environment..");

            // Sta must be initialised before Sta.Call, which runs the Ranorex setup on that
            // thread.
            RanorexDriver.Sta.Initialize();
            bool valid = false;

            try
            {
                // Any exception from the setup leaves valid false, prints the error and skips the
                // server start completely.
                RanorexDriver.Sta.Call(() =>
                {
                    RanorexDriver.RanorexEnv.Setup(
                        RanorexEnv.DefaultActiveFlavors, new[] { "calc" });
                });
                valid = true;
            }
            catch (Exception e)
            {
                Console.WriteLine($"{e}");
                Console.WriteLine("RanorexDriver failed to initialize (e.g. no valid " +
                                  "license). The server will not start.");
            }

            if (valid)
            {
                Console.WriteLine($"Starting server..");
                server.Start();

                Console.WriteLine($"Listening on http://{globalConfig.LocalAddress}:{globalConfig.LocalPort}/");
                Console.WriteLine("Press ENTER to quit");
                // Blocks on console input; the tray context is created only after ENTER is
                // pressed.
                Console.ReadLine();

                try
                {
                    context = new StaApplicationContext(globalConfig, serverEvents);
                    // Application.Run pumps messages until Application.Exit, which the tray's Exit
                    // item calls after stopping the server.
                    Application.Run(context);
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message, "Error");
                }
                serverEvents.StartServerEvent += new ServerEventManager.ServerStartEvent(StartServer);
                serverEvents.StopServerEvent += new ServerEventManager.ServerStopEvent(StopServer);
                // After the message loop ends, the server is stopped and the STA thread is
                // disposed, in that order.
                server.Stop();

                RanorexDriver.Sta.Dispose();
            }
        }
        public static void StartServer()
        {

            // Does nothing until MainInternal has built the first server. Otherwise it rereads the
            // config, passes it to the tray view and builds and starts a new server, so address or
            // port changes in the file take effect on restart.
            if (server != null)
            {
                lock (server)
                {
                    globalConfig = Configure();
                    context.ApplyConfig(globalConfig);
                    server = SetupServer(globalConfig);
                    server.Start();
                }
            }
        }
        public static void StopServer()
        {
            // Stops the current server under the same lock StartServer uses; with no server yet it
            // does nothing.
            if (server != null)
            {
                lock (server)
                {
                    server.Stop();
                }
            }

        }
        /// <summary>
        /// Ends the first other process whose name matches this one's and then stops searching;
        /// Main calls it when the mutex already existed.
        /// </summary>
        public static void KillExistingInstance()
        {
            foreach (Process p in Process.GetProcesses())
            {
                if (p.ProcessName.Equals(Process.GetCurrentProcess().ProcessName) && p.Id != Process.GetCurrentProcess().Id)
                {
                    p.Kill();
                    break;
                }
            }
        }

        private static HttpServer SetupServer(DriverConfig config)
        {
            // The web app has no authenticator, session store or web base directory, and error
            // stack traces are enabled.
            var webApp = new WebApp("ranorexdriver",
                userAuthenticator: null,
                sessionStore: null,
                settings: new WebAppSettings
                {
                    WebBaseDirectory = null, ShowErrorStackTrace = true
                });
            
            var wh = new WebApiRouter();
            var rm = new RequestMonitor();

            // The location registered with '*' and '/' runs this ordered list, which places
            // RequestMonitor before and after the router handler.
            webApp.AddLocation("*", "/", new IWebProcessing[]{
                new PageContentHandler(),  // null request handler (not used)
                rm,
                wh.Handler,
                rm,
            });

            // One controller instance serves both the standard WebDriver routes and the Ranorex
            // extension routes.
            var driverController = new WebDriverController();
            wh.Register<IWebDriver>(driverController);
            wh.Register<IRxWebDriver>(driverController);
            // These services are registered on every call, so a restart through StartServer
            // registers new instances again.
            ServiceContainer.Register<ISessionManager>(new WebDriverSessionManager());
            ServiceContainer.Register<IWebDriverImplFactory>(new WebDriverImplFactory(s => new RanorexDriverImpl(s)));
            ServiceContainer.Register<UserAgentService>(new UserAgentService());

            // LocalAddress must parse as an IP address; IPAddress.Parse throws a FormatException
            // otherwise.
            server = new Ranorex.SharedWeb.ObroNix.Http.HttpServer(System.Net.IPAddress.Parse(config.LocalAddress), config.LocalPort);
            
            // The Server response field is 'RanorexDriver/' followed by the Ranorex informational
            // version.
            server.Settings.ServerField = $"RanorexDriver/{GetRxVer()}";
            server.RequestHandler = webApp;
            // The static server field is also assigned above, so the caller's value and the field
            // are the same instance.
            return server;
        }

        /// <summary>
        /// Reads address and port from the config file, then lets 'address' and 'port' command-line
        /// values replace them; for example, a file port of 7993 with a command-line port of 8080
        /// gives 8080.
        /// </summary>
        private static DriverConfig Configure()
        {
            // This local hides the static field of the same name; the result reaches the static
            // field only through the caller's assignment.
            DriverConfig globalConfig = null;
            if (DictionaryUtils.IsConfigFileCreated())
            {
                globalConfig = DictionaryUtils.ReadConfigFile();
            }
            var commandLine = CommandLine.EnvironmentCommandLine;
            // Take config port/address if available 
            if (globalConfig != null)
            {
                globalConfig.LocalAddress = commandLine.GetOrDefault<string>("address", globalConfig.LocalAddress);
                globalConfig.LocalPort = commandLine.GetOrDefault<int>("port", globalConfig.LocalPort);
            }

            return globalConfig;
        }
    }
}
