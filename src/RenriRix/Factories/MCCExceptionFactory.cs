/*
 * Every overload funnels into Create, passing null for the parts it lacks. Create takes the user
 * text for the code. It builds the log message by joining the code's log text, the status code,
 * the developer message and the inner exception's message with spaces, skipping empty ones. It
 * then derives the error code and level from the code's name.
 */
using System;
using System.Linq;
using RenriRix.Enums;
using RenriRix.Exceptions;
using RenriRix.Extensions;
using RenriRix.Handlers;

namespace RenriRix.Factories
{
    /// <summary>
    /// Makes coded exceptions from resource codes: the user message is the code's text, the log
    /// message adds the HTTP status and the developer's detail.
    /// </summary>
    public static class MCCExceptionFactory
    {
        public static MCCException CreateMCCException(ResourceCode code) => Create(code, null, null, null);

        public static MCCException CreateMCCException(ResourceCode code, Exception innerException) => Create(code, null, innerException, null);

        public static MCCException CreateMCCException(ResourceCode code, string developerMessage) => Create(code, null, null, developerMessage);

        public static MCCException CreateMCCException(ResourceCode code, Exception innerException, string developerMessage) => Create(code, null, innerException, developerMessage);

        public static MCCException CreateMCCException(ResourceCode code, string statusCode, Exception innerException) => Create(code, statusCode, innerException, null);

        public static MCCException CreateMCCException(ResourceCode code, string statusCode, Exception innerException, string developerMessage) => Create(code, statusCode, innerException, developerMessage);

        private static MCCException Create(ResourceCode code, string statusCode, Exception innerException, string developerMessage)
        {
            string friendlyMessage = ResourceHandler.GetTextResourceUI(code);
            // For example, log text "A.", status "404", no developer message and inner message "B"
            // give "A. 404 B".
            string logMessage = string.Join(" ", new[] { ResourceHandler.GetTextResourceLog(code), statusCode, developerMessage, innerException?.Message }.Where(s => !string.IsNullOrEmpty(s)));
            // Codes not named Error…, Warning…, Info… or Fatal… get a null error code and level
            // INFO; FeatureCooldown starts with F but not "Fatal", so it is INFO.
            return new MCCException(code.GetErrorCode(), friendlyMessage, logMessage, code.GetErrorLevel(), innerException);
        }
    }
}
