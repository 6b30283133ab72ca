/*
 * Runs an executable with arguments under a timeout, returning an optional string.
 */
using System;
using Ranorex.Common.Types;
namespace Ranorex.Dex.Components.TestExecution.Internal.Env;
internal interface ISimpleProcessOutputReader
{
    Opt<string> TryRunAndRead(AbsoluteFilePath exe, string args, TimeSpan timeout);
}
