/*
 * Thin static wrappers that map fixed resource codes to text or error codes through
 * ResourceHandler, passing the localized flag through unchanged.
 */
using RenriRix.Enums;
using RenriRix.Handlers;

namespace DalneNex.Connect.Common.Utils;

public static class ControllerResourcesHandler
{
    /// <summary>
    /// This value is computed once as part of type initialization. An exception from
    /// ResourceHandler.GetErrorCode here would surface as a TypeInitializationException on this
    /// class.
    /// </summary>
    private static string DefaultControllerErrorCode { get; } = GetControllerErrorCode(ResourceCode.ErrorMessage);

    public static string GetTextResource(ResourceCode resource, bool localized)
    {
        return ResourceHandler.GetTextResource(resource, localized);
    }

    public static string GetDefaultErrorMessage(bool localized)
    {
        return GetTextResource(ResourceCode.ErrorMessage, localized);
    }

    public static string GetInsertCancelled(bool localized)
    {
        return GetTextResource(ResourceCode.ApplicationCancelled, localized);
    }

    private static string GetControllerErrorCode(ResourceCode resource)
    {
        return ResourceHandler.GetErrorCode(resource);
    }
}
