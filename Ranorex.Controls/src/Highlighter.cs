using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.WinApi;
using NLog;

namespace Ranorex.Controls
{
	/// <summary>
    /// Highlights regions of the screen
    /// </summary>
    public class Highlighter : IDisposable
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private const int thick = 3;
        private HighlighterWin32 nativeHl = new HighlighterWin32();
        private Element currentElement;
        private ISelfHighlight selfHighlightedElement;
        /// <summary>
        /// These are WinForms timers, so ticks arrive through the creating thread's message loop.
        /// </summary>
        private readonly Timer hlHideTimer = new Timer();
        private readonly Timer hlUpdateTimer = new Timer();
        private readonly Stopwatch showElapsed = new Stopwatch();
        private IntPtr currentFgWindow = IntPtr.Zero;
        private Rectangle rect = Rectangle.Empty;
        
        private delegate void ShowDelegate(int timeout);

        private bool enableAutoUpdate = true;
        
        /// <summary>
        /// Initializes a new Highlighter
        /// </summary>
        public Highlighter()
        {
            nativeHl.SetFrameColor(Color.OrangeRed);

            hlHideTimer.Tick += hlHideTimer_Tick;
            hlUpdateTimer.Tick += hlUpdateTimer_Tick;
            // The update timer re-reads the element's rectangle every 100 ms.
            hlUpdateTimer.Interval = 100;
        }
        
        /// <summary>
        /// Gets/Sets whether the highlighter will automatically
        /// move along with the element in case it changes its position.
        /// </summary>
        public bool EnableAutoUpdate
        {
            get{return enableAutoUpdate;}
            set{enableAutoUpdate = value;}
        }
        
        /// <summary>
        /// Changes the color of the highlighting border
        /// </summary>
        /// <param name="color">color of border to be set</param>
        public void SetBorderColor(Color color)
        {
        	 nativeHl.SetFrameColor(color);
        }
        
        /// <summary>
        /// Makes border thinner
        /// </summary>
        public bool ThinBorder
        {
            set { nativeHl.SetThinBorder(value);}
        }

        /// <summary>
        /// Updates the position of the highlighter from an element
        /// </summary>
        /// <param name="element">element to base the new position of the highlighter on</param>
        public void UpdateFromElement(Element element)
        {
            // An element that draws its own highlight bypasses the frame; currentElement and rect
            // stay unchanged.
            var sh = element.FlavorElement as ISelfHighlight;
            if(sh != null)
            {
                selfHighlightedElement = sh;
                return;
            }
            selfHighlightedElement = null;
            currentElement = element;
            UpdateRectFromElement(element);
        }

        /// <summary>
        /// Repositions the highlight window, using the cached rectangle.
        /// </summary>
        public void RefreshHlWindow()
        {
            SetNativePositionFromCurrentRect();
        }

        /// <summary>
        /// Updates the position of the highlighter from a given rectangle
        /// </summary>
        /// <param name="newRect">new position</param>
        public void UpdateFromRectangle(Rectangle newRect)
        {
            // This only caches the rectangle, and nothing is drawn until Show or RefreshHlWindow.
            // With EnableAutoUpdate on, the next update tick recomputes rect from currentElement.
            rect = newRect;
        }
        
