using Newtonsoft.Json;
using System.Drawing;

namespace RanorexDriver.Model
{
    public class WebDriverWindowRect
    {
        [JsonProperty("x")]
        public int? X { get; set; }

        [JsonProperty("y")]
        public int? Y { get; set; }

        [JsonProperty("width")]
        public int? Width { get; set; }

        [JsonProperty("height")]
        public int? Height { get; set; }

        /// <summary>
        /// A field the client leaves out or sends as null keeps its current value. Values pass
        /// through unchecked, so a zero or negative size reaches the Rectangle unchanged.
        /// </summary>
        public Rectangle ToRectangle(Rectangle current)
            => new Rectangle(X ?? current.X, Y ?? current.Y, Width ?? current.Width, Height ?? current.Height);
    }
}
