namespace Ranorex.Core.Touch
{
    /// <summary>
    /// The touch input of the desktop, as the recorder's cursor overlay follows it.
    /// Touches reach it from the input hooks of a touch screen; none arrive on a desktop without one.
    /// </summary>
    public sealed class TouchRecorder
    {
        public delegate void TouchEventHandler(object sender, TouchEventArgs e);

        private static readonly TouchRecorder instance = new TouchRecorder();

        private TouchRecorder()
        {
        }

        public static TouchRecorder Instance => instance;

        /// <summary>Raised for each touch down and up.</summary>
        public event TouchEventHandler Touch;
    }
}
