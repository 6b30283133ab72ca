using System;
using System.Runtime.Serialization;
using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Exception that indicates that a Ranorex path could not be resolved.
	/// </summary>
    [Serializable]
	public class ElementNotFoundException : RanorexException
	{
		readonly RxPath path;
		readonly Ranorex.Core.PathDiagnostics pathDiagnostics;

		/// <summary>
		/// Gets the path that could not be resolved.
		/// </summary>
		/// <value>The path.</value>
		public RxPath Path {
			get { return path; }
		}
		
		internal Ranorex.Core.PathDiagnostics PathDiagnostics
		{
			get { return pathDiagnostics; }
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ElementNotFoundException"/> class.
		/// </summary>
		public ElementNotFoundException() : base(CreateMessage(null, null, null))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ElementNotFoundException"/> class with a specified error message.
		/// </summary>
		/// <param name="path">The path.</param>
		public ElementNotFoundException(RxPath path) : base(CreateMessage(null, path, null))
		{
		    this.path = path;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ElementNotFoundException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="path">The path.</param>
		public ElementNotFoundException(string message, RxPath path) : base(CreateMessage(message, path, null))
		{
		    this.path = path;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ElementNotFoundException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="path">The path.</param>
		/// <param name="innerException">The inner exception.</param>
		public ElementNotFoundException(string message, RxPath path, Exception innerException)
			: base(CreateMessage(message, path, null), innerException)
		{
			this.path = path;
		}
		
		internal ElementNotFoundException(string message, RxPath path, Exception innerException, Ranorex.Core.PathDiagnostics pathDiagnostics)
			: base(CreateMessage(message, path, pathDiagnostics), innerException)
		{
			this.path = path;
			this.pathDiagnostics = pathDiagnostics;
		}
		
		internal ElementNotFoundException(string message, RxPath path, Ranorex.Core.PathDiagnostics pathDiagnostics)
			: base(CreateMessage(message, path, pathDiagnostics))
		{
			this.path = path;
			this.pathDiagnostics = pathDiagnostics;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ElementNotFoundException"/> class.
		/// Used for serialization.
		/// </summary>
		/// <param name="si">Object containing serialized object data.</param>
		/// <param name="sc">Structure containing source and destination context information.</param>
		protected ElementNotFoundException(
			SerializationInfo si,
			StreamingContext sc) : base(si, sc)
		{
			path = (RxPath)si.GetValue("path", typeof(RxPath));
		}

		/// <summary>
		/// Gets the object data.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The serialization context.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			
			info.AddValue("path", path);
		}

        /// <summary>
		/// Updates the meta infos with the specified report metadata.
		/// </summary>
		/// <param name="reportMetadata">The report metadata.</param>
		public override void SetMetaInfos(Ranorex.Core.IReportMetadata reportMetadata)
		{
			base.SetMetaInfos(reportMetadata);
			
			MetaInfos = MetaInfos ?? new System.Collections.Generic.Dictionary<string,string>();
			
			if(pathDiagnostics != null)
				MetaInfos["failedStep"] = pathDiagnostics.FailedStep.ToString();
			
			if(pathDiagnostics?.BestPrefix != null)
				MetaInfos["bestPathPrefix"] = pathDiagnostics.BestPrefix.ToString();
		}

		static string CreateMessage(string message, RxPath path, Ranorex.Core.PathDiagnostics pathDiagnostics) {
			if(message == null) {
				message = "No element found";
				if(path != null) message += " for path '" + path + "'";
				message += ".";
				if(pathDiagnostics?.FailedStep != null) {
					message += $" Search failed at: '{pathDiagnostics.FailedStep}'.";
				}
				if(pathDiagnostics?.BestPrefix != null) {
					message += $" Best element found at prefix: '{pathDiagnostics.BestPrefix}'.";
				}
			}

			return message;
		}
	}
}
