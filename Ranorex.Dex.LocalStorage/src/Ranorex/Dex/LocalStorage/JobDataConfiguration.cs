/*
 * Keeps a job's result and creation date out of the database mapping, so neither is stored as a
 * column.
 */
using System;
using System.Data.Entity.ModelConfiguration;
using Ranorex.Dex.Common.Dto;

namespace Ranorex.Dex.LocalStorage
{
	internal sealed class JobDataConfiguration : EntityTypeConfiguration<JobData>
	{
		public JobDataConfiguration()
		{
			Ignore<ResultData>(jd => jd.Result);
			Ignore<DateTimeOffset>(jd => jd.CreationDate);
		}
	}
}
