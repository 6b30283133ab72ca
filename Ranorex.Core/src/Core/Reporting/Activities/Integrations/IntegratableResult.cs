/*
 * Holds one report result for the IResult contract: an id, header, content, test case name,
 * duration and a settable attachment list. The activity status is kept private and is exposed only
 * as an integer.
 */
using Ranorex.Common.Types;
using Ranorex.Contracts.Integrations.Studio.Types;
using System;
using System.Collections.Generic;

namespace Ranorex.Core.Reporting.Activities.Integrations
{
    internal sealed class IntegratableResult : IResult
    {
        public IntegratableResult(SuperId id, ActivityStatus status, TimeSpan? duration = null, string content = "", string header = "", string testCaseName = "", IList<FilePath> attachments = null)
        {
            Id = id;
            this.status = status;
            // A missing duration becomes zero, so Duration always carries a value.
            Duration = duration ?? TimeSpan.Zero;
            Content = content;
            Header = header;
            TestCaseName = testCaseName;
            Attachments = attachments;
        }

        public SuperId Id { get; }

        private readonly ActivityStatus status;

        public string Header { get; }

        public string Content { get; }

        public TimeSpan Duration { get; }

        /// <summary>
        /// This casts a non-nullable enum, so the nullable result always has a value here.
        /// </summary>
        public int? Status => (int?)status;

        public string TestCaseName { get; }

        public IList<FilePath> Attachments { get; set; }
    }
}
