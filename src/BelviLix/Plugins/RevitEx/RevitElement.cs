/*
 * Wraps a Revit element, host or linked, with a string id that decides equality, plus the link
 * instance and its transform when the element is linked. The two-argument constructor fills the
 * link data and builds a compound id. The one-argument constructor leaves the link fields at their
 * invalid or identity defaults. GetCurrentDocument and IsLinkedElement both depend on whether a
 * link instance was given.
 */
using System;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace BelviLix.Plugins.RevitEx
{
    public class RevitElement
    {
        string _id = null;
        private ElementId _linkInstanceId = ElementId.InvalidElementId;
        private Transform _totalTransform = Transform.Identity;
        private Element _curElement;
        private RevitLinkInstance _linkInstance;

        public string Id
        { get { return _id; } protected set { _id = value; } }

        public ElementId LinkInstanceId
        { get { return _linkInstanceId; } protected set { _linkInstanceId = value; } }

        public Transform TotalTransform
        { get { return _totalTransform; } protected set { _totalTransform = value; } }

        public Element CurElement
        { get { return _curElement; } protected set { _curElement = value; } }

        public RevitLinkInstance LinkInstance
        { get { return _linkInstance; } protected set { _linkInstance = value; } }

        /// <summary>
        /// Passing null for linkInstance gives the same plain id as the one-argument constructor,
        /// because the link id then stays InvalidElementId.
        /// </summary>
        public RevitElement(Element curElement, RevitLinkInstance linkInstance)
        {
            _curElement = curElement;
            _linkInstance = linkInstance;
            if (_linkInstance != null)
            {
                _linkInstanceId = _linkInstance.Id;
                // The total transform maps coordinates of the linked model into the host model.
                _totalTransform = _linkInstance.GetTotalTransform();
            }

            if ((_linkInstanceId != null) && (_linkInstanceId != ElementId.InvalidElementId))
            {
                // Example: link instance 12 and linked element 345 give "12;345", so the same
                // element seen through two link instances gets two different ids.
                _id = ElemId.GetValue(_linkInstanceId).ToString() + ";" + ElemId.GetValue(curElement.Id).ToString();
            }
            else
            {
                _id = ElemId.GetValue(curElement.Id).ToString();
            }
        }

        /// <summary>
        /// The id here is the element id, so distinct host elements compare unequal.
        /// </summary>
        public RevitElement(Element curElement)
        {
            _curElement = curElement;
            _id = ElemId.GetValue(_curElement.Id).ToString();
        }

        public Line CropCenterLine { get; set; }


        public override bool Equals(object obj)
        {
            RevitElement other = obj as RevitElement;
            return other != null && String.Compare(other._id, _id) == 0;
        }

        public override int GetHashCode()
        {
            // Hashes ToString(), which is not overridden: the type name, the same for every element.
            return ToString().GetHashCode();
        }

        /// <summary>
        /// For a linked element this returns the document that holds the link instance, which is
        /// the host, not the link's own document.
        /// </summary>
        public Document GetCurrentDocument()
        {
            Document curDoc = _curElement.Document;
            if (_linkInstance != null)
            {
                curDoc = _linkInstance.Document;
            }

            return curDoc;
        }

        public bool IsLinkedElement()
        {
            return (_linkInstance != null);
        }
    }
}
