/*
 * Checks a chat request and returns each rule it breaks as a message from ResourceMessages. An
 * empty list means the request is valid.
 */
using System;
using System.Collections.Generic;

namespace RexAssistant.Core.Services.Validators
{
    /// <summary>
    /// Стандартизиран validator за chat заявки.
    /// </summary>
    public static class ChatRequestValidator
    {
        /// <summary>
        /// Валидира chat заявка и връща списък с грешки.
        /// </summary>
        public static IList<string> Validate(RexAssistant.Core.Models.ChatRequest request)
        {
            var errors = new List<string>();

            // A null request yields only the null message, because no field can be read.
            if (request == null)
            {
                errors.Add(RexAssistant.Core.Resources.ResourceMessages.Validation_ChatRequestNull);
                return errors;
            }

            if (request.SessionId == Guid.Empty)
                errors.Add(RexAssistant.Core.Resources.ResourceMessages.Validation_SessionIdInvalid);

            // Null, empty or whitespace-only text gets the empty message. Otherwise, text over
            // 2000 UTF-16 characters gets the too-long message. The message field therefore adds
            // at most one error, next to a possible session error.
            if (string.IsNullOrWhiteSpace(request.Message))
                errors.Add(RexAssistant.Core.Resources.ResourceMessages.Validation_MessageEmpty);
            else if (request.Message.Length > 2000)
                errors.Add(RexAssistant.Core.Resources.ResourceMessages.Validation_MessageTooLong);

            return errors;
        }
    }
}
