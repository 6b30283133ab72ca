namespace Ranorex.Plugin.Mobile.Tools.Ios {
/// <summary>
/// Base class for iOS tool runners.
/// </summary>
public class IosToolRunnerBase {  

		  /// <summary>
        /// Constructor.
        /// </summary>
        public IosToolRunnerBase() {
        }


        /// <summary>
          /// Status of debug application startup.
        /// </summary>
        public enum DebugRunnerStatus
        {
            /// <summary>
            /// Application started successfully.
            /// </summary>
            Success,
            /// <summary>
            /// Application could not be started.
            /// </summary>
            Failure,
        }
}
}
