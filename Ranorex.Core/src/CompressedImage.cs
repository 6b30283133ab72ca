namespace Ranorex
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;

    /// <summary>
    /// Represents a compressed (JPEG / PNG) Bitmap object.
    /// </summary>
    [Serializable]
    public sealed class CompressedImage
    {
        private const int JpegImageQuality = 30;
        private const int MaxCompressedSize = 2048;
        private const int MaxUncompressedPixels = 4096;
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly byte[] imageData;
        [NonSerialized]
        private Bitmap cachedBitmap;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompressedImage"/> class.
        /// </summary>
        /// <param name="image">The image.</param>
        public CompressedImage(Image image) : this(image, ImageFormat.Png) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompressedImage"/> class.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="format">How the image is saved internally</param>
        public CompressedImage(Image image, ImageFormat format) : this(image, format, JpegImageQuality) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompressedImage"/> class.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="format">How the image is saved internally</param>
        /// <param name="quality">The image quality.</param>
        public CompressedImage(Image image, ImageFormat format, int quality) {
            System.Guid tmpguid = System.Guid.NewGuid();
            this.guid = tmpguid.ToString();
            using (var mem = new MemoryStream()) {
                if (format.Equals(ImageFormat.Jpeg)) {
                    var encoderParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                    var imageCodecInfo = GetEncoderInfo("image/jpeg");
                    var encoderParameters = new EncoderParameters(1);
                    encoderParameters.Param[0] = encoderParameter;
                    image.Save(mem, imageCodecInfo, encoderParameters);
                }
                else {
                    image.Save(mem, format);
                }
                
                imageData = mem.ToArray();

                // fix up Phys chunk entry in header to force 96 dpi resolution on imported images for consistency
                if (format.Equals(ImageFormat.Png))
                {
                    FixupPngHeader(imageData);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompressedImage"/> class from a Base64-encoded string.
        /// </summary>
        /// <param name="base64Data">The base64 data.</param>
        public CompressedImage(string base64Data) : this(Convert.FromBase64String(base64Data)) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompressedImage"/> class from a Base64-encoded string.
        /// </summary>
        /// <param name="base64Data">The base64 data.</param>
        /// <param name="guid">The guid</param>
        internal CompressedImage(string base64Data, string guid) : this(Convert.FromBase64String(base64Data)){
            if(guid == null) {
                guid = System.Guid.NewGuid().ToString();
            }
            this.guid = guid;
        }

        /// <summary>
        /// Gets the guid of the image.
        /// </summary>
        /// <value>The guid of the image.</value>
        private readonly string guid = System.Guid.NewGuid().ToString();

        /// <summary>
        /// Initializes a new instance of the <see cref="CompressedImage"/> class.
        /// </summary>
        /// <param name="imageData">The image data.</param>
        internal CompressedImage(byte[] imageData) {
            // fix up Phys chunk entry in header to force 96 dpi resolution on imported images for consistency
            FixupPngHeader(imageData);

            this.imageData = imageData;
        }

        private static ImageCodecInfo GetEncoderInfo(string mimeType) {
            var encoders = ImageCodecInfo.GetImageEncoders();
            foreach (var t in encoders) {
                if (t.MimeType == mimeType)
                    return t;
            }
            return null;
        }
        
        // dpi metadata to replace the existing one with, forcing 96 dpi
        private static readonly byte[] newPhysChunk = new byte[] { 0, 0, 14, 196, 0, 0, 14, 196, 1, 149, 43, 14, 27 };
        private static readonly byte[] pngHeader = new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 };

        private static void FixupPngHeader(byte[] img) {
            if (img.Length < 8)
                return;

            for (int i = 0; i < pngHeader.Length; i++) {
                // not a PNG magic number
                if (img[i] != pngHeader[i]) {
                    return;
                }
            }

            int current = 8;
            // now enumerate the chunks of the PNG and look for metadata. 
            // implementation borrowed from http://www.libpng.org/pub/png/spec/1.2/PNG-Structure.html
            int last = img.Length - 21; // total length - ihdr chunk size
            while (current < last) {
                // retrieve chunk size. 4 bytes big endian. The actual data size of the chunk, not including the chunk type code or the CRC.
                int chunkSize = ToInt32(img, current);

                if (chunkSize == 9 &&
                    img[current + 4] == 'p' &&
                    img[current + 5] == 'H' &&
                    img[current + 6] == 'Y' &&
                    img[current + 7] == 's') {
                    // we found dpi metadata. Replace it with our data. 
                    Array.Copy(newPhysChunk, 0, img, current + 8, newPhysChunk.Length);
                    return;
                }
                if (img[current + 4] == 'I' &&
                    img[current + 5] == 'D' &&
                    img[current + 6] == 'A' &&
                    img[current + 7] == 'T') {
                    // we found the image data. Thats the end.
                    break;
                }
                // advance the index 
                current = current + chunkSize + 12; // chunk size + CRC + chunk size + chunk name
            }
        }

        private static int ToInt32(byte[] data, int index) {
            return (data[index] << 24)
                   | (data[index + 1] << 16)
                   | (data[index + 2] << 8)
                   | data[index + 3];
        }

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <value>The image.</value>
        public Bitmap Image {
            get {

                // check if any bitmap was cached
                Bitmap result = cachedBitmap;
                if(result == null ||
                   result.PixelFormat == PixelFormat.Undefined) {
                    // create memory stream from bitmap data
                    var ms = new MemoryStream(imageData);
                    //create a version of the image that persists after the memory stream is closed.
                    result = (Bitmap)Bitmap.FromStream(ms, false, false);
                    Imaging.BitmapMemoryPressure.Add(result);
                    
                    // Only small images are cached: 2048 is the maximum compressed size and
                    // 4096 the maximum number of pixels; larger images (e.g. fullscreen)
                    // would quickly run us out of memory.
                    if(ms.Length <= MaxCompressedSize &&
                       result.Width*result.Height <= MaxUncompressedPixels) {
                        cachedBitmap = result;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the Guid of the image
        /// </summary>
        [Browsable(false)]
        public string Guid {
            get { return guid; }
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="Ranorex.CompressedImage"/> to <see cref="System.Drawing.Bitmap"/>.
        /// </summary>
        /// <param name="cImg">The c img.</param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator Bitmap(CompressedImage cImg)
        {
            return cImg != null ? cImg.Image : null;
        }

        /// <summary>
        /// Converts the given compressed image to a drawing bitmap.
        /// </summary>
        /// <param name="cImg">The compressed image.</param>
        /// <returns>The bitmap, or null if no image was given</returns>
        internal static Bitmap ToImage(CompressedImage cImg)
        {
            try
            {
                return cImg != null ? cImg.Image : null;
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch(Exception ex)
#pragma warning restore CA1031 // Do not catch general exception types
            {
                logger.Warn(ex, "Failed to get Image. {0}", ex);
                return null;
            }
        }

        /// <summary>
        /// Stores the Image to a file defined by its name.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public void Store(string fileName) {
            System.IO.File.WriteAllBytes(fileName, imageData);
        }

        /// <summary>
        /// Returns a new image instance.
        /// </summary>
        /// <returns>A new image instance</returns>
        public CompressedImage Clone() {
            return new CompressedImage(imageData);
        }

        /// <summary>
        /// Base64-encodes the image.
        /// </summary>
        /// <returns>The encoded image string.</returns>
        public string ToBase64String() {
            return Convert.ToBase64String(imageData, Base64FormattingOptions.InsertLineBreaks);
        }

        /// <summary>
        /// Simple check for PNG format.
        /// </summary>
        /// <param name="data">The bitmap data.</param>
        /// <returns>true if PNG</returns>
        internal static bool IsPng(byte[] data) {
            return (data != null &&
                    data.Length > 4 &&
                    data[0] == 0x89 &&
                    data[1] == 0x50 &&
                    data[2] == 0x4E &&
                    data[3] == 0x47);
        }
        
        internal byte[] ToArray()
        {
            return imageData;
        }

        /// <summary>
        /// Assert that we can retrieve the image.
        /// </summary>
        [Conditional("DEBUG")]
        private void DebugAssertImage()
        {
            try
            {
                var _ = Image;
            }
            catch(Exception)
            {
            }
        }
    }
}
