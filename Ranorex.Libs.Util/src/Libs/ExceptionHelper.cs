using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using Ranorex.Core;

namespace Ranorex.Libs
{
    /// <summary>
    /// Provides basic helper methods to work with <see cref="Exception"/>s
    /// </summary>
    internal static class ExceptionHelper
    {
        private static readonly NLog.Logger logger = Ranorex.Core.LoggerFactory.Get();

        /// <summary>
        /// Lazy sequence from this exception down its InnerException chain. A null exception yields
        /// nothing.
        /// </summary>
        public static IEnumerable<Exception> ThisAndInnerExceptions(this Exception exception)
        {
            Exception current = exception;
            while (current != null)
            {
                yield return current;
                current = current.InnerException;
            }
        }

        /// <summary>
        /// Gets the full message of the given exception by concatenating its <see cref="Exception.Message"/>
        /// with the whole inner exceptions chain's messages.
        /// </summary>
        /// <param name="ex">The <see cref="Exception"/> instance to use.</param>
        /// <returns>The full message of the given <paramref name="ex"/>.</returns>
        public static string GetExceptionFullMessage(this Exception ex)
        {
            return GetExceptionFullMessage(ex, " ");
        }

        /// <summary>
        /// Gets the full message of the given exception by concatenating its <see cref="Exception.Message"/>
        /// with the whole inner exceptions chain's messages using the given delimiter.
        /// </summary>
        /// <param name="ex">The <see cref="Exception"/> instance to use.</param>
        /// <param name="delimiter">The delimiter that will be used to join each message of the chain.</param>
        /// <returns>The full message of the given <paramref name="ex"/>.</returns>
        public static string GetExceptionFullMessage(Exception ex, string delimiter)
        {
            StringBuilder hrMessage = new StringBuilder();
            for (Exception tmpException = ex; tmpException != null; tmpException = tmpException.InnerException)
            {
                hrMessage.Append(tmpException.Message);
                hrMessage.Append(delimiter);
            }
            // remove trailing delimiter
            if (hrMessage.Length > 0)
            {
                // Only the final delimiter is removed. For example, messages "A" and "B" with " "
                // give "A B". A null ex gives an empty string.
                hrMessage.Remove(hrMessage.Length - delimiter.Length, delimiter.Length);
            }

            return hrMessage.ToString();
        }

        /// <summary>
        /// Extracts the last code file name and line number from an exception's stack trace.
        /// </summary>
        public static bool GetFileInfoFromException(Exception ex, out string codeFileName, out int codeLine, string[] excludeKeywords)
        {
            // These defaults remain when no stack line qualifies.
            codeFileName = null;
            codeLine = - 1;
            // sort out the exceptions that are not caused in our code
            var stackLines = ex.StackTrace.Split(new[] { "\r" }, StringSplitOptions.RemoveEmptyEntries);

            var regex = new Regex("^.*\\ (.:?\\\\.*):.*\\ ([0-9]*)", RegexOptions.Compiled);
            foreach (var stackLine in stackLines)
            {
                bool containsExcludeKeyword = false;
                // A line is skipped if it contains any of the keywords.
                foreach (string excludeKeyword in excludeKeywords)
                {
                    if (stackLine.Contains(excludeKeyword))
                    {
                        containsExcludeKeyword = true;
                    }
                }
                if (containsExcludeKeyword)
                    continue;
                try
                {
                    // Splitting on "\r" leaves each following line starting with "\n". An
                    // unmatched line yields empty groups, int.Parse then throws, and the catch
                    // moves on.
                    Match m = regex.Match(stackLine.Replace("\n", ""));

                    if (m.Groups.Count < 3) continue;
                    codeFileName = m.Groups[1].ToString().Trim();
                    codeLine = int.Parse(m.Groups[2].ToString());
                    // StackTrace text lists the innermost call first. The deepest frame with a
                    // path longer than 3 characters and a positive line wins.
                    if (codeFileName.Length > 3 && codeLine > 0)
                        return true;
                }
                catch
                {
                    // continue try next line
                }
            }
            return false;
        }

        /// <summary>
        /// Produce a string representation of the exception, including all nested inner exceptions.
        /// </summary>
        public static string PrettyExceptionToString(Exception e)
        {
            return PrettyExceptionToString(e, false);
        }

