using System;

namespace Welvidor.BelviLix
{
    public partial class CRevDrawArrayInstLine
    {
        /// <summary>
        /// The array line is drawn from the element the command created; without it there is
        /// nothing to continue from.
        /// </summary>
        protected override bool createTemporaryObj()
        {
            return m_tempCreatedElem != null;
        }

        protected override void postOperation()
        {
            raise_onPostOperation(this, EventArgs.Empty);
        }
    }

    public partial class CRevDrawLineBasedFamily
    {
        protected override bool createTemporaryObj()
        {
            return m_tempCreatedElem != null;
        }

        protected override bool deleteTemporaryObj()
        {
            if (m_tempCreatedElem != null && m_tempCreatedElem.IsValidObject)
                m_document.Delete(m_tempCreatedElem.Id);
            m_tempCreatedElem = null;
            return true;
        }

        protected override void postOperation()
        {
            raise_onPostOperation(this, EventArgs.Empty);
        }
    }

    public partial class CRevDrawCurve
    {
        /// <summary>
        /// The hook timer ends the cursor hold: the timer stops and mouse moves pass again.
        /// </summary>
        void OnTick(object sender, EventArgs e)
        {
            m_mHooktimer.Stop();
            m_mouseListener.MouseMoveExt -= OnMouseMoveExt;
        }

        /// <summary>
        /// Drawing starts from the reference curve set up by initForStartPoint.
        /// </summary>
        protected override bool createTemporaryObj()
        {
            return (bool)m_tempCreatedElem;
        }

        /// <summary>
        /// The temporary curve is deleted only while deleting is allowed and it still exists.
        /// </summary>
        protected override bool deleteTemporaryObj()
        {
            if (m_allowTempCurveDelete && (bool)m_tempCreatedElem && m_tempCreatedElem.isValid)
                m_document.Delete(m_tempCreatedElem.element.Id);
            m_tempCreatedElem = null;
            return true;
        }

        protected override void postOperation()
        {
            raise_onPostOperation(this, EventArgs.Empty);
        }
    }
}
