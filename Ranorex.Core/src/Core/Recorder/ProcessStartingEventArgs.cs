using System;
using System.Diagnostics;

namespace Ranorex.Core.Recorder
{
  /// <summary>
  /// Class holding the parameters when the replay has stopped.
  /// </summary>
  public class ReplayStoppedEventArgs : EventArgs
  {
        public ReplayStoppedEventArgs(bool success, int returnCode,
      System.CodeDom.Compiler.CompilerErrorCollection compileErrors, string errorMessage)
    {
      Success = success;
      ReturnCode = returnCode;
      CompileErrors = compileErrors;
      ErrorMessage = errorMessage;
    }
    
    /// <summary>Gets or sets a flag indicating whether the replay was successful.</summary>
    public bool Success { get; set; }
    
    /// <summary>Gets or sets the return code of the replay process.</summary>
    public int ReturnCode { get; set; }
    
    /// <summary>Gets or sets the compiler errors escountered during replay.</summary>
    public System.CodeDom.Compiler.CompilerErrorCollection CompileErrors { get; set; }
    
    /// <summary>Gets or sets the last error message.</summary>
    public string ErrorMessage { get; set; }
  }


  /// <summary>
  /// Class holding the parameters when the replay process starts.
  /// </summary>
  public class ProcessStartingEventArgs : EventArgs
  {
    
    /// <summary>
    /// Initializes a new instance of the <see cref="ProcessStartingEventArgs"/> class.
    /// </summary>
    /// <param name="psi">The psi.</param>
    public ProcessStartingEventArgs(ProcessStartInfo psi)
    {
      Cancel = false;
      StartInfo = psi;
    }
    
    /// <summary>
    /// Gets or sets a flag indicating whether processing should not generate an exception.
    /// 
    /// No errors will be generated if Cancel is true
    /// 
    /// Example use for this flag: If you handle the ProcessStarting event and verify that
    /// starting replay is not desired (for instance wrong username and password used),
    /// you can cancel starting the process
    /// </summary>
    public bool Cancel { get; set; }

    /// <summary>
    /// Gets or sets the psi.
    /// </summary>
    /// <value>The psi.</value>
    public ProcessStartInfo StartInfo { get; private set; }
  }

    /// <summary>
    /// Class holding the parameters when the replay process has started.
    /// </summary>
    public class ProcessStartedEventArgs : EventArgs
    {
        public bool ErrorsAlreadyHandled { get; set; }
        public Process Process { get; set; }

        public ProcessStartedEventArgs(Process process)
        {
            this.Process = process;
            this.ErrorsAlreadyHandled = false;
        }
    }

  /// <summary>
  /// Class holding the parameters when the replay process stops.
  /// 
  /// Set the Handled flag to true in an event handler if you want to stop the default behavior 
  /// of processing the process termination.
  /// </summary>
  public class ProcessStoppingEventArgs : EventArgs
  {
    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="T:ProcessStoppingEventArgs"/> is handled.
    /// </summary>
    /// <value><c>true</c> if handled; otherwise, <c>false</c>.</value>
    public bool Handled { get; set; }
  }
}