        /// <summary>
        /// Shows the highlighter which highlights the cached 
        /// rectangle of the Highlighter instance.
        /// </summary>
        /// <param name="timeout">timeout of highlighter in milliseconds</param>
        public void Show(int timeout)
        {
            if(selfHighlightedElement != null)
            {
                try
                {
                    selfHighlightedElement.Highlight(timeout);
                }
                catch(Exception)
                {

                }
            }
            else
            {
                // GetInvokerControl returns null, so Show and Hide always run on the calling
                // thread.
                var invoker = GetInvokerControl();
                if(invoker != null && invoker.InvokeRequired)
                {
                    invoker.Invoke(new ShowDelegate(Show), new object[] { timeout });
                }
                else
                {
                    // An empty rectangle hides the frame instead of showing it.
                    if(rect== Rectangle.Empty)
                    {
                        Hide();
                        return;
                    }
                    showElapsed.Reset();
                    showElapsed.Start();
                    nativeHl.SetPosition(true, rect.X, rect.Y, rect.Width, rect.Height);
                    // hide timer has to be disabled
                    // in order for the update timer to 
                    // update the area
                    hlUpdateTimer.Enabled = true;
                    // This cancels a hide still pending from an earlier Show. A timeout of zero or
                    // less keeps the frame until Hide is called.
                    hlHideTimer.Enabled = false;
                    // set hide timer if a timeout is requested
                    if (timeout > 0)
                    {
                        // The timeout is in milliseconds; for example, 2000 hides the frame after
                        // 2 seconds.
                        hlHideTimer.Interval = timeout;
                        hlHideTimer.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Hides the highlight window.
        /// </summary>
        public void Hide()
        {
            var invoker = GetInvokerControl();
            if(invoker != null && invoker.InvokeRequired)
            {
                invoker.Invoke(new MethodInvoker(Hide));
            } 
            else
            {
                
                hlUpdateTimer.Enabled = false;
                nativeHl.SetPosition(false, 0, 0, 0, 0);
                // Resetting currentFgWindow means the next Show starts foreground tracking afresh.
                currentElement = null;
                currentFgWindow = IntPtr.Zero;
                showElapsed.Stop();
            }
        }

        /// <summary>
        /// Disposes the highlighter and all used resources.
        /// </summary>
        public void Dispose()
        {
            hlHideTimer.Dispose();
            hlUpdateTimer.Dispose();
            nativeHl.Dispose();
            nativeHl = null;
        }

        /// <summary>
        /// resolves a control to invoke on; none is used, so calls run on the current thread
        /// </summary>
        /// <returns>control to use to invoke on</returns>
        private static Control GetInvokerControl()
        {
            return null;
        }


        private void hlUpdateTimer_Tick(object sender, EventArgs e)
        {
            if (!enableAutoUpdate) return;
            try
            {
                IntPtr newFgWin = Win32.GetForegroundWindow();
                // The frame hides when the foreground window changes. This applies only after it
                // has been shown for more than 500 ms and once a foreground window has been
                // recorded, so focus shifts right after Show do not hide it.
                if (newFgWin != IntPtr.Zero && currentFgWindow != IntPtr.Zero
                        && newFgWin != currentFgWindow
                        && showElapsed.ElapsedMilliseconds> 500)
                {
                   Hide();
                   return;
                }
                // A zero handle is ignored, so the last known window is kept.
                if(newFgWin != IntPtr.Zero)
                    currentFgWindow = newFgWin;

                // only update native window, if really changed
                if (UpdateRectFromElement(currentElement))
                {
                    SetNativePositionFromCurrentRect();
                }
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Error in hlUpdateTimer_Tick: " + ex);
            }
        }


        private void SetNativePositionFromCurrentRect()
        {
            // An empty rectangle hides the native window rather than drawing a zero-size frame.
            if (!rect.IsEmpty)
            {
                nativeHl.SetPosition(true, rect.X, rect.Y, rect.Width, rect.Height);
            }
            else
            {
                nativeHl.SetPosition(false, 0, 0, 0, 0);
            }
        }

        private void hlHideTimer_Tick(object sender, EventArgs e)
        {
            Hide();
            // This makes the hide timer one-shot per Show.
            hlHideTimer.Enabled = false;
        }

        /// <summary>
        /// Updates the cache from current values of an element
        /// </summary>
        /// <param name="element">element</param>
        /// <returns>true, if rectangle changed, otherwise false</returns>
        private bool UpdateRectFromElement(Element element)
        {
            var oldRect = rect;
            // Hosts, snapshots, and invisible or invalid elements get no frame.
            if (element == null ||
                    element.Role == Role.Host ||
                    element.IsSnapshot ||
                    ! element.Visible ||
                    ! element.Valid)
            {
                rect = Rectangle.Empty;
            }
            else
                rect = element.ScreenRectangle;

            // A rectangle lying entirely outside the virtual screen, which spans all monitors, is
            // treated as empty.
            if(!SystemInformation.VirtualScreen.IntersectsWith(rect))
                rect = Rectangle.Empty;
            
            // The return value is true only on change, so the update timer moves the native window
            // only when needed.
            return oldRect != rect;
        }
    }
}
