/*
 * Wraps a ResultData tree in an object whose changes go through copies. The factories build leaf
 * results, and WithAppendedSubResult nests them while folding each child's OverallResult into the
 * parent with CombineWith. Every With method and ToDatatransferObject work on the object returned
 * by CloneJson rather than on the wrapped data. TestExecutor builds one result per run from these
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Time;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Time;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Localization;

namespace Ranorex.Dex.Components.TestExecution
{
    public sealed class Result
    {
        internal static readonly ITimeProvider TimeProvider;

        static Result()
        {
            TimeProvider = BaseServices.TimeProvider;
            TimeProvider = new DefaultTimeProvider();
        }

        private readonly ResultData data;

        private Result(ResultData data)
        {
            this.data = data.CheckNotNull(nameof(data));
            // Each construction stamps the current UTC time, so every derived result carries a
            // fresh Date and not the date of its source.
            this.data.Date = TimeProvider.UtcNow;
        }

        public OverallResult OverallResult => data.OverallResult;

        public static Result Success(string message)
        {
            return new Result(new ResultData
            {
                OverallResult = OverallResult.Success, ShortMessage = message
            });
        }

        public static Result Success(string message, string resultId)
        {
            var res = Success(message);
            res.data.ResultUri = resultId;
            return res;
        }

        /// <summary>
        /// Each id becomes a success sub-result named after its last path segment, for example
        /// "files/214/report.zip" gets the short message "report.zip" and keeps the full id as its
        /// ResultUri.
        /// </summary>
        public static Result Success(string message, IEnumerable<string> resultIds)
        {
            var res = Success(message);
            foreach (var resultId in resultIds)
            {
                var r = Success(resultId.Split('/').Last(), resultId);
                res = res.WithAppendedSubResult(r);
            }
            return res;
        }

        public static Result Fatal(Exception exc)
        {
            return new Result(new ResultData
            {
                OverallResult = OverallResult.Fatal, ShortMessage = exc.Message, DetailedMessage = exc.ToString()
            });
        }

        public static Result Fatal(string msg, string detail)
        {
            return new Result(new ResultData
            {
                OverallResult = OverallResult.Fatal, ShortMessage = msg, DetailedMessage = detail
            });
        }

        public static Result Error(string msg, string detail)
        {
            return new Result(new ResultData
            {
                OverallResult = OverallResult.Error, ShortMessage = msg, DetailedMessage = detail
            });
        }

        public static Result Canceled(string message)
        {
            return new Result(new ResultData
            {
                OverallResult = OverallResult.Cancel, ShortMessage = message
            });
        }

        /// <summary>
        /// This gives a cancel result with the user-cancel message and one nested cancel child that
        /// says no report is available.
        /// </summary>
        public static Result CancelResultWhenJobWasNeverStarted()
        {
            return CancelResultWhenJobWasExecuting()
                .WithAppendedSubResult(Canceled(ClientDomainMsg.NoReportAvailable));
        }

        public static Result CancelResultWhenJobWasExecuting()
        {
            return Canceled(ClientDomainMsg.ExecutionCanceledByUser);
        }

        public static Result ShutdownCancelResult()
        {
            return Canceled(ClientDomainMsg.ExecutionCanceledAgentShutdown)
                .WithAppendedSubResult(Canceled(ClientDomainMsg.NoReportAvailable));
        }

        public Result WithAppendedSubResult(Result r)
        {
            var clone = data.CloneJson();
            clone.OverallResult = clone.OverallResult.CombineWith(r.data.OverallResult);
            // The first child that has a URI supplies it, and any later append turns it into
            // "multiple", even when that child has no URI. Appending URIs "a" and then "b"
            // therefore yields "a" and then "multiple".
            clone.ResultUri = clone.ResultUri == null ? r.data.ResultUri : "multiple";
            clone.Results.Add(r.data);
            return new Result(clone);
        }

        public Result WithShortMessage(string msg)
        {
            var clone = data.CloneJson();
            clone.ShortMessage = msg;
            return new Result(clone);
        }

        public Result WithDetailedMessage(string value)
        {
            var clone = data.CloneJson();
            clone.DetailedMessage = value;
            return new Result(clone);
        }

        /// <summary>
        /// The copy is returned, so callers change only their own object and not the data this
        /// result holds.
        /// </summary>
        public ResultData ToDatatransferObject()
        {
            return data.CloneJson();
        }

        internal Opt<ResultData> FirstMostSevereResult
        {
            // This selects the first direct child whose OverallResult compares below Success in
            // enum order, not the one that compares lowest.
            get { return Opt.From(data.Results.FirstOrDefault(d => d.OverallResult.CompareTo(OverallResult.Success) < 0)); }
        }
    }
}
