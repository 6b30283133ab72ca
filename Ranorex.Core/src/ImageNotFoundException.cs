using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

using System.Runtime.Serialization;

using Ranorex.Core.WinApi;

namespace Ranorex
{
	/// <summary>
	/// Exception that indicates that an image could not be found.
	/// </summary>
    [Serializable]
    public class ImageNotFoundException : RanorexException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ImageNotFoundException"/> class.
		/// </summary>
		public ImageNotFoundException() : base(CreateMessage(null, null, null))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageNotFoundException"/> class.
		/// </summary>
		/// <param name="image">The image.</param>
		public ImageNotFoundException(Bitmap image) : base(CreateMessage(null, image, null))
		{
			Image = image;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageNotFoundException"/> class.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="feature">The feature.</param>
        public ImageNotFoundException(Bitmap image, Bitmap feature)
            : base(CreateMessage(null, image, feature))
        {
            Image = image;
            Feature = feature;
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageNotFoundException"/> class.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="image">The image.</param>
		public ImageNotFoundException(string message, Bitmap image)
			: base(CreateMessage(message, image, null))
		{
			Image = image;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="image">The image.</param>
        /// <param name="feature">The feature.</param>
        public ImageNotFoundException(string message, Bitmap image, Bitmap feature)
            : base(CreateMessage(message, image, feature))
        {
            Image = image;
            Feature = feature;
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageNotFoundException"/> class.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="image">The image.</param>
		/// <param name="innerException">The inner exception.</param>
		public ImageNotFoundException(string message, Bitmap image, Exception innerException) : base(CreateMessage(message, image, null), innerException)
		{
			Image = image;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="image">The image.</param>
        /// <param name="feature">The feature.</param>
        /// <param name="innerException">The inner exception.</param>
        public ImageNotFoundException(
            string message,
            Bitmap image,
            Bitmap feature,
            Exception innerException) : base(CreateMessage(message, image, feature), innerException)
        {
            Image = image;
            Feature = feature;
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageNotFoundException"/> class.
		/// Used for serialization.
		/// </summary>
		/// <param name="si">Object containing serialized object data.</param>
		/// <param name="sc">Structure containing source and destination context information.</param>
		protected ImageNotFoundException(
			SerializationInfo si,
			StreamingContext sc) : base(si, sc)
		{
			this.image = Imaging.BitmapMemoryPressure.Add((Bitmap)si.GetValue("image", typeof(Bitmap)));
            this.feature = Imaging.BitmapMemoryPressure.Add((Bitmap)si.GetValue("feature", typeof(Bitmap)));
		}

		[SuppressMessage("Microsoft.Reliability",
			"CA2000:Dispose objects before losing scope",
			Justification="Lifetime of image is tied to lifetime of the exception")]
		Bitmap image;
		/// <summary>
		/// Gets the image that was seached for.
		/// </summary>
		/// <value>The image.</value>
		public Bitmap Image
		{
			get { return image; }
			private set
			{
				image = value;
				if (image != null)
                    image = Imaging.BitmapMemoryPressure.Add(ImagingUnsafe.Copy(image));
			}
		}

        [SuppressMessage("Microsoft.Reliability",
			"CA2000:Dispose objects before losing scope",
			Justification="Lifetime of feature is tied to lifetime of the exception")]
		Bitmap feature;
		/// <summary>
		/// Gets the feature image that was searched for.
		/// </summary>
		/// <value>The feature.</value>
		public Bitmap Feature
		{
			get { return feature; }
			private set
			{
				feature = value;
				if (feature != null)
					feature = Imaging.BitmapMemoryPressure.Add(ImagingUnsafe.Copy(feature));
			}
		}

		/// <summary>
		/// Gets the object data.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The serialization context.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			info.AddValue("image", image);
            info.AddValue("feature", feature);
		}

		static string CreateMessage(string message, Bitmap image, Bitmap feature)
		{
			if (message == null) { message =  "Image not found."; }

			return message;
		}
	}
}
