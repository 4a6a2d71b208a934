/*
 * Conversions between this module's feature, step and error enums and those of the RenriRix
 * library, plus error-code formatting. Error levels convert in both directions by plain casts, so
 * the two level enums must keep the same numeric values. An error code's level comes from the
 * first letter of its member name, which ties GetErrorCodeString and GetErrorLevel to that naming.
 */
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using RenriRix.Data;
using RenriRix.Enums;
using RenriRix.Extensions;
using System;

namespace DalneNex.Connect.Common.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// True maps to Successful and false to Failed; neither Unknown nor Switch can come out of
        /// this.
        /// </summary>
        public static FeatureStatus ToFeatureStatus(this bool success)
        {
            return success == true ? FeatureStatus.Successful : FeatureStatus.Failed;
        }
        /// <summary>
        /// Starts from the plain mapping and lets the browse result override it. A cancelled result
        /// wins, then a result that has products and reports partial success. A null result keeps
        /// the mapping, so Successful with a cancelled result becomes Cancelled.
        /// </summary>
        public static FunctionEndStatus ToFunctionEndStatus(this FeatureStatus status, BrowseResult result)
        {
            var endStatus = status.ToFunctionEndStatus();
            if (result != null)
            {
                if (result.Type == BrowseResultType.Cancelled)
                    endStatus = FunctionEndStatus.Cancelled;
                else if (result.HasProductDatas && result.IsPartialSuccess())
                    endStatus = FunctionEndStatus.PartialSuccessful;
            }
            return endStatus;
        }
        public static FunctionEndStatus ToFunctionEndStatus(this FeatureStatus status)
        {
            switch (status)
            {
                case FeatureStatus.Unknown:
                    return FunctionEndStatus.Unknown;
                case FeatureStatus.Successful:
                    return FunctionEndStatus.Successful;
                case FeatureStatus.Failed:
                    return FunctionEndStatus.Failed;
                case FeatureStatus.Switch:
                    return FunctionEndStatus.Switched;
                default:
                    // Any FeatureStatus value not listed above throws here until it is mapped.
                    throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }
        }
        public static ConnectErrorLevel ToConnectErrorLevel(this ErrorLevel level)
        {
            // A numeric cast with no check: a value that has no matching member passes through as
            // an unnamed value.
            return (ConnectErrorLevel)level;
        }

        /// <summary>
        /// Same mapping as GetDefaultErrorCode, but starting from the library's level; any other
        /// value throws.
        /// </summary>
        public static ConnectErrorCode ToConnectErrorCode(this ErrorLevel level)
        {
            switch (level)
            {
                case ErrorLevel.FATAL:
                    return ConnectErrorCode.FatalErrorDefault;
                case ErrorLevel.ERROR:
                    return ConnectErrorCode.ErrorDefault;
                case ErrorLevel.WARNING:
                    return ConnectErrorCode.WarningDefault;
                case ErrorLevel.INFO:
                    return ConnectErrorCode.InfoDefault;
                default:
                    throw new ArgumentOutOfRangeException(nameof(level), $"Value ({level.ToString()}) is not yet supported in {nameof(ToConnectErrorCode)}.");
            }
        }

        public static ErrorLevel ToErrorLevel(this ConnectErrorLevel level)
        {
            return (ErrorLevel)level;
        }

        /// <summary>
        /// Defers to the library's defaults by way of ToErrorLevel.
        /// </summary>
        public static ResourceCode GetDefaultResourceCode(this ConnectErrorLevel level)
        {
            return level.ToErrorLevel().GetDefaultResourceCode();
        }

        public static ConnectErrorCode GetDefaultErrorCode(this ConnectErrorLevel level)
        {
            switch (level)
            {
                case ConnectErrorLevel.FATAL:
                    return ConnectErrorCode.FatalErrorDefault;
                case ConnectErrorLevel.ERROR:
                    return ConnectErrorCode.ErrorDefault;
                case ConnectErrorLevel.WARNING:
                    return ConnectErrorCode.WarningDefault;
                case ConnectErrorLevel.INFO:
                    return ConnectErrorCode.InfoDefault;
                default:
                    throw new ArgumentOutOfRangeException(nameof(level), $"Value ({level.ToString()}) is not yet supported in {nameof(GetDefaultErrorCode)}.");
            }
        }

        public static bool IncludeErrorCodeInMessage(this ConnectErrorLevel level)
        {
            return RenriRix.Handlers.ResourceHandler.IncludeErrorCodeInUIMessage(level.ToErrorLevel());
        }

        public static string GetErrorCodeString(this ConnectErrorCode code)
        {
            // The prefix is the upper-cased first character of the member name. For a value with
            // no named member, ToString returns digits, so the prefix becomes a digit.
            var prefix = code.ToString().ToUpper()[0];
            // With a length of 5 the format is "0000": value 7 gives "0007", and 12345 stays
            // "12345" because the pattern pads but never truncates.
            var numPart = ((int)code).ToString(new string('0', ConnectErrorCodeLength - 1));
            return $"{prefix}{numPart}";
        }

        public static ConnectErrorLevel GetErrorLevel(this ConnectErrorCode code)
        {
            // Reverses the letter convention. Any other first character, including a digit from an
            // unnamed value, maps to INFO.
            return code.ToString().ToUpper()[0] switch
            {
                'F' => ConnectErrorLevel.FATAL,
                'E' => ConnectErrorLevel.ERROR,
                'W' => ConnectErrorLevel.WARNING,
                _ => ConnectErrorLevel.INFO
            };
        }
        /// <summary>
        /// Each label names the stage that begins once the given step has ended. Steps not listed
        /// fall back to the upper-cased name plus "-STEP".
        /// </summary>
        public static string ToStartStepString(this FeatureStep step)
        {
            return step switch
            {
                FeatureStep.Unknown => "UNKNOWN-STEP",
                FeatureStep.NewInvoke => "PRE-STEP START",
                FeatureStep.PreOperationEnded => "MAIN-STEP START",
                FeatureStep.OperationEnded => "POST-STEP START",
                FeatureStep.PostOperationEnded => "ENDING FEATURE",
                _ => $"{step.ToString().ToUpper()}-STEP"
            };
        }
        /// <summary>
        /// Width of letter plus number; the number part is padded to this minus one digits.
        /// </summary>
        private static int ConnectErrorCodeLength { get; } = 5;
    }
}
