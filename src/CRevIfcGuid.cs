using Autodesk.Revit.DB;
using System;

/// <summary>
/// ROUNDTRIP IFC GUID MANAGED C# IMPLEMENTAION
/// </summary>
partial class CRevIfcGuid
{
    /// <summary>
    /// Returns the export id Revit assigns to the element in its own document, so the same element
    /// yields the same id on every export.
    /// </summary>
    public static System.Guid ifcGuid(Element element)
    {
        return ExportUtils.GetExportId(element.Document, element.Id);
    }

    public static string toIfcGuid(Element element)
    {
        var ifcGuid = CRevIfcGuid.ifcGuid(element);
        return toIfcGuid(ifcGuid);
    }

    /// <summary>
    /// Derives the second guid from the element's export id, so it stays stable across exports of
    /// the same element.
    /// </summary>
    public static System.Guid createDependentGuid(Element element)
    {
        return createDependentGuid(ifcGuid(element));
    }

    /// <summary>
    /// Creates a guid that depends on the given guid.
    /// </summary>
    public static System.Guid createDependentGuid(System.Guid guid)
    {
        byte[] cs = guid.ToByteArray();

        // Byte addition wraps in unchecked C#, so 0xFF becomes 0x00; the result differs from the
        // source guid only in the first byte.
        cs[0] += 1;

        return new Guid(cs);
    }
}
