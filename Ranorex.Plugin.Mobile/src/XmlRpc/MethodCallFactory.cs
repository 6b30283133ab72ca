/*
 * Builds XML-RPC method calls for the mobile plugin's remote side. A static table maps each wire
 * method name to a ParamsContract that describes its ordered arguments, and the static constructor
 * fills this table once. CreateMethodCall looks up the name, validates the arguments against the
 * contract, then converts them into Parameter values. During conversion, enums become strings, and
 * longs are narrowed to int unless UpdateI8Tag(true) has been called. The shared HasI8Tag flag
 * therefore affects every call created after it changes, and an unregistered name yields null and
 * a logged warning instead of an exception.
 */
using NLog;
using Ranorex.Core;
using Ranorex.Core.Remoting;
using System;
using System.Collections.Generic;

namespace Ranorex.Plugin.Mobile.XmlRpc
{
	/// <summary>
	/// A generic method-call factory.
	/// All registered methods will be validated for correct signature.
	/// </summary>
	internal static class MethodCallFactory
	{
		/// <summary>
		/// The constant values, not the nested class paths, are what is sent as MethodName and used
		/// as dictionary keys, so changing a value changes the wire protocol.
		/// </summary>
		public static class CallNames
		{
			/// <summary>
			/// Call names for discovery
			/// </summary>
			public static class Disovery
			{
				/// <summary>
				/// Registered with an empty contract, so a discovery call takes no arguments.
				/// </summary>
				public const string Request = "DiscoveryRequest";
			}

			/// <summary>
			/// Device call names
			/// </summary>
			public static class Device
			{
				/// <summary>
				/// These event names are never added to methodCallSignatures, so CreateMethodCall
				/// returns null for them.
				/// </summary>
				public static class Events
				{
					public const string AppStatus = "ApplicationStatus";
					public const string AppListChanged = "RegisteredAppsChanged";
				}

				public const string GetInstalledApps = "GetAppList";
				public const string GetRunningApp = "GetActiveApp";
				public const string StartApp = "StartApplication";
				/// <summary>
				/// Holds the same string as Disovery.Request, so it resolves to that single
				/// empty-argument contract; registering it separately would make Dictionary.Add
				/// throw on the duplicate key.
				/// </summary>
				public const string GetPlatformInfo = "DiscoveryRequest";
				public const string GetLog = "GetLog";
				public const string CloseApp = "CloseApp";
				public const string InvokeAction = "InvokeActionEx";

                /// <summary>
                /// Registered with one required int, SequenceNumber.
                /// </summary>
                public const string Syn = "Syn";

				/// <summary>
				/// Platform specific InvokeActions.
				/// Invoke actions are custom actions using the invoke/@name element
				/// after the respoonse version 1.9.3 you need the invoke/device element
				/// indicationg the platform of the custom action
				/// </summary>
				public static class InvokeActions
				{
					// Android
					public const string GetCalls = "GetCalls";
					/// <summary>
					/// None of the InvokeActions constants is a key in methodCallSignatures, so
					/// they cannot be passed directly as the action to CreateMethodCall.
					/// </summary>
					public const string GetSms = "GetSms";
					public const string GetDeviceInfo = "GetDeviceInfo";
					public const string GetContacts = "GetContacts";

					// Android Emulator Only
					public const string EnableWifi = "EnableWifi";
					public const string EnableBluetooth = "EnableBluetooth";
					public const string MockGps = "MockGps";
				}
			}

			/// <summary>
			/// Application call names
			/// </summary>
			public static class Application
			{
				/// <summary>
				/// Application generic call names
				/// </summary>
				public static class Get
				{
					public const string RootId = "GetRootId";
					public const string Properties = "GetProperties";
					public const string ChildrenIds = "GetChildrenIds";
					public const string Children = "GetChilds";
					public const string FullHierachy = "GetFullHierachy";
					public const string FromPoint = "FindFromPoint";
				}