        /// <summary>
        /// Produce a string representation of the exception, including all nested inner exceptions.
        /// </summary>
        public static string PrettyExceptionToString(Exception e, bool appendOriginalStackTrace)
        {
            string unusedFingerPrint;
            return PrettyExceptionToString(e, out unusedFingerPrint, appendOriginalStackTrace);
        }

        /// <summary>
        /// Produce a string representation of the exception, including all nested inner exceptions.
        /// </summary>
        public static string PrettyExceptionToString(Exception e, out string fingerPrint)
        {
            return PrettyExceptionToString(e, out fingerPrint, false);
        }

        /// <summary>
        /// Produce a string representation of the exception, including all nested inner exceptions.
        /// </summary>
        public static string PrettyExceptionToString(Exception e, out string fingerPrint, bool appendOriginalStackTrace)
        {
            // Stays empty if formatting fails; the catch then returns plain ToString().
            fingerPrint = string.Empty;
            try
            {
                StringBuilder result = new StringBuilder();
                StringBuilder fp = new StringBuilder();
                result.Append(e.GetType());
                result.Append(": ");
                result.AppendLine(ExceptionHelper.GetExceptionFullMessage(e));
                result.AppendLine("---STACKTRACE---");
                // Allocated only when the original trace is requested.
                StringBuilder stackTraceOrig = appendOriginalStackTrace ? new StringBuilder() : null;
                AddExceptionStackTrace(e, result, fp, stackTraceOrig);
                if (appendOriginalStackTrace)
                {
                    result.AppendLine();
                    result.AppendLine("---ORIGINAL STACKTRACE---");
                    result.AppendLine(stackTraceOrig.ToString());
                }
                fingerPrint = GetFingerprintFromString(fp.ToString());
                return result.ToString();

            }
            catch (Exception ex)
            {
                logger.Trace(() => "PrettyExceptionToString failed. " + ex);
                return e.ToString();
            }
        }

        internal static string GetExtendedExceptionStackTrace(Exception e, StackTrace callerStack = null)
        {
            try
            {
                var result = new StringBuilder();
                var fp = new StringBuilder();
                // The fingerprint is not wanted here; fp is filled and discarded.
                AddExceptionStackTrace(e, result, fp);

                if (callerStack != null)
                {
                    result.AppendLine("Called from:");
                    result.Append(callerStack.ToStringWithLocations());
                }

                return result.ToString();
            }
            catch (Exception ex)
            {
                logger.Trace(() => "GetExtendedExceptionStackTrace failed. " + ex);
                return e.StackTrace;
            }
        }

        /// <summary>
        /// Get a string representation of a stack trace, including all file names and line numbers.
        /// </summary>
        internal static string ToStringWithLocations(this StackTrace stackTrace)
        {
            var frames = stackTrace.GetFrames();
            if (frames == null || frames.Length == 0)
                return string.Empty;

            var result = new StringBuilder();
            bool stopFp = false;
            // No fingerprint is built: the builder is null, and the counter already sits at the
            // cap.
            int stackFrameCountFp = Fp_MaxStackFrames;
            AddFramesStackTrace(result, null, ref stopFp, ref stackFrameCountFp, frames);
            return result.ToString();
        }

        /// <summary>
        /// Prepare the exception's stack trace by capturing extended information (file names, line numbers).
        /// This must only be done once, as we are not able to propperly re-throw exceptions anymore then.
        /// </summary>
        internal static void PrepareExceptionStackTrace(Exception ex, StackTrace extendedStackTrace, bool prepForRethrow)
        {
            if (ex == null)
                throw new ArgumentNullException("ex");

            // Stored even when the chain was prepared before, so a later call replaces the
            // extended trace.
            if (extendedStackTrace != null)
                ex.Data[ExtendedExceptionStackTraceData] = extendedStackTrace;

            // Check if already prepared
            if (ex.Data.Contains(ExceptionStackTraceData))
                return;

            // Links each inner exception to its outer one and snapshots its trace with file info.
            // AddExceptionStackTrace later follows these links up to the outermost exception.
            var e = ex;
            Exception outerException = null;
            while (e != null)
            {
                if (outerException != null)
                    e.Data[OuterExceptionData] = outerException;

                // Capture stack trace including file names and line numbers
                e.Data[ExceptionStackTraceData] = new StackTrace(e, true);

                outerException = e;
                e = e.InnerException;
            }

            if (prepForRethrow)
            {
                // Preserve the stack trace for a later rethrow by passing the exception's data through
                // its deserialization constructor, which is non-public and therefore called via reflection.
                var serializationContext = new StreamingContext(StreamingContextStates.CrossAppDomain);
                // With the CrossAppDomain state, the Exception deserialization constructor moves
                // the current trace into the remote stack trace string. A later throw keeps that
                // string as a prefix.
                var serializationInfo = new SerializationInfo(typeof(Exception), new FormatterConverter());
                // Looked up once and kept static. Concurrent first calls resolve the same
                // constructor.
                if (serializationCtor == null)
                {
                    serializationCtor = typeof(Exception).GetConstructor(
                        BindingFlags.NonPublic | BindingFlags.Instance,
                        null,
                        new[] { typeof(SerializationInfo), typeof(StreamingContext) },
                        null);
                }
                ex.GetObjectData(serializationInfo, serializationContext);
                // Invoked on ex itself, not on a new object, so the existing exception's fields
                // are rewritten.
                serializationCtor.Invoke(ex, new object[] { serializationInfo, serializationContext });
            }
        }

