using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;

namespace Ranorex.Core.Remoting
{
	/// <summary>
	/// A class for presenting information about a compatibility check error.
	/// </summary>
	public class CompatibilityCheckError
	{
		/// <summary>
		/// Creates a new CompatibilityCheckError used to display information about an error during compatibility checking.
		/// </summary>
		/// <param name="type">Sets the type of the error.</param>
		/// <param name="message">Length must be larger than 0. This sets the message to be displayed to the user. The message can specify where or when the error is occurring.</param>
		/// <param name="helpLink">This sets the link for the HelpLink button.</param>
		/// <param name="downloadLink">This sets the link for the Install button.</param>
		/// <remarks>Requires <paramref name="message"/> length <c>&gt;</c> 0.</remarks>
		public CompatibilityCheckError(CompatibilityCheckError.ErrorTypes type, string message, string helpLink, string downloadLink ) { 
			if(message==null) throw new ArgumentNullException("message");
			if(message.Trim().Length <= 0) throw new ArgumentException("Empty string not allowed.","message");
			this.ErrorType = type;
			this.Message = message;
			this.DownloadLink = downloadLink;
			this.HelpLink = helpLink;
		}

		/// <summary>
		/// The different severity types of errors.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
		public enum ErrorTypes { 
			/// <summary>Nothing is wrong, but good to know.</summary>
			Warning,
			///<summary>Client or Endpoint is in Beta.</summary>
			BetaWarning,
			/// <summary>Something went wrong.</summary>
			Error,
			/// <summary>Nothing is wrong; a note only.</summary>
			Info,
			LocationIncompatible,
			ClientHasHigherVersion,
			AgentHasHigherVersion
		}

		/// <summary>
		/// Gets the type of this error.
		/// </summary>
		/// <value>The type of the error.</value>
		public CompatibilityCheckError.ErrorTypes ErrorType { get; private set; }
		/// <summary>
		/// Gets the message of this error.
		/// </summary>
		/// <value>The message to be displayed.</value>
		public string Message { get; private set; }
		/// <summary>
		/// Gets the link for the Install button.
		/// </summary>
		/// <value>The link for the Install button.</value>
		public string DownloadLink { get; private set; }
		/// <summary>
		/// Gets the link for the HelpLink button.
		/// </summary>
		/// <value>That are the instructions how to solve the error.</value>
		public string HelpLink { get; private set; }
	}
}
