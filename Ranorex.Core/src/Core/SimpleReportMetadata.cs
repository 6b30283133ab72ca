using System;
using System.Collections.Generic;

namespace Ranorex.Core
{
	/// <summary>
	/// Simple implementation of <see cref="IReportMetadata">meta infos</see> that are
	/// attached to report actions. See also <see cref="Report.Success(string,Ranorex.Core.IReportMetadata)">Report.Success</see>.
	/// </summary>
	[Serializable]
	public class SimpleReportMetadata : IReportMetadata
	{
		private readonly IDictionary<string, string> metaInfos;
		/// <summary>
		/// Creates an empty <see cref="SimpleReportMetadata"/> instance.
		/// </summary>
		public SimpleReportMetadata()
		{
			metaInfos = new Dictionary<string, string>();
		}
		/// <summary>
		/// Creates an <see cref="SimpleReportMetadata"/> instance with a key-value pair.
		/// </summary>
		/// <param name="key">Key with which to add the meta information.</param>
		/// <param name="value">Meta information value to add.</param>
		public SimpleReportMetadata(string key, string value) : this()
		{
			metaInfos.Add(key, value);
		}
		/// <summary>
		/// Creates an <see cref="SimpleReportMetadata"/> instance with a dictionary of key-value pairs.
		/// </summary>
		/// <param name="metaInfos">Each item is a meta information with their respective key.</param>
		public SimpleReportMetadata(IDictionary<string, string> metaInfos)
		{
			this.metaInfos = metaInfos;
		}
		/// <summary>
		/// Adds a report meta info.
		/// </summary>
		/// <param name="key">Key with which to add the meta information.</param>
		/// <param name="value">Meta information value to add.</param>
		/// <returns>An <see cref="IReportMetadata"/> instance.</returns>
		public SimpleReportMetadata Add(string key, string value)
		{
			metaInfos.Add(key, value);
			return this;
		}
		/// <summary>
		/// Returns a dictionary of key-value pairs for all meta infos.
		/// </summary>
		/// <returns>Target dictionary of key-value pairs.</returns>
		public IDictionary<string, string> GetMetaInfos()
		{
			return metaInfos;
		}
	}
}