        // data keys for storing additional stack trace information
        private const string OuterExceptionData = "rxouterexception";
        private const string ExceptionStackTraceData = "rxexceptionstacktrace";
        private const string ExtendedExceptionStackTraceData = "rxextendedexceptionstacktrace";

        private static ConstructorInfo serializationCtor;

        // fp
        private const int Fp_MaxStackFrames = 8;
        /// <summary>
        /// Five letters taken alternately from these two sets form the fingerprint, in the shape
        /// vowel, consonant, vowel, consonant, vowel.
        /// </summary>
        private static readonly char[] fp1 = new[] { 'A', 'E', 'I', 'O', 'U', 'Y' };
        private static readonly char[] fp2 = new[] { 'B', 'C', 'D', 'F', 'G', 'H', 'K', 'L', 'M', 'N', 'P', 'Q', 'R', 'S', 'T', 'V', 'W', 'X', 'Z' };

        private static void AddExceptionStackTrace(Exception e, StringBuilder text, StringBuilder fingerPrint)
        {
            AddExceptionStackTrace(e, text, fingerPrint, null);
        }

        private static void AddExceptionStackTrace(Exception e, StringBuilder text, StringBuilder fingerPrint, StringBuilder originalStackTrace)
        {
            var outerExceptionStack = new Stack<Exception>();

            // Step 1: Walk up to the outermost exception, then collect it and all its inner exceptions.
            Exception outerException = e;
            // Starts from the outermost exception recorded by PrepareExceptionStackTrace, so
            // formatting an inner exception still prints the whole chain.
            while (outerException.Data.Contains(OuterExceptionData) && outerException.Data[OuterExceptionData] != null)
            {
                outerException = (Exception)outerException.Data[OuterExceptionData];
            }

            while (outerException != null)
            {
                // Pushed outermost first, so enumerating the Stack yields the innermost exception
                // first.
                outerExceptionStack.Push(outerException);
                outerException = outerException.InnerException;
            }

            // Step 2: Output the messages as well as the stack traces from innermost (first) to outermost
            // (last) exception in order.
            bool stopFp = false;
            // Shared across all exceptions, so the fingerprint takes at most Fp_MaxStackFrames
            // frames in total, counted from the innermost exception.
            var stackFrameCountFp = 0;
            foreach (var ex in outerExceptionStack)
            {
                var exceptionName = ex.GetType().ToString();
                text.Append(exceptionName);
                text.Append(": ");
                text.AppendLine(ex.Message);
                // Every exception's type name enters the fingerprint, even after the frame cap or
                // a stop.
                fingerPrint.AppendLine(exceptionName);

                if (originalStackTrace != null)
                {
                    originalStackTrace.Append(exceptionName);
                    originalStackTrace.Append(": ");
                    originalStackTrace.AppendLine(ex.Message);
                    originalStackTrace.AppendLine(ex.StackTrace);
                }

                StackTrace stack = null;
                if (ex.Data.Contains(ExceptionStackTraceData))
                {
                    // Use stored stack trace from handler; generate and store if this is missing.
                    stack = ex.Data[ExceptionStackTraceData] as StackTrace;
                }
                // A missing or empty stored trace is rebuilt from the exception with file info.
                if (stack == null || stack.FrameCount == 0)
                {
                    stack = new StackTrace(ex, true);
                }

                StackFrame[] frames = stack.GetFrames() ?? new StackFrame[0];
                if (frames.Length == 0)
                {
                    // With no frames, this falls back to the runtime's trace text. If that text is
                    // null, AppendLine writes only a newline.
                    text.AppendLine(ex.StackTrace);
                }
                else
                {
                    AddFramesStackTrace(text, fingerPrint, ref stopFp, ref stackFrameCountFp, frames);
                }

                // append extended stack trace, if present
                if (ex.Data.Contains(ExtendedExceptionStackTraceData))
                {
                    var extendedStackTrace = ex.Data[ExtendedExceptionStackTraceData] as StackTrace;

                    if (extendedStackTrace != null)
                    {
                        var frames2 = extendedStackTrace.GetFrames();

                        if (frames2 != null && frames2.Length > 0)
                        {
                            AddFramesStackTrace(text, fingerPrint, ref stopFp, ref stackFrameCountFp, frames2);
                        }
                    }
                }
            }
        }

