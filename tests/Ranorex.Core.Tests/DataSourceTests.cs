/*
 * Checks the data cache over a simple connector and over the devices source, and the ambiguity
 * rule for module variable names. The devices test registers a remote endpoint service built from
 * a RealProxy that answers each interface call by member name. It registers null again in finally,
 * so later tests do not see that service.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Ranorex.Core.Data;
using Ranorex.Core.Remoting;
using Xunit;

namespace Ranorex.Core.Tests
{
    public class DataSourceTests
    {
        [Fact]
        public void StoreAfterOnlyTheColumnsWereLoadedKeepsTheRows()
        {
            // The connector has one column and two rows, and reading Columns is the only access
            // before the stores.
            var connector = new SimpleDataConnector("data", new[] { "Name" }, new[] { new[] { "a" }, new[] { "b" } });
            var cache = new DataCache(connector);
            Assert.Single(cache.Columns);

            // The second Store runs after a ClearCache, when only the columns had been read. A
            // fresh cache over the same connector must still see both rows.
            cache.Store();
            cache.ClearCache();
            cache.Store();

            Assert.Equal(2, new DataCache(connector).Rows.Count);
        }

        [Fact]
        public void DevicesDataSourceListsOnlyTheIncludedPlatforms()
        {
            var endpoints = new List<Remoting.IRemoteEndpoint>
            {
                Endpoint("Pixel", RemotePlatform.Android),
                Endpoint("iPhone", RemotePlatform.Ios),
                Endpoint("Galaxy", RemotePlatform.Android)
            };
            // Only the AllKnownEndpoints getter is answered; every other call on the service
            // returns null.
            RemoteServiceLocator.Register(Answering<IRemoteEndpointService>.Create(name => name == "get_AllKnownEndpoints" ? endpoints : null));
            try
            {
                // Of the three endpoints only Pixel may remain as a row: the iOS device and
                // Galaxy, which is named in the list, are both left out.
                var rows = new DataCache(new DevicesDataSource("devices", true, false, new List<string> { "Galaxy" })).Rows;

                Assert.Equal("Pixel", Assert.Single(rows)["Device Name"]);
            }
            finally
            {
                RemoteServiceLocator.Register(null);
            }
        }

        [Fact]
        public void VariablesOfOneModuleAreNotAmbiguousButAnotherInstanceOfItIs()
        {
            var x = new ModuleVarItem("x", "id-x", "module", "Login", "Login.cs", "Login");
            var y = new ModuleVarItem("y", "id-y", "module", "Login", "Login.cs", "Login");
            var otherInstanceOfX = new ModuleVarItem("x", "id-x2", "module2", "Login", "Login.cs", "Login");

            // x and y belong to one module instance, "module", so x is not ambiguous. An instance
            // "module2" of the same Login module with its own variable x makes the name ambiguous.
            Assert.False(new ModuleVarItemList { x, y }.IsAmbiguousModuleVariableName(x));
            Assert.True(new ModuleVarItemList { otherInstanceOfX, y }.IsAmbiguousModuleVariableName(x));
        }

        static Remoting.IRemoteEndpoint Endpoint(string displayName, RemotePlatform platform)
        {
            // The information proxy answers DisplayName with the given name and every other member
            // with the platform object.
            var platformInfo = Platform.FromRemotePlatfrom(platform);
            var info = Answering<IRemoteEndpointInformation>.Create(name => name == "get_DisplayName" ? displayName : (object)platformInfo);
            // The endpoint proxy returns the same information object for any member it is asked
            // for.
            return Answering<Remoting.IRemoteEndpoint>.Create(name => info);
        }

        // answers every call on the interface by the member's name
        sealed class Answering<T> : RealProxy
        {
            /// <summary>
            /// Maps a called member's name, such as "get_DisplayName", to the value that member
            /// returns.
            /// </summary>
            readonly Func<string, object> answer;

            Answering(Func<string, object> answer) : base(typeof(T))
            {
                this.answer = answer;
            }

            /// <summary>
            /// The transparent proxy is what callers use as a T; each of their calls arrives in
            /// Invoke.
            /// </summary>
            public static T Create(Func<string, object> answer) => (T)new Answering<T>(answer).GetTransparentProxy();

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // The reply carries the answer for the method name, no out arguments, and the
                // caller's call context and message.
                return new ReturnMessage(answer(call.MethodName), null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
