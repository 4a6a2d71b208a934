using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

namespace BelviLixModifyUtility
{
	/// <summary>
	/// Questions the modify tools ask about the model.
	/// </summary>
	public static class RevitModifyInteraction
	{
		/// <summary>
		/// True when the element is a pipe whose system's type is classified as sanitary.
		/// </summary>
		public static bool PipeSystemClassificationIsSanitary(Document doc, Element elem)
		{
			Pipe pipe = elem as Pipe;
			if (pipe == null)
				return false;
			MEPSystem system = pipe.MEPSystem;
			if (system == null)
				return false;
			PipingSystemType systemType = doc.GetElement(system.GetTypeId()) as PipingSystemType;
			return systemType != null && systemType.SystemClassification == MEPSystemClassification.Sanitary;
		}
	}
}