        private static void AddFramesStackTrace(StringBuilder text, StringBuilder fingerPrint, ref bool stopFp, ref int stackFrameCountFp, IEnumerable<StackFrame> frames)
        {
            foreach (StackFrame sf in frames)
            {
                // Incremented before the cap test, so the first 8 frames counted qualify.
                ++stackFrameCountFp;

                var file = sf.GetFileName();
                var line = sf.GetFileLineNumber();
                var column = sf.GetFileColumnNumber();

                var addr = "+0x" + sf.GetILOffset().ToString("x");
                // Prints "file:line n;column" when line info exists, otherwise the IL offset in
                // hex, e.g. "+0x1a".
                var sourceInfo = line > 0 ? (file ?? "(unknown)") + ":line " + line + ";" + column : addr;

                var unknownMethodName = "[unknownMethod]";
                var paramstring = string.Empty;
                var type = "[unknownType]";

                var method = sf.GetMethod();
                if (method != null)
                {
                    unknownMethodName = method.Name;
                    var paramlist = new List<string>();
                    foreach (var param in method.GetParameters())
                    {
                        paramlist.Add(param.ParameterType.Name + " " + param.Name);
                    }
                    paramstring = string.Join(",", paramlist.ToArray());
                    var mtype = method.ReflectedType;
                    if (mtype != null)
                    {
                        type = mtype.FullName;
                    }

                    // stopFp is passed by ref. Once a Control WndProc frame appears, no later
                    // frame of this or any following exception enters the fingerprint.
                    if (type.EndsWith("Control") && unknownMethodName == "WndProc" && !stopFp) // avoid WndProc handler stuff in fingerprints
                    {
                        stopFp = true;
                    }
                    else if (type.EndsWith("StackBuilderSink") && unknownMethodName == "_PrivateProcessMessage")
                    {
                        // The rest of a webservice call's trace is of no interest
                        return;
                    }
                }

                text.AppendLine("  " + type + "." + unknownMethodName + "(" + paramstring + ") " + sourceInfo);

                // Fingerprint lines use the IL offset, never file and line, so they do not depend
                // on whether symbols are present.
                if (stackFrameCountFp <= Fp_MaxStackFrames && !stopFp && fingerPrint != null)
                    fingerPrint.AppendLine(type + "." + unknownMethodName + "." + paramstring + addr);
            }
        }

        /// <summary>
        /// Example: hash 100 gives fp1[100%6=4]='U', then 16 gives fp2[16]='W', then 0 gives
        /// 'A','B','A', so the result is "UWABA". There are only 6*19*6*19*6 = 77,976 possible
        /// codes. string.GetHashCode is not guaranteed equal across runtimes or process bitness.
        /// </summary>
        private static string GetFingerprintFromString(string s)
        {
            var hash = s.GetHashCode();
            if (hash < 0)
                hash = -hash;

            var result = string.Empty;
            result += fp1[hash % fp1.Length];
            hash /= fp1.Length;
            result += fp2[hash % fp2.Length];
            hash /= fp2.Length;
            result += fp1[hash % fp1.Length];
            hash /= fp1.Length;
            result += fp2[hash % fp2.Length];
            hash /= fp2.Length;
            result += fp1[hash % fp1.Length];
            return result;
        }
    }
}
