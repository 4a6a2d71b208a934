// Stand-in for Autodesk.Revit.DB.Electrical.CableTraySizes of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Autodesk.Revit.DB.Electrical;

/// <summary>The cable tray sizes of a document; a document opened from a model file starts with none.</summary>
public partial class CableTraySizes : IEnumerable<MEPSize>
{
	private static readonly ConditionalWeakTable<Document, CableTraySizes> ofDocument = new ConditionalWeakTable<Document, CableTraySizes>();

	private readonly List<MEPSize> sizes = new List<MEPSize>();

	public static CableTraySizes GetCableTraySizes(Document document) => ofDocument.GetValue(document, d => new CableTraySizes());

	public IEnumerator<MEPSize> GetEnumerator() => sizes.GetEnumerator();

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
