/*
 * Round-trips a 1600 by 40 bitmap through MessagePack with the channel's resolver, then checks
 * that the size and the bottom-right pixel come back unchanged.
 */
using System.Drawing;
using MessagePack;
using Ranorex.Core.Ipc;
using Xunit;

namespace Ranorex.Plugin.Wpf.Tests
{
    public class IpcImageTests
    {
        [Fact]
        public void AnImageCrossesTheChannelAtItsFullSize()
        {
            // the options the plug-in's channel to the WPF process serializes with
            var options = MessagePackSerializerOptions.Standard.WithResolver(FormatterFactory.CreateMessagePackResolver());
            using (var image = new Bitmap(1600, 40))
            {
                // Only the last pixel is marked, so a copy that is cut short or shrunk would lose
                // it.
                image.SetPixel(1599, 39, Color.Red);

                using (var copy = MessagePackSerializer.Deserialize<Bitmap>(MessagePackSerializer.Serialize(image, options), options))
                {
                    Assert.Equal(new Size(1600, 40), copy.Size);
                    Assert.Equal(Color.Red.ToArgb(), copy.GetPixel(1599, 39).ToArgb());
                }
            }
        }
    }
}
