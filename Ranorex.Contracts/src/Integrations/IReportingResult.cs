/*
 * Reports whether a reporting run succeeded, its category and any exceptions raised.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Contracts.Integrations
{
    internal interface IReportingResult
    {
        bool Success { get; }
        string Category { get; }
        IEnumerable<Exception> ExResults { get; }
    }
}
