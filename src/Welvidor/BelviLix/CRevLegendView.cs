/*
 * Tracks the state for building legend tables in a legend view: the target view, its tables, a
 * template element and warnings keyed by element id. It reports work to subscribers through four
 * progress events: started, stepped, ended and reset. Each event is raised through a protected
 * virtual method that subclasses can override. The static copyLegendComponent copies one legend
 * component from its owner view into another view and shifts the copy.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.View;
using Welvidor.RevitCommonUtils;
using System.Collections.Generic;
using System;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    public class CRevLegendView : IRevProgressible
    {
        private Document m_document;
        private View m_view;
        private string m_name;
        private List<CRevLegendTable> m_tableList;
        private Element m_templateElement;
        private bool m_append;
        private CRevProgressEventArgs m_progressArgs;
        private readonly Dictionary<ElementId, string> m_warnings;
        private TextNoteType m_errorMsgTextType;
        private List<View> m_allViews;
        private ElementId m_lastComponentId;

        #region EventHandling

        /// <summary>
        /// The occurrent of every step in table creation.
        /// </summary>
        public virtual event EventHandler<CRevProgressEventArgs> progressStepped;
        protected virtual void raise_progressStepped(object value0, CRevProgressEventArgs value1)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a null dereference; with no subscribers the call does nothing.
            EventHandler<CRevProgressEventArgs> eh = progressStepped;
            eh?.Invoke(value0, value1);
        }

        /// <summary>
        /// Occurs when the creating of legend views table is ready.
        /// </summary>
        public virtual event EventHandler<CRevProgressEventArgs> progressEnded;
        protected virtual void raise_progressEnded(object value0, CRevProgressEventArgs value1)
        {
            EventHandler<CRevProgressEventArgs> eh = progressEnded;
            eh?.Invoke(value0, value1);
        }

        /// <summary>
        /// Occurs when the creating of legend views table is start.
        /// </summary>
        public virtual event EventHandler<CRevProgressEventArgs> progressStarted;
        protected virtual void raise_progressStarted(object value0, CRevProgressEventArgs value1)
        {
            EventHandler<CRevProgressEventArgs> eh = progressStarted;
            eh?.Invoke(value0, value1);
        }

        /// <summary>
        /// Occcurs when reset.
        /// </summary>
        public virtual event EventHandler<CRevProgressEventArgs> progressReset;
        protected virtual void raise_progressReset(object value0, CRevProgressEventArgs value1)
        {
            EventHandler<CRevProgressEventArgs> eh = progressReset;
            eh?.Invoke(value0, value1);
        }

        #endregion

        public View view => m_view;

        /// <summary>
        /// Copies a legend component into the target view and moves the copy by the given vector.
        /// </summary>
        public static Element copyLegendComponent(Element sourceElem, View targetView, XYZ location)
        {
            Document doc = sourceElem.Document;
            List<ElementId> sourceIds = new List<ElementId>();
            sourceIds.Add(sourceElem.Id);
            // The source view is the component's owner view, and the cast assumes the element has
            // one.
            View sourceView = (View)doc.GetElement(sourceElem.OwnerViewId);
            // The view-to-view transform maps the component into the target view's coordinates
            // before any extra move.
            Transform transform = ElementTransformUtils.GetTransformFromViewToView(sourceView, targetView);
            CopyPasteOptions options = new CopyPasteOptions();
            ICollection<ElementId> copiedIds = ElementTransformUtils.CopyElements(sourceView, sourceIds, targetView, transform, options);
            // Only the first copied element is moved and returned; any further ids from the copy
            // are not touched. Move shifts by the given vector, so location is an offset, not a
            // destination point.
            foreach (ElementId id in copiedIds)
            {
                Element copiedElem = doc.GetElement(id);
                copiedElem.Location.Move(location);
                return copiedElem;
            }
            // Reached only when the copy produced no ids.
            return null;
        }
    }
}
