/*
 * Combines any number of element validations into one selection filter whose mode is fixed at
 * construction. In normal mode, AllowElement requires every validation to pass and AllowReference
 * rejects all references. In link mode, AllowElement admits only RevitLinkInstance elements, and
 * AllowReference resolves the reference to an element inside the linked document and runs the
 * validations on that element.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Modify
{
	internal sealed class SelectionFilter : Autodesk.Revit.UI.Selection.ISelectionFilter
	{
		public SelectionFilter(Autodesk.Revit.DB.Document doc, bool if4LinkDoc)
		{
			_if4LinkDoc = if4LinkDoc;
			_doc = doc;
			_arrValidation = new System.Collections.Generic.List<IElementValidation>();
			_arrId2LinkedInstance = new System.Collections.Hashtable();
		}
		public SelectionFilter(Document doc, IElementValidation iValidation, bool if4LinkDoc)
			: this(doc, if4LinkDoc)
		{
			_arrValidation.Add(iValidation);
		}
		public void AddElementValidation(IElementValidation elemValidation)
		{
			_arrValidation.Add(elemValidation);
		}
		public void RemoveElementValidation(IElementValidation elemValidation)
		{
			foreach (IElementValidation item_ in _arrValidation)
			{
				// The match is found by hash code, but List.Remove then removes by Equals.
				// Breaking right after the removal stops the enumeration from continuing over a
				// changed list.
				if (item_.GetHashCode() == elemValidation.GetHashCode())
				{
					_arrValidation.Remove(elemValidation);
					break;
				}
			}
		}
		public bool AllowElement(Autodesk.Revit.DB.Element elem)
		{
			if (_if4LinkDoc)
				return elem.GetType() == typeof(RevitLinkInstance);

			// An empty validation list accepts every element.
			foreach (IElementValidation item in _arrValidation)
			{
				if (false == item.IsValid(elem))
					return false;
			}
			return true;
		}
		public bool AllowReference(Autodesk.Revit.DB.Reference reference, Autodesk.Revit.DB.XYZ position)
		{
			if (_if4LinkDoc)
			{
				Autodesk.Revit.DB.Element elem = GetElementForLink(reference);
				if (elem != null)
				{
					foreach (IElementValidation item in _arrValidation)
					{
						if (false == item.IsValid(elem))
							return false;
					}
					return true;
				}
			}
			return false;
		}
		private Autodesk.Revit.DB.Element GetElementForLink(Autodesk.Revit.DB.Reference reference)
		{
			if (_if4LinkDoc)
			{
				Autodesk.Revit.DB.ElementId linkedElemId = reference.LinkedElementId;
				// InvalidElementId means the reference does not point into a linked element, so
				// null is returned.
				if (linkedElemId != ElementId.InvalidElementId)
				{
					Autodesk.Revit.DB.ElementId id_ = reference.ElementId;
					// Link instances are cached by the host reference's ElementId. Elements that
					// are not RevitLinkInstance are not stored.
					if (_arrId2LinkedInstance.ContainsKey(id_) == false)
					{
						Autodesk.Revit.DB.Element linkInstance = this._doc.GetElement(id_);
						if (linkInstance.GetType() == typeof(RevitLinkInstance))
							_arrId2LinkedInstance.Add(id_, (Autodesk.Revit.DB.RevitLinkInstance)linkInstance);
					}
					else
					{
						Autodesk.Revit.DB.RevitLinkInstance linkInstance = _arrId2LinkedInstance[id_] as Autodesk.Revit.DB.RevitLinkInstance;
						Autodesk.Revit.DB.Document linkDoc = linkInstance.GetLinkDocument();
						// A link whose document is not loaded yields null.
						if (linkDoc != null)
						{
							Autodesk.Revit.DB.Element linkedElem = linkDoc.GetElement(linkedElemId);
							return linkedElem;
						}
					}
				}
			}
			return null;
		}

		private Document _doc;
		private bool _if4LinkDoc;
		private System.Collections.Generic.ICollection<IElementValidation> _arrValidation;
		/// <summary>
		/// Cache from host ElementId to RevitLinkInstance, filled by GetElementForLink.
		/// </summary>
		private System.Collections.Hashtable _arrId2LinkedInstance;
	}
}
