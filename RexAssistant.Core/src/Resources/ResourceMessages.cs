/*
 * Exposes each localized message as a static string property whose lookup key is the property's
 * own name, taken through nameof. Every access runs a fresh lookup in the Messages resource
 * manager, so the text follows the current UI culture at the time it is read, and nothing is
 * cached here. A key missing from the resources yields the key itself; for example, a missing
 * Error_Generic entry shows the literal text Error_Generic.
 */
namespace RexAssistant.Core.Resources
{
    /// <summary>
    /// Centralized user-facing messages from .resx. Add new messages to Messages.resx and the designer, then expose here.
    /// </summary>
    public static class ResourceMessages
    {
        /// <summary>
        /// Toolbar, policy and options page texts. The options panel reads the checkbox label, the
        /// disabled-by-admin tooltip and the question asked before the assistant is switched off.
        /// </summary>
        public static string Toolbar_RexAssistantLabel => GetString(nameof(Toolbar_RexAssistantLabel));
        public static string Toolbar_AssistantDisabledByUser => GetString(nameof(Toolbar_AssistantDisabledByUser));
        public static string Policy_AssistantDisabledByAdmin => GetString(nameof(Policy_AssistantDisabledByAdmin));
        public static string OptionsPanel_EnabledCheckboxLabel => GetString(nameof(OptionsPanel_EnabledCheckboxLabel));
        public static string OptionsPanel_SessionLossWarning => GetString(nameof(OptionsPanel_SessionLossWarning));
        /// <summary>
        /// Renaming any property here changes the key it looks up, because nameof supplies the key.
        /// The resx entry must be renamed along with it, or the key name will be shown in place of
        /// the text.
        /// </summary>
        public static string Error_Unexpected => GetString(nameof(Error_Unexpected));
        public static string Error_AuthenticationHeaderMissing => GetString(nameof(Error_AuthenticationHeaderMissing));
        public static string Error_LicenseTypeNotRecognized => GetString(nameof(Error_LicenseTypeNotRecognized));
        public static string Error_InvalidRequest => GetString(nameof(Error_InvalidRequest));
        public static string Error_LicenseValidationFailed => GetString(nameof(Error_LicenseValidationFailed));
        public static string Error_LicenseExpired => GetString(nameof(Error_LicenseExpired));
        public static string Error_LicenseSuspended => GetString(nameof(Error_LicenseSuspended));
        public static string Error_LicenseOverdue => GetString(nameof(Error_LicenseOverdue));
        public static string Error_LicenseTierInsufficient => GetString(nameof(Error_LicenseTierInsufficient));
        public static string Error_SelfHostedNotSupported => GetString(nameof(Error_SelfHostedNotSupported));
        public static string Error_DailyRequestLimitReached => GetString(nameof(Error_DailyRequestLimitReached));
        public static string Error_DailyTokenLimitReached => GetString(nameof(Error_DailyTokenLimitReached));
        public static string Error_ServiceUnavailable => GetString(nameof(Error_ServiceUnavailable));
        public static string Error_ServiceRejectedRequest => GetString(nameof(Error_ServiceRejectedRequest));
        public static string Error_RequestBlocked => GetString(nameof(Error_RequestBlocked));
        public static string Error_RequestTimeout => GetString(nameof(Error_RequestTimeout));
        public static string Error_InternalServerError => GetString(nameof(Error_InternalServerError));
        public static string Error_Generic => GetString(nameof(Error_Generic));
        public static string Error_NetworkOffline => GetString(nameof(Error_NetworkOffline));
        public static string Error_TrialExpired => GetString(nameof(Error_TrialExpired));
        public static string Error_TrialActivationLimitReached => GetString(nameof(Error_TrialActivationLimitReached));
        /// <summary>
        /// Validation texts covering a null chat or clear-history request, an invalid session id,
        /// an empty message and an over-long message.
        /// </summary>
        public static string Validation_ChatRequestNull => GetString(nameof(Validation_ChatRequestNull));
        public static string Validation_SessionIdInvalid => GetString(nameof(Validation_SessionIdInvalid));
        public static string Validation_MessageEmpty => GetString(nameof(Validation_MessageEmpty));
        public static string Validation_MessageTooLong => GetString(nameof(Validation_MessageTooLong));
        public static string Validation_ClearHistoryRequestNull => GetString(nameof(Validation_ClearHistoryRequestNull));
        /// <summary>
        /// Texts named for the chat view model: initialization, sending, retrying, clearing,
        /// cancellation and incomplete or missing responses.
        /// </summary>
        public static string ViewModel_LicenseNotSupported => GetString(nameof(ViewModel_LicenseNotSupported));
        public static string ViewModel_InitializationFailed => GetString(nameof(ViewModel_InitializationFailed));
        public static string ViewModel_MessageEmpty => GetString(nameof(ViewModel_MessageEmpty));
        public static string ViewModel_ValidationFailed => GetString(nameof(ViewModel_ValidationFailed));
        public static string ViewModel_RequestCancelled => GetString(nameof(ViewModel_RequestCancelled));
        public static string ViewModel_UnexpectedError => GetString(nameof(ViewModel_UnexpectedError));
        public static string ViewModel_ClearChatFailed => GetString(nameof(ViewModel_ClearChatFailed));
        public static string ViewModel_NoMessageToRetry => GetString(nameof(ViewModel_NoMessageToRetry));
        public static string ViewModel_RetryRequestCancelled => GetString(nameof(ViewModel_RetryRequestCancelled));
        public static string ViewModel_RetryUnexpectedError => GetString(nameof(ViewModel_RetryUnexpectedError));
        public static string ViewModel_NoResponse => GetString(nameof(ViewModel_NoResponse));
        public static string ViewModel_ResponseIncomplete => GetString(nameof(ViewModel_ResponseIncomplete));
        /// <summary>
        /// MessageHandler sends these as Error messages for empty input, a null deserialization
        /// result, wrong structure, a non-command message, an unknown command, JSON errors and
        /// unexpected exceptions.
        /// </summary>
        public static string Interop_MessageEmpty => GetString(nameof(Interop_MessageEmpty));
        public static string Interop_MessageDeserializationFailed => GetString(nameof(Interop_MessageDeserializationFailed));
        public static string Interop_MessageInvalidStructure => GetString(nameof(Interop_MessageInvalidStructure));
        public static string Interop_ExpectedCommandMessage => GetString(nameof(Interop_ExpectedCommandMessage));
        /// <summary>
        /// MessageHandler passes this text through string.Format with the command name as argument
        /// {0}. The text may use {0} but no higher index, and any literal braces must be doubled;
        /// otherwise a FormatException is thrown, which the handler then reports as an unexpected
        /// error.
        /// </summary>
        public static string Interop_UnknownCommand => GetString(nameof(Interop_UnknownCommand));
        public static string Interop_InvalidJson => GetString(nameof(Interop_InvalidJson));
        public static string Interop_UnexpectedError => GetString(nameof(Interop_UnexpectedError));
        /// <summary>
        /// Texts for interop start-up failure and for window control failures, including an invalid
        /// mode value.
        /// </summary>
        public static string Interop_InitializationFailed => GetString(nameof(Interop_InitializationFailed));
        public static string Interop_WindowControlFailed => GetString(nameof(Interop_WindowControlFailed));
        public static string Interop_WindowControlInvalidMode => GetString(nameof(Interop_WindowControlInvalidMode));

        /// <summary>Returns the localized text for a message key. Never returns null.</summary>
        private static string GetString(string key) => Messages.ResourceManager.GetString(key) ?? key;
    }
}
