using System.Windows.Forms;

namespace Ranorex.Plugin
{
    /// <summary>
    /// A window-less control that runs methods on the thread that created it.
    /// </summary>
    public class InvokerControl : Control
    {
        /// <summary>
        /// A method run on the creating thread with the arguments given to <see cref="CallMethod"/>.
        /// </summary>
        public delegate object Method(object[] args);

        /// <summary>
        /// Creates the control and its handle on the current thread.
        /// </summary>
        public InvokerControl()
        {
            CreateHandle();
        }

        /// <summary>
        /// Runs the method on the creating thread and returns its result.
        /// </summary>
        public object CallMethod(Method method, params object[] args)
        {
            return InvokeRequired ? Invoke(method, new object[] { args }) : method(args);
        }
    }
}
