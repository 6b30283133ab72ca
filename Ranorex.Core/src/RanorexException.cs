using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>
	/// Base class for all Ranorex specific exceptions.
	/// </summary>
	[Serializable]
	public class RanorexException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RanorexException"/> class.
		/// </summary>
		public RanorexException()
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="RanorexException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public RanorexException(string message)
			: base(message)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="RanorexException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The inner exception.</param>
		public RanorexException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="RanorexException"/> class.
		/// Used for serialization.
		/// </summary>
		/// <param name="si">Object containing serialized object data.</param>
		/// <param name="sc">Structure containing source and destination context information.</param>
		protected RanorexException(
			SerializationInfo si,
			StreamingContext sc) : base(si, sc)
		{
		    MetaInfos = (IDictionary<string, string>)si.GetValue("MetaInfos", typeof(IDictionary<string,string>));
		}

	    /// <summary>
		/// Gets or sets the metainfos of the exception.
		/// </summary>
		/// <value>The metainfos of the exception.</value>
		public IDictionary<string, string> MetaInfos 
		{
		    get; set;
		}

	    internal IReportMetadata MetaDataSource { get; private set; }
		
		internal bool HandledByUser {
			get {
				if(handledByUser) return handledByUser;
				
				Exception innerException = InnerException;
				while(innerException != null) {
					var rxException = innerException as RanorexException;
					if(rxException != null)
						return rxException.HandledByUser;
					else
						innerException = innerException.InnerException;
				}
				
				return false;
			}
			set { 
				handledByUser = value;
			}
		}
		bool handledByUser;

		/// <summary>
		/// Gets the object data.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The serialization context.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			
			info.AddValue("MetaInfos", MetaInfos );
		}

		/// <summary>
		/// Returns the report metadata of the exception.
		/// </summary>
		/// <returns>The report metadata of the exception.</returns>
		public IReportMetadata GetReportMetadata()
		{
			if (MetaInfos != null)
				return new SimpleReportMetadata(MetaInfos);

			return null;
		}

        /// <summary>
        /// Updates the meta infos with the specified report metadata.
        /// </summary>
        /// <param name="reportMetadata">The report metadata.</param>
        public virtual void SetMetaInfos(IReportMetadata reportMetadata)
        {
            MetaInfos = reportMetadata?.GetMetaInfos();
            MetaDataSource = reportMetadata;
        }
	}
}
