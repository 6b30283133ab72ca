/*
 * Turns Android instrumentation and deployment failures into user-facing text, and can change
 * AndroidOptions in response to a recognized failure. Both work by searching Exception.Message for
 * the marker substrings below. FormatErrorMessage routes by exception type to one of three
 * matchers, each filling a resource format string with the source APK. AdjustSettingsForException
 * edits InstrumentationOptions in place and returns a description of the change, and
 * FormatAutoDetectInformation joins such descriptions into one notice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ranorex.Core.Instrumentation;

namespace Ranorex.Controls.Instrumentation.Helpers
{
	internal static class AndroidInstrumentationErrorHelper
	{
		/// <summary>
		/// Markers are matched with string.Contains, which compares ordinally and case-sensitively.
		/// A message holding none of them gets generic text and no setting change.
		/// </summary>
		private static string MultidexMissingError = "org.jf.dexlib2.writer.DexWriter.writeDebugAndCodeItems(DexWriter.java:"; // instrumetation option -multidex
		private static string NoRes1OptionRequired = "brut.androlib.AndrolibException: brut.common.BrutException: could not exec";
		/// <summary>
		/// This marker begins with all of NoRes1OptionRequired, so a message containing it also
		/// matches the NoRes1 check wherever that check runs first.
		/// </summary>
		private static string NoRes2OptionRequired = "brut.androlib.AndrolibException: brut.common.BrutException: could not exec (exit code =";
		private static string NoRes3OptionRequired = "Failed to recompile the instrumented code. See details for more information: W: max res";
		private static string StaticOptionRequired = "Must be between v0 and v15, inclusive.";
		private static string ABISError = "INSTALL_FAILED_NO_MATCHING_ABIS";
		private static string ABIS2Error = "INSTALL_FAILED_CPU_ABI_INCOMPATIBLE";
		private static string OlderSdkError = "INSTALL_FAILED_OLDER_SDK";
		private static string UpdateError = "INSTALL_FAILED_UPDATE_INCOMPATIBLE";
		private static string TestOnlyError = "INSTALL_FAILED_TEST_ONLY";// instrumetation option setTestOnly="false"
		private static string ExtractNativeLibs = "INSTALL_FAILED_INVALID_APK: Failed to extract native libraries";  // instrumetation option extractNativeLibs="true"
		private static string TimeoutError = "Process did not finish within the specified timeout";
		/// <summary>
		/// Marks where a bracketed failure code starts; ErrorToTextOtherException cuts the text
		/// after it out of the message.
		/// </summary>
		private static string GeneralAdbError = ": Failure [";

		/// <summary>
		/// The exception's type picks one of three matchers: InvalidOperationException,
		/// TimeoutException, or anything else. Whatever text the matcher returns is followed by two
		/// line breaks.
		/// </summary>
		public static string FormatErrorMessage(this Exception exception, AndroidOptions androidOptions)
		{
			var errorText = new StringBuilder(256);

			if (exception is InvalidOperationException)
			{
				errorText.Append(ErrorToTextInvalidOperationException(exception, androidOptions));
			}
			else if (exception is TimeoutException)
			{
				errorText.Append(ErrorToTextTimeoutException(exception, androidOptions));
			}
			else
			{
				errorText.Append(ErrorToTextOtherException(exception, androidOptions));
			}

			errorText.Append(Environment.NewLine);
			errorText.Append(Environment.NewLine);

			return errorText.ToString();
		}

		/// <summary>
		/// Checks the markers in the order below and acts on the first match only, changing
		/// androidOptions.InstrumentationOptions in place. It returns the resource text describing
		/// the change, or null when no marker matches and nothing changed.
		/// </summary>
		public static string AdjustSettingsForException(this Exception exception, AndroidOptions androidOptions)
		{
			// Escalates over repeated calls when both flags start false. The first call sets
			// MultidexApplication, the second sets RedistributedSmali, and every later call
			// appends " -multidex" to InstrumentationFlags again.
			if (exception.Message.Contains(MultidexMissingError))
			{
				if (androidOptions.InstrumentationOptions.RedistributedSmali)
				{ // this should not happen, but just in case
					androidOptions.InstrumentationOptions.InstrumentationFlags = androidOptions.InstrumentationOptions.InstrumentationFlags + " -multidex";
					return string.Format(Properties.Resources.ModifiedInstrumentationFlags, "-multidex");
				}
				else if (androidOptions.InstrumentationOptions.MultidexApplication)
				{
					androidOptions.InstrumentationOptions.RedistributedSmali = true;
					return Properties.Resources.ModifiedRedistributeSmali;
				}
				else
				{
					androidOptions.InstrumentationOptions.MultidexApplication = true;
					return Properties.Resources.ModifiedMultidexApplication;
				} 
			}
			else if (exception.Message.Contains(NoRes1OptionRequired) || exception.Message.Contains(NoRes2OptionRequired) || exception.Message.Contains(NoRes3OptionRequired))
			{
				if (androidOptions.InstrumentationOptions.AvoidResourcesDecompiling)
				{ // this should not happen, but just in case
					androidOptions.InstrumentationOptions.InstrumentationFlags = androidOptions.InstrumentationOptions.InstrumentationFlags + " -nores";
					return string.Format(Properties.Resources.ModifiedInstrumentationFlags, "-nores");
				}
				else
				{
					androidOptions.InstrumentationOptions.AvoidResourcesDecompiling = true;
					return Properties.Resources.ModifiedAvoidResourcesDecompiling;
				}
			}
			else if (exception.Message.Contains(StaticOptionRequired))
			{
				if (androidOptions.InstrumentationOptions.StaticInstrumentation)
				{ // this should not happen, but just in case
					androidOptions.InstrumentationOptions.InstrumentationFlags = androidOptions.InstrumentationOptions.InstrumentationFlags + " -static";
					return string.Format(Properties.Resources.ModifiedInstrumentationFlags, "-static");
				}
				else
				{
					androidOptions.InstrumentationOptions.StaticInstrumentation = true;
					return Properties.Resources.ModifiedStaticInstrumentation;
				}
			}
			else if (exception.Message.Contains(TestOnlyError))
			{
				androidOptions.InstrumentationOptions.SetTestOnlyFalse = true;
				return Properties.Resources.ModifiedSetTestOnly;
			}
			else if (exception.Message.Contains(ExtractNativeLibs))
			{
				androidOptions.InstrumentationOptions.ExtractNativeLibs = true;
				return Properties.Resources.ModifiedExtractNativeLibs;
			}

			return null;
		}

		/// <summary>
		/// Starts with the InstrumentationAutoDetectInformation text, with no line break after it,
		/// then adds each setting as " setting;" on its own line. An empty list yields the header
		/// alone.
		/// </summary>
		public static string FormatAutoDetectInformation(List<string> modifiedSettings)
		{
			var errorText = new StringBuilder();
			errorText.Append(Properties.Resources.InstrumentationAutoDetectInformation);
			foreach (var setting in modifiedSettings)
			{
				errorText.AppendLine($" {setting};");
			}

			return errorText.ToString();
		}

		/// <summary>
		/// Checks the markers in order and returns the message for the first hit; a message
		/// matching none gets the generic instrumentation-failed text.
		/// </summary>
		private static string ErrorToTextInvalidOperationException(Exception exception, AndroidOptions androidOptions)
		{
			if (exception.Message.Contains(MultidexMissingError))
			{
				return ErrorStringFormat(Properties.Resources.AndroidInstumentationMultidexError, androidOptions);
			}
			else if (exception.Message.Contains(NoRes1OptionRequired))
			{
				return ErrorStringFormat(Properties.Resources.AndroidInstumentationNores1Error, androidOptions);
			}
			else if (exception.Message.Contains(StaticOptionRequired))
			{
				return ErrorStringFormat(Properties.Resources.AndroidInstumentationStaticError, androidOptions);
			}
			else if (exception.Message.Contains(TestOnlyError))
			{
				return ErrorStringFormat(Properties.Resources.AndroidInstrumentationTestOnlyError, androidOptions);
			}
			else if (exception.Message.Contains(ExtractNativeLibs))
			{
				return ErrorStringFormat(Properties.Resources.AndroidInstrumentationExtractNativeLibsError, androidOptions);
			}

			return ErrorStringFormat(Properties.Resources.AndroidInstumentProgressPageInstrumentationFailed, androidOptions);
		}

		/// <summary>
		/// If the message lacks the timeout marker, the default timeout text is used.
		/// </summary>
		private static string ErrorToTextTimeoutException(Exception exception, AndroidOptions androidOptions)
		{
			if (exception.Message.Contains(TimeoutError))
			{
				return ErrorStringFormat(Properties.Resources.AndroidInstumentationTimeoutError, androidOptions);
			}

			return ErrorStringFormat(Properties.Resources.AndroidInstumentationDefaultTimeoutError, androidOptions);
		}

		/// <summary>
		/// Both ABI markers share one message. The last check, GeneralAdbError, catches any other
		/// bracketed failure before the generic deployment-failed text.
		/// </summary>
		private static string ErrorToTextOtherException(Exception exception, AndroidOptions androidOptions)
		{
			if (exception.Message.Contains(ABISError) || exception.Message.Contains(ABIS2Error))
			{
				return ErrorStringFormat(Properties.Resources.AndroidInstumentationAbisError, androidOptions);
			}
			else if (exception.Message.Contains(OlderSdkError))
			{
				return ErrorStringFormat(Properties.Resources.AndroidInstumentationOlderSdkError, androidOptions);
			}
			else if (exception.Message.Contains(UpdateError))
			{
				return ErrorStringFormat(Properties.Resources.AndroidInstumentationUpdateError, androidOptions);
			}
			else if (exception.Message.Contains(NoRes2OptionRequired))
			{
				return ErrorStringFormat(Properties.Resources.AndroidInstumentationNores2Error, androidOptions);
			}
			else if (exception.Message.Contains(NoRes3OptionRequired))
			{
				return ErrorStringFormat(Properties.Resources.AndroidInstumentationNores3Error, androidOptions);
			}
			else if (exception.Message.Contains(GeneralAdbError))
			{
				// Details run from just after the marker to the next colon, else to the next
				// closing bracket, else to the end of the message. For "x: Failure [CODE: why]"
				// that gives "CODE", and for "x: Failure [CODE]" it also gives "CODE".
				var substringIndex = exception.Message.IndexOf(GeneralAdbError) + GeneralAdbError.Length;
				var substringIndex2 = exception.Message.IndexOf(":", substringIndex);
				if (substringIndex2 < 0)
				{
					substringIndex2 = exception.Message.IndexOf("]", substringIndex);
				}
				if (substringIndex2 < 0)
				{
					substringIndex2 = exception.Message.Length;
				}
				var errorDetails = exception.Message.Substring(substringIndex, substringIndex2 - substringIndex);
				return ErrorStringFormat2Params(Properties.Resources.AndroidInstumentationGeneralAdbError, errorDetails, androidOptions);
			}

			return ErrorStringFormat(Properties.Resources.AndroidInstumentProgressPageDeploymentFailed, androidOptions);
		}

		/// <summary>
		/// The format strings take the source APK as {0}, and the two-argument form adds the
		/// extracted details as {1}.
		/// </summary>
		private static string ErrorStringFormat2Params(string msg1, string msg2, AndroidOptions androidOptions)
		{
			return string.Format(msg1, androidOptions.SourceApk, msg2);
		}

		private static string ErrorStringFormat(string msg, AndroidOptions androidOptions)
		{
			return string.Format(msg, androidOptions.SourceApk);
		}
	}
}