				/// <summary>
				/// Application replay call names
				/// </summary>
				public static class Replay
				{
					// Mouse stuff
					public const string Touch = "ReplayTouch";
					public const string Swipe = "ReplaySwipe";

					// Child controls
					public const string TouchClickChild = "ReplayClickChild";

					// Keypad stuff
					public const string TouchClick = "ReplayClick";
					public const string KeySequence = "ReplayKeySequence";
					/// <summary>
					/// Unlike its neighbours this value is all lowercase; the dictionary uses the
					/// default case-sensitive comparer, so callers must pass exactly this string.
					/// </summary>
					public const string SetValue = "replaysetvalue";
					public const string SetValueChild = "ReplaySetValueChild";
					public const string InvokeAction = "ReplayAction";
					public const string InvokeActionChild = "ReplayInvokeActionChild";
				}

				/// <summary>
				/// Miscellaneous application call names
				/// </summary>
				public static class Misc
				{
					/// <summary>
					/// Lookup is by this string value, so its spelling must match what the remote
					/// side expects regardless of the constant's name.
					/// </summary>
					public const string Highlight = "Hilight";
					public const string HighlightChild = "HighlightChild";
					public const string Screenshot = "GetScreenshot";
					public const string SetRawRecording = "SetRawRecording";
					public const string Handshake = "StartupHandshake";
					public const string EnsureVisible = "EnsureVisible";
					public const string EnsureVisibleChild = "EnsureVisibleChild";
					public const string SetRuntimeConfiguration = "SetRuntimeConfiguration";
				}
			}
		}

		#region Fields
		/// <summary>
		/// Used only to warn when CreateMethodCall gets an action with no registered contract.
		/// </summary>
		static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Storage for all methodcall signatures
		/// </summary>
		static readonly Dictionary<string, ParamsContract> methodCallSignatures = new Dictionary<string, ParamsContract>();
		#endregion

		/// <summary>
		/// Starts false, so every long argument is narrowed to int until UpdateI8Tag(true) is
		/// called; the flag is shared by all callers of this static class.
		/// </summary>
		static bool HasI8Tag = false;

