/*
 * Checks that MemoryUtil.IsHandleValid accepts a handle above the Int32 range and rejects the zero
 * handle.
 */
using System;
using Ranorex.Core.Contracts;
using Xunit;

namespace Ranorex.DesktopPlugins.Tests
{
    public class MemoryUtilTests
    {
        [Fact]
        public void AHandleAboveTheInt32RangeIsValid()
        {
            Assert.True(MemoryUtil.IsHandleValid(new IntPtr(0x180000000L)));
            Assert.False(MemoryUtil.IsHandleValid(IntPtr.Zero));
        }
    }
}
