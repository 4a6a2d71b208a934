// Stand-in for Autodesk.Revit.DB.Electrical.ConduitSizeSettings of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Autodesk.Revit.DB.Electrical;

/// <summary>The conduit sizes of a document by standard name; a document opened from a model file starts with none.</summary>
public partial class ConduitSizeSettings : IEnumerable<KeyValuePair<string, ConduitSizes>>
{
	private static readonly ConditionalWeakTable<Document, ConduitSizeSettings> ofDocument = new ConditionalWeakTable<Document, ConduitSizeSettings>();

	private readonly Dictionary<string, ConduitSizes> standards = new Dictionary<string, ConduitSizes>();

	public static ConduitSizeSettings GetConduitSizeSettings(Document document) => ofDocument.GetValue(document, d => new ConduitSizeSettings());

	public IEnumerator<KeyValuePair<string, ConduitSizes>> GetEnumerator() => standards.GetEnumerator();

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
