using System;
using System.IO;
using Ranorex.DelphiInjector;
using Xunit;

namespace Ranorex.DesktopPlugins.Tests
{
    public class DelphiAutomationTests
    {
        [Fact]
        public void RegisterReportsTheNativeLibraryItCouldNotLoad()
        {
            var dir = Path.Combine(Path.GetTempPath(), "no-delphi-native");
            var result = new DelphiAutomation().Register(dir);

            Assert.True(result.HasError);
            Assert.StartsWith("LoadLibrary failed", result.ErrorMessage);
            Assert.Contains(Path.Combine(dir, IntPtr.Size == 4 ? "Ranorex.DelphiNative32.dll" : "Ranorex.DelphiNative64.dll"), result.ErrorMessage);
        }

        [Fact]
        public void CallsOnAWindowThatDoesNotExistReturnAnErrorResult()
        {
            var automation = new DelphiAutomation();

            var root = automation.GetRoot(new IntPtr(0x1234), new DelphiInjectInfo(), IntPtr.Zero);
            var children = automation.GetChildren(new IntPtr(0x1234), IntPtr.Zero);

            Assert.True(root.HasError);
            Assert.StartsWith("DelphiAutomation.GetRoot: ", root.ErrorMessage);
            Assert.True(children.HasError);
            Assert.StartsWith("DelphiAutomation.GetChildren: ", children.ErrorMessage);
        }
    }
}