		/// <summary>
		/// Runs once before first use of the class; Dictionary.Add throws on a repeated key, so
		/// each registered name must be distinct or type initialization fails.
		/// </summary>
		static MethodCallFactory()
		{
			// discovery
			methodCallSignatures.Add(
				CallNames.Disovery.Request,
				new ParamsContract());

			// device
			methodCallSignatures.Add(
				CallNames.Device.GetInstalledApps,
				new ParamsContract());
			methodCallSignatures.Add(
				CallNames.Device.GetRunningApp,
				new ParamsContract());
			// All three arguments are required and must come in this order: start args string,
			// reset flag, then URL string.
			methodCallSignatures.Add(
				CallNames.Device.StartApp,
				new ParamsContract<string, bool, string>(
					new ParamsContractEntry<string> { Required = true, ArgumentName = "ApplicationStartArgs" },
					new ParamsContractEntry<bool> { Required = true, ArgumentName = "ResetInitialState" },
					new ParamsContractEntry<string> { Required = true, ArgumentName = "URL" }));
			methodCallSignatures.Add(
				CallNames.Device.GetLog,
				new ParamsContract());
			methodCallSignatures.Add(
				CallNames.Device.CloseApp,
				new ParamsContract<string>(
					new ParamsContractEntry<string> { Required = true, ArgumentName = "AppPlatformName" }));

			// Syn carries a single required int sequence number.
			methodCallSignatures.Add(
				CallNames.Device.Syn,
				new ParamsContract<int>(
					new ParamsContractEntry<int> { Required = true, ArgumentName = "SequenceNumber" }));

			// app
			methodCallSignatures.Add(
				CallNames.Application.Get.RootId,
				new ParamsContract());
			// Element ids are declared long throughout, matching callers' values before
			// ToXmlRpcParameters narrows them.
			methodCallSignatures.Add(
				CallNames.Application.Get.Properties,
				new ParamsContract<long, bool>(
					new ParamsContractEntry<long> { Required = true, ArgumentName = "ElementId" },
					new ParamsContractEntry<bool> { Required = true, ArgumentName = "Dynamic" }));
			methodCallSignatures.Add(
				CallNames.Application.Get.ChildrenIds,
				new ParamsContract<long>(
					new ParamsContractEntry<long> { Required = true, ArgumentName = "ElementId" }));
			methodCallSignatures.Add(
				CallNames.Application.Get.Children,
				new ParamsContract<long>(
					new ParamsContractEntry<long> { Required = true, ArgumentName = "ElementId" }));
			methodCallSignatures.Add(
				CallNames.Application.Get.FullHierachy,
				new ParamsContract());
			// Coordinates are plain ints, so they pass through ToXmlRpcParameters unchanged.
			methodCallSignatures.Add(
				CallNames.Application.Get.FromPoint,
				new ParamsContract<int, int>(
					new ParamsContractEntry<int> { Required = true, ArgumentName = "X" },
					new ParamsContractEntry<int> { Required = true, ArgumentName = "Y" }));

			// Only the trailing Duration is optional, so a three-argument call (id, location,
			// action) is also valid.
			methodCallSignatures.Add(
				CallNames.Application.Replay.Touch,
				new ParamsContract<long, string, string, int>(
					new ParamsContractEntry<long> { Required = true, ArgumentName = "ElementId" },
					new ParamsContractEntry<string> { Required = true, ArgumentName = "ElementLocation" },
					new ParamsContractEntry<string> { Required = true, ArgumentName = "Action" },
					new ParamsContractEntry<int> { Required = false, ArgumentName = "Duration" }));

			// All six arguments are required; Distance is a string while Angle is a double.
			methodCallSignatures.Add(
				CallNames.Application.Replay.Swipe,
				new ParamsContract<long, string, double, string, int, int>(
					new ParamsContractEntry<long> { Required = true, ArgumentName = "ElementId" },
					new ParamsContractEntry<string> { Required = true, ArgumentName = "ElementLocation" },
					new ParamsContractEntry<double> { Required = true, ArgumentName = "Angle" },
					new ParamsContractEntry<string> { Required = true, ArgumentName = "Distance" },
					new ParamsContractEntry<int> { Required = true, ArgumentName = "Duration" },
					new ParamsContractEntry<int> { Required = true, ArgumentName = "Steps" }));

			// As with Touch, the final Duration may be omitted.
			methodCallSignatures.Add(
				CallNames.Application.Replay.TouchClick,
				new ParamsContract<long, string, bool, int>(
					new ParamsContractEntry<long> { Required = true, ArgumentName = "ElementId" },
					new ParamsContractEntry<string> { Required = true, ArgumentName = "ElementLocation" },
					new ParamsContractEntry<bool> { Required = true, ArgumentName = "IsLongClick" },
                    new ParamsContractEntry<int> { Required = false, ArgumentName = "Duration" }));

			methodCallSignatures.Add(
				CallNames.Application.Replay.KeySequence,
				new ParamsContract<long, string>(
					new ParamsContractEntry<long> { Required = true, ArgumentName = "ElementId" },
					new ParamsContractEntry<string> { Required = true, ArgumentName = "KeySequence" }));

			// Value is typed object, so any value type is accepted here; an enum value would be
			// sent as its string form.
			methodCallSignatures.Add(
				CallNames.Application.Replay.SetValue,
				new ParamsContract<long, object, string>(
					new ParamsContractEntry<long> { Required = true, ArgumentName = "ElementId" },
					new ParamsContractEntry<object> { Required = true, ArgumentName = "Value" },
					new ParamsContractEntry<string> { Required = true, ArgumentName = "Attribute" }));

			// Param0 and Param1 default to null, and AllowAdditionalParameters is set here but not
			// on InvokeActionChild below.
			methodCallSignatures.Add(
				CallNames.Application.Replay.InvokeAction,
				new ParamsContract<long, string, object, object>(
					new ParamsContractEntry<long> { Required = true, ArgumentName = "ElementId" },
					new ParamsContractEntry<string> { Required = true, ArgumentName = "ActionName" },
					new ParamsContractEntry<object> { Required = false, ArgumentName = "Param0", DefaultValue = null },
					new ParamsContractEntry<object> { Required = false, ArgumentName = "Param1", DefaultValue = null })
				{ AllowAdditionalParameters = true });

			// The child variant inserts ChildId right after ElementId; otherwise it mirrors
			// TouchClick.
			methodCallSignatures.Add(
				CallNames.Application.Replay.TouchClickChild,
				new ParamsContract<long, long, string, bool, int>(
					new ParamsContractEntry<long> { Required = true, ArgumentName = "ElementId" },
					new ParamsContractEntry<long> { Required = true, ArgumentName = "ChildId" },
					new ParamsContractEntry<string> { Required = true, ArgumentName = "ElementLocation" },
					new ParamsContractEntry<bool> { Required = true, ArgumentName = "IsLongClick" },
                    new ParamsContractEntry<int>  { Required = false, ArgumentName = "Duration" }));

			methodCallSignatures.Add(
				CallNames.Application.Replay.SetValueChild,
				new ParamsContract<long, long, object, string>(
					new ParamsContractEntry<long> { Required = true, ArgumentName = "ElementId" },
					new ParamsContractEntry<long> { Required = true, ArgumentName = "ChildId" },
					new ParamsContractEntry<object> { Required = true, ArgumentName = "Value" },
					new ParamsContractEntry<string> { Required = true, ArgumentName = "Attribute" }));

			// Same shape as InvokeAction plus ChildId, but without AllowAdditionalParameters.
			methodCallSignatures.Add(
				CallNames.Application.Replay.InvokeActionChild,
				new ParamsContract<long, long, string, object, object>(
					new ParamsContractEntry<long> { Required = true, ArgumentName = "ElementId" },
					new ParamsContractEntry<long> { Required = true, ArgumentName = "ChildId" },
					new ParamsContractEntry<string> { Required = true, ArgumentName = "ActionName" },
					new ParamsContractEntry<object> { Required = false, ArgumentName = "Param0", DefaultValue = null },
					new ParamsContractEntry<object> { Required = false, ArgumentName = "Param1", DefaultValue = null }));

			// New Replay Actions not using the Invoke function
			methodCallSignatures.Add(Capabilities.Actions.SetOrientationAction.ActionName, Capabilities.Actions.SetOrientationAction.ParamsContract);
			// Both the element id and the highlight Timeout are required.
			methodCallSignatures.Add(
				CallNames.Application.Misc.Highlight,
				new ParamsContract<long, int>(
					new ParamsContractEntry<long> { Required = true, ArgumentName = "ElementId" },
					new ParamsContractEntry<int> { Required = true, ArgumentName = "Timeout" }));
			methodCallSignatures.Add(
				CallNames.Application.Misc.HighlightChild,
				new ParamsContract<long, long, int>(
					new ParamsContractEntry<long> { Required = true, ArgumentName = "ElementId" },
					new ParamsContractEntry<long> { Required = true, ArgumentName = "HighlightChild" },
					new ParamsContractEntry<int> { Required = true, ArgumentName = "Timeout" }));
			// Format is limited to "jpeg" or "png" through ValidValues.
			methodCallSignatures.Add(
				CallNames.Application.Misc.Screenshot,
				new ParamsContract<long, string, int>(
					new ParamsContractEntry<long> { Required = true, ArgumentName = "ElementId" },
					new ParamsContractEntry<string> { Required = true, ArgumentName = "Format", ValidValues = { "jpeg", "png" } },
					new ParamsContractEntry<int> { Required = true, ArgumentName = "Compression" }));
			methodCallSignatures.Add(
				CallNames.Application.Misc.Handshake,
				new ParamsContract());
			// Takes a single required bool.
			methodCallSignatures.Add(
				CallNames.Application.Misc.SetRawRecording,
				new ParamsContract<bool>(
					new ParamsContractEntry<bool> { Required = true, ArgumentName = "isRawRecording" }));
			methodCallSignatures.Add(
				CallNames.Application.Misc.EnsureVisible,
				new ParamsContract<long>(
					new ParamsContractEntry<long> { Required = true, ArgumentName = "ElementId" }));
			methodCallSignatures.Add(
				CallNames.Application.Misc.EnsureVisibleChild,
				new ParamsContract<long, long>(
					new ParamsContractEntry<long> { Required = true, ArgumentName = "ElementId" },
					new ParamsContractEntry<long> { Required = true, ArgumentName = "ChildId" }));
					
			// Only Name is declared, and additional parameters are allowed, so the device action's
			// own arguments follow it.
			methodCallSignatures.Add(
				CallNames.Device.InvokeAction,
				new ParamsContract<string>(
					new ParamsContractEntry<string> { Required = true, ArgumentName = "Name" })
				{ AllowAdditionalParameters = true });
			// The configuration is passed as one RpcStruct rather than as separate arguments.
			methodCallSignatures.Add(
				CallNames.Application.Misc.SetRuntimeConfiguration,
				new ParamsContract<RpcStruct>(
					new ParamsContractEntry<RpcStruct> { Required = true, ArgumentName = "RuntimeConfiguration" }));
		}

