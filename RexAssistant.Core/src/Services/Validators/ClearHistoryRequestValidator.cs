using System;
using System.Collections.Generic;

namespace RexAssistant.Core.Services.Validators
{
    /// <summary>
    /// Validator за заявка за изчистване на история
    /// </summary>
    public static class ClearHistoryRequestValidator
    {
        /// <summary>
        /// Валидира clear history заявка и връща списък с грешки.
        /// </summary>
        public static IList<string> Validate(RexAssistant.Core.Models.ClearHistoryRequest request)
        {
            var errors = new List<string>();

            if (request == null)
            {
                errors.Add(RexAssistant.Core.Resources.ResourceMessages.Validation_ClearHistoryRequestNull);
                return errors;
            }

            // An empty list means the request is valid; Guid.Empty is the only session id rejected
            // here.
            if (request.SessionId == Guid.Empty)
                errors.Add(RexAssistant.Core.Resources.ResourceMessages.Validation_SessionIdInvalid);

            return errors;
        }
    }
}
