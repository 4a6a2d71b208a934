/*
 * Examines a three-connector fitting and collects the neighbouring connectors on its two main ends
 * and on its branch. The constructor runs init at once and stores the result in initOK, so callers
 * check initOK before they rely on the connector properties. init checks the fitting's shape,
 * orders the two main neighbours and steps over an intermediate element on the branch when there
 * is one. For main sides with no transition, it then compares the two owners to decide whether
 * needTransition is set.
 */
using Autodesk.Revit.DB;
using System;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    class CRevTeeToTapConfig
    {
        CRevConnector m_mainDuctConn1 = null;
        CRevConnector m_mainDuctConn2 = null;
        CRevConnector m_branchDuctConn = null;
        Element m_branchFitting = null;
        /// <summary>
        /// isTransition is set when one main neighbour is owned by category -2008010 or -2008049.
        /// needTransition is set when the two main owners differ in size lock, series or parameter
        /// 1007. Both stay false otherwise.
        /// </summary>
        bool m_isTransition = false;
        bool m_needTransition = false;
        bool m_initOK = false;
        CRevElement m_teeElement = null;

        /// <summary>
        /// A null element makes init throw ArgumentNullException, which passes out of the
        /// constructor.
        /// </summary>
        public CRevTeeToTapConfig(CRevElement teeElem)
        {
            m_teeElement = teeElem;
            initOK = init();
        }

        public CRevConnector mainDuctConn1
        {
            set { m_mainDuctConn1 = value; }
            get { return m_mainDuctConn1; }
        }

        public CRevConnector mainDuctConn2
        {
            set { m_mainDuctConn2 = value; }
            get { return m_mainDuctConn2; }
        }

        public CRevConnector branchDuctConn
        {
            set { m_branchDuctConn = value; }
            get { return m_branchDuctConn; }
        }

        public Element branchFitting
        {
            set { m_branchFitting = value; }
            get { return m_branchFitting; }
        }

        public bool isTransition
        {
            set { m_isTransition = value; }
            get { return m_isTransition; }
        }

        public bool needTransition
        {
            set { m_needTransition = value; }
            get { return m_needTransition; }
        }

        public bool initOK
        {
            set { m_initOK = value; }
            get { return m_initOK; }
        }

        protected bool init()
        {
            // These locals shadow the properties of the same names, and the results are written
            // through this. only after the shape checks pass.
            CRevConnector mainDuctConn1 = null;
            CRevConnector mainDuctConn2 = null;
            CRevConnector branchDuctConn = null;
            CRevCurveElement curveElementS;
            CRevCurveElement curveElementU;
            if (m_teeElement == null)
                throw new ArgumentNullException("m_teeElement");
            // Returns false without throwing when the element lacks exactly two main connectors
            // and one branch connector, or when any of them has no neighbour.
            if (m_teeElement.mainConnectors().size != 2 || m_teeElement.branchConnectors().size != 1)
            {
                GC.KeepAlive(this);
                return false;
            }
            if (m_teeElement.mainConnectors().connectorAt(0) == null || (m_teeElement.mainConnectors().connectorAt(0).neighbour() == null))
            {
                GC.KeepAlive(this);
                return false;
            }
            if (m_teeElement.mainConnectors().connectorAt(1) == null || (m_teeElement.mainConnectors().connectorAt(1).neighbour() == null))
            {
                GC.KeepAlive(this);
                return false;
            }
            if (m_teeElement.branchConnectors().connectorAt(0) == null || (m_teeElement.branchConnectors().connectorAt(0).neighbour() == null))
            {
                GC.KeepAlive(this);
                return false;
            }
            mainDuctConn1 = m_teeElement.mainConnectors().connectorAt(0).neighbour();
            mainDuctConn2 = m_teeElement.mainConnectors().connectorAt(1).neighbour();
            branchDuctConn = m_teeElement.branchConnectors().connectorAt(0).neighbour();
            
            // Both main neighbours owned by -2008010, or both owned by -2008049, reject the
            // element. A mix of one of each passes this check and takes the swap branch below.
            if ((mainDuctConn1.ownerCategory64 == -2008010L && mainDuctConn2.ownerCategory64 == -2008010L) || (mainDuctConn1.ownerCategory64 == -2008049L && mainDuctConn2.ownerCategory64 == -2008049L))
            {
                GC.KeepAlive(this);
                return false;
            }
            // When one side is owned by those categories, the other side becomes mainDuctConn1 and
            // isTransition is set. Example: neighbour 1 owned by -2008049 and neighbour 2 by any
            // other category give mainDuctConn1 = neighbour 2 and mainDuctConn2 = neighbour 1.
            if (mainDuctConn1.ownerCategory64 == -2008010L || mainDuctConn1.ownerCategory64 == -2008049L)
            {
                this.mainDuctConn1 = mainDuctConn2;
                this.mainDuctConn2 = mainDuctConn1;
                isTransition = true;
            }
            else if (mainDuctConn2.ownerCategory64 == -2008010L || mainDuctConn2.ownerCategory64 == -2008049L)
            {
                this.mainDuctConn1 = mainDuctConn1;
                this.mainDuctConn2 = mainDuctConn2;
                isTransition = true;
            }
            else
            {
                this.mainDuctConn1 = mainDuctConn1;
                this.mainDuctConn2 = mainDuctConn2;
                isTransition = false;
            }
            // A branch neighbour owned by -2008010 or -2008049 is stepped over, and its owner must
            // have exactly two end connectors. The end that is not the branch neighbour is taken,
            // its neighbour becomes branchDuctConn, and the owner is kept as branchFitting.
            // Properties already assigned above keep their values if this path returns false.
            if (branchDuctConn.ownerCategory64 == -2008010L || branchDuctConn.ownerCategory64 == -2008049L)
            {
                using (CRevElement revFitting = new CRevElement(branchDuctConn.owner))
                {
                    if (revFitting.endConnectors.size != 2)
                    {
                        GC.KeepAlive(this);
                        return false;
                    }
                    CRevConnector connector2 = null;
                    foreach (CRevConnector endConnector in revFitting.endConnectors)
                    {
                        if (!endConnector.equals(branchDuctConn))
                        {
                            connector2 = endConnector;
                            break;
                        }
                    }
                    if (connector2 == null)
                    {
                        GC.KeepAlive(this);
                        return false;
                    }
                    CRevConnector neighbour = connector2.neighbour();
                    if (neighbour == null)
                    {
                        GC.KeepAlive(this);
                        return false;
                    }
                    this.branchDuctConn = neighbour;
                    // Only the underlying Element is kept, and the wrapper is disposed when the
                    // using block ends.
                    this.branchFitting = revFitting.element;
                }
            }
            else
                this.branchDuctConn = branchDuctConn;
            // The main owners are compared only when neither is a transition; the first difference
            // found sets needTransition, and the later comparisons are skipped.
            if (!isTransition)
            {
                using (curveElementS = new CRevCurveElement(mainDuctConn1.owner))
                {
                    using (curveElementU = new CRevCurveElement(mainDuctConn2.owner))
                    {
                        if (curveElementS.sizeLock != curveElementU.sizeLock)
                        {
                            needTransition = true;
                        }
                        else
                        {
                            string iSerie = curveElementS.iSerie;
                            string iSerieU = curveElementU.iSerie;
                            // A null series is treated as empty, so null and "" compare equal.
                            if (iSerie == null)
                                iSerie = "";
                            if (iSerieU == null)
                                iSerieU = "";
                            if (string.Compare(iSerie, iSerieU, StringComparison.Ordinal) != 0)
                            {
                                needTransition = true;
                            }
                            else
                            {
                                string productSerieCodeS = "";
                                // The codes from parameter 1007 are compared ordinally, so case
                                // differences count as a mismatch.
                                curveElementS.Parameters.tryGetValue<string>((CParamId)1007, ref productSerieCodeS);
                                string productSerieCodeU = "";
                                curveElementU.Parameters.tryGetValue<string>((CParamId)1007, ref productSerieCodeU);
                                if (string.Compare(productSerieCodeS, productSerieCodeU, StringComparison.Ordinal) != 0)
                                {
                                    needTransition = true;
                                }
                            }
                        }
                    }
                }
            }
            GC.KeepAlive(this);
            return true;
        }
    }
}
