/*
 * Exercises the WinForms proxy pieces without a real control. The first test covers a wrapping
 * proxy that forwards calls and handle-change events from an inner IControlProxy and counts each
 * access. The other tests cover binary serialization of InvokeResult and the assembly resolver's
 * list of names and paths. The first test wires a LocalProxy into MarshalByRefControlProxy and
 * checks that disposing the wrapper stops event forwarding.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Ranorex.Libs.WinForms;
using Xunit;

namespace Ranorex.DesktopPlugins.Tests
{
    public class ControlProxyTests
    {
        /// <summary>
        /// Answers every IControlProxy call with a fixed value and records the last property name
        /// it was asked for, so the test can see what the wrapper forwarded.
        /// </summary>
        sealed class LocalProxy : IControlProxy
        {
            public event IControlProxy.HandleChangedHandler HandleChanged;
            public string LastProperty;

            /// <summary>
            /// Lets the test raise HandleChanged the way a control would when its window handle
            /// changes.
            /// </summary>
            public void RaiseHandleChanged(IntPtr handle) { HandleChanged?.Invoke(handle); }
            public string GetClassName() { return "WindowsForms10.BUTTON"; }
            public string GetComponentName() { return "okButton"; }
            public SerializableIntPtr SerializableHandle { get { return new IntPtr(42); } }
            public string ControlTypeName { get { return "System.Windows.Forms.Button"; } }
            public InvokeResult GetValue(BindingFlags bindingAttr, string propertyName) { LastProperty = propertyName; return new InvokeResult("OK", false); }
            public InvokeResult SetValue(BindingFlags bindingAttr, string propertyName, object value) { return new InvokeResult(); }
            public InvokeResult InvokeMethod(BindingFlags bindingAttr, string name, object[] args, int timeout) { return new InvokeResult(); }
            public InvokeResult InvokeRemotely(Delegate deleg, object inputData, int timeout) { return new InvokeResult(); }
            public string[] GetAssemblyNamesAndPaths() { return new string[0]; }
            public string[] GetRecentFailInfos() { return new string[0]; }
            public void AddAssemblyLookup(string assemblyName, string assemblyPath) { }
        }

        [Fact]
        public void ProxyForwardsCallsAndHandleChangesOfTheControlAndMarksEachAccess()
        {
            var local = new LocalProxy();
            int accesses = 0;
            // The callback counts its calls, and the wrapper is expected to run it once for each
            // call it forwards.
            var proxy = new MarshalByRefControlProxy(local, () => accesses++);
            IntPtr changedTo = IntPtr.Zero;
            proxy.HandleChanged += h => changedTo = h;

            var result = proxy.GetValue(BindingFlags.Public | BindingFlags.Instance, "Text");
            local.RaiseHandleChanged(new IntPtr(7));

            Assert.Equal("OK", result.Value);
            Assert.Equal("Text", local.LastProperty);
            Assert.Equal("okButton", proxy.GetComponentName());
            // GetValue and GetComponentName are the two calls made through the wrapper, so the
            // count is 2; neither subscribing to HandleChanged nor the event delivery is counted.
            Assert.Equal(2, accesses);
            Assert.Equal(new IntPtr(7), changedTo);

            proxy.Dispose();
            // After Dispose the wrapper must have detached from the inner event, so 8 is not
            // delivered and changedTo stays 7.
            local.RaiseHandleChanged(new IntPtr(8));
            Assert.Equal(new IntPtr(7), changedTo);
        }

        [Fact]
        public void InvokeResultCrossesTheProcessBoundaryWithItsValue()
        {
            var stream = new MemoryStream();
            // A value marked as an exception with an int array payload, serialized the way it
            // would be for a call across processes.
            new BinaryFormatter().Serialize(stream, new InvokeResult(new[] { 1, 2, 3 }, true));
            // Rewind the stream so the reader starts at the first serialized byte.
            stream.Position = 0;

            var copy = (InvokeResult)new BinaryFormatter().Deserialize(stream);

            Assert.True(copy.IsException);
            Assert.Equal(new[] { 1, 2, 3 }, copy.Value);
        }

        [Fact]
        public void AssemblyLookupListsEachNameAndPathOnce()
        {
            // No file is created at this path; the test only checks the listing.
            var path = Path.Combine(Path.GetTempPath(), "Vendor.Controls.dll");
            AssemblyResolver.Add("Vendor.Controls, Version=1.0.0.0", path);
            // The same name and path are added a second time to check that duplicates collapse.
            AssemblyResolver.Add("Vendor.Controls, Version=1.0.0.0", path);

            var namesAndPaths = AssemblyResolver.GetNamesAndPaths();
            int index = Array.IndexOf(namesAndPaths, "Vendor.Controls, Version=1.0.0.0");

            Assert.True(index >= 0);
            // GetNamesAndPaths returns a flat array of name and path pairs, so the path sits right
            // after its name.
            Assert.Equal(path, namesAndPaths[index + 1]);
            // The first and last index are equal, so the name appears only once despite the two
            // Add calls.
            Assert.Equal(index, Array.LastIndexOf(namesAndPaths, "Vendor.Controls, Version=1.0.0.0"));
        }
    }
}
