/*
 * Turns the ApplicationStatus remote call into an app-status report for a device. One static
 * contract describes three required arguments, appName, port and status, and both entry points
 * check incoming arguments against it before reading them. TryGetMethod parses a raw XML-RPC call
 * into an AppSatusChangedMethod value. Execute forwards already converted arguments to
 * MobileDevice.AppStatusChanged.
 */
namespace Ranorex.Plugin.Mobile.Device.RequestHandlers
{
    using Ranorex.Core.Remoting;
    using Ranorex.Plugin.Mobile.XmlRpc;

    /// <summary>
    /// ApplicationStatus event handler
    /// </summary>
    internal sealed class AppStatusChangedHandler : RequestEventHandlerBase
    {
        public const string ActionName = "ApplicationStatus";

        public const string StatusPause = "pause";

        public const string StatusStarted = "started";

        /// <summary>
        /// Shared by all instances; Arg0, Arg1 and Arg2 map to appName, port and status in the
        /// order the entries are passed to the constructor below.
        /// </summary>
        private static readonly ParamsContract<string, int, string> contract;

        static AppStatusChangedHandler()
        {
            var name = new ParamsContractEntry<string> { ArgumentName = "appName", Required = true };
            var port = new ParamsContractEntry<int> { ArgumentName = "port", Required = true };
            var state = new ParamsContractEntry<string> { ArgumentName = "status", Required = true };

            contract = new ParamsContract<string, int, string>(name, port, state);
        }

        public static AppSatusChangedMethod TryGetMethod(MethodCall mc)
        {
            // The method name must match exactly, including case; any other call yields null
            // rather than an exception.
            if (mc.MethodName.Equals(ActionName))
            {
                var args = XmlRpcSerializer.XmlRpcParametersToObjectArray(mc.Parameters);
                contract.Validate(args);

                return new AppSatusChangedMethod(contract.Arg0(args), contract.Arg1(args), contract.Arg2(args));
            }

            return null;
        }

        public override void Execute(MobileDevice device, params object[] arguments)
        {
            contract.Validate(arguments);

            var appName = contract.Arg0(arguments);
            var port = contract.Arg1(arguments);
            var status = contract.Arg2(arguments);

            device.AppStatusChanged(appName, port, status);
        }

        /// <summary>
        /// Read-only carrier of the three parsed arguments; the private setters mean values come
        /// only from the constructor.
        /// </summary>
        public class AppSatusChangedMethod
        {
            public AppSatusChangedMethod(string appName, int port, string status)
            {
                this.AppName = appName;
                this.Status = status;
                this.Port = port;
            }

            public string AppName { get; private set; }

            public string Status { get; private set; }

            public int Port { get; private set; }
        }
    }
}