		/// <summary>
		/// Set it to true to send long arguments unchanged; false restores narrowing to int for all
		/// later calls.
		/// </summary>
		public static void UpdateI8Tag(bool bTag)
		{
			HasI8Tag = bTag;
		}
		/// <summary>
		/// Returns null for unknown actions; otherwise returns a MethodCall whose Parameters follow
		/// the order of arguments.
		/// </summary>
		public static MethodCall CreateMethodCall(string action, params object[] arguments)
		{
			ParamsContract paramsContract;
			// Lookup is ordinal and case-sensitive, so the action must equal a registered constant
			// exactly.
			if (methodCallSignatures.TryGetValue(action, out paramsContract))
			{
				// Validation runs on the caller's original values, before enums are stringified
				// and longs narrowed, so it sees the types the contract declares.
				paramsContract.Validate(arguments);
				List<Parameter> parameters = ToXmlRpcParameters(arguments);
				return new MethodCall()
				{
					MethodName = action,
					Parameters = parameters
				};
			}

			// No exception is raised here, so callers must check for a null result.
			logger.Warn("Method call factory didn't have a registered MethodCall for action with name '{0}'.", action);
			return null;
		}

		/// <summary>
		/// Converts any parameters with enum values to string representations
		/// </summary>
		/// <param name="arguments">parameters</param>
		private static List<Parameter> ToXmlRpcParameters(params object[] arguments)
		{
			// One Parameter is produced per argument, keeping the argument order.
			var newParameters = new List<Parameter>();
			foreach (var argument in arguments)
			{
				// Enums are replaced by ValueConverter.ToFriendlyString's result; other values
				// pass through unchanged.
				var argumentValue = argument.GetType().IsEnum
					? ValueConverter.ToFriendlyString(argument)
					: argument;
				
				// The type test uses the original argument, so only genuine long arguments are
				// affected, never converted enums.
				if(argument.GetType().Equals(typeof(long)) && !HasI8Tag)
				{
					// For example, ElementId 42L becomes int 42; a long outside the int range,
					// such as 3000000000, makes Convert.ToInt32 throw OverflowException.
					argumentValue = Convert.ToInt32(argument);
				}
				// Value.Create wraps the possibly converted value, so the sent type follows the
				// conversions above.
				newParameters.Add(new Parameter() { Value = Value.Create(argumentValue) });
			}
			return newParameters;
		}
	}
}
