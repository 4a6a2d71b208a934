/*
 * Records where selected device and fixture instances sit before they are moved, checks that
 * hosted instances have an orientation the layout accepts, and later gives the recorded points to
 * a wire router so wires can be stretched to the new positions. listInsertionPoints fills
 * m_oldInsertionPoints from m_familyInstances and m_view. stretchWires reads that same list, so it
 * must run after the points are recorded and the instances moved. The public properties only store
 * layout options, with no checks on their values.
 */
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix
{
    public partial class CRevSymbolOrganizer : IDisposable
    {
        /// <summary>
        /// Layout options set through the matching public properties; each is stored exactly as
        /// given, with no range checks.
        /// </summary>
        private double m_orginShiftX;
        private double m_orginShiftY;
        private double m_extraRowGap;
        private double m_extraColumnGap;
        private bool m_bottomInstancesFirst;
        private CSymbolAlignmetToRefPoint m_symbolAlignmentInCell;
        /// <summary>
        /// Instances to organize; both checkValidOrientation and listInsertionPoints walk this
        /// list, and listInsertionPoints does nothing when it is null.
        /// </summary>
        private List<FamilyInstance> m_familyInstances;
        private XYZ m_groupOrigin;
        private XYZ m_groupDirection;
        private XYZ m_facingDirection;
        private View m_view;

        /// <summary>
        /// Each entry pairs an element wrapper with the installation point it had before the move.
        /// listInsertionPoints appends to it, so it must already hold a list by then, and
        /// stretchWires passes it to the wire router.
        /// </summary>
        private List<Tuple<CRevElement, XYZ>> m_oldInsertionPoints;

        // To route wires from old locaiton to the new, after the table on in-place group is created
        public void stretchWires(Document doc)
        {
            // The router is built even when no points were recorded; if m_oldInsertionPoints is
            // null, nothing is stretched.
            CRevWireRoute wireRouter = null;
            wireRouter = new CRevWireRoute(doc);

            if (m_oldInsertionPoints != null)
            {
                wireRouter.stretchWires(m_oldInsertionPoints);
            }
            // Keeps this instance reachable up to here, so the garbage collector cannot finalize
            // it while the call still uses its fields.
            GC.KeepAlive(this);

        }


        public double orginShiftX
        {
            get
            {
                var returnValue = this.m_orginShiftX;
                return returnValue;
            }

            set
            {
                this.m_orginShiftX = value;
            }
        }


        public double orginShiftY
        {
            get
            {
                var returnValue = this.m_orginShiftY;
                return returnValue;
            }

            set
            {
                this.m_orginShiftY = value;
            }
        }


        public double extraRowGap
        {
            get
            {
                var returnValue = this.m_extraRowGap;
                return returnValue;
            }

            set
            {
                this.m_extraRowGap = value;
            }
        }


        public double extraColumnGap
        {
            get
            {
                var returnValue = this.m_extraColumnGap;
                return returnValue;
            }

            set
            {
                this.m_extraColumnGap = value;
            }
        }


        public bool bottomInstancesFirst
        {
            get
            {
                var returnValue = this.m_bottomInstancesFirst;
                return returnValue;
            }

            set
            {
                this.m_bottomInstancesFirst = value;
            }
        }


        public CSymbolAlignmetToRefPoint symbolAlignmentInCell
        {
            get
            {
                var returnValue = this.m_symbolAlignmentInCell;
                return returnValue;
            }

            set
            {
                this.m_symbolAlignmentInCell = value;
            }
        }


        //True if all selected instances are placed on vertical host faces
        private bool checkValidOrientation(ref string errorString)
        {
            int i;
            FamilyInstance fi;
            string standardActCAD = null;
            string errorMsg = null;
            bool bValid;
            string notPositioned;
            string positioned = null;

            notPositioned = null;
            positioned = null;
            fi = null;
            XYZ newX = null;

            // Starts valid and turns false on any rejected instance, so an empty list returns true
            // and leaves errorString unchanged.
            bValid = true;

            errorMsg = null;
            errorMsg = CRevString.localStr(60924, "One or more family instances have been rotated on the host face.");
            errorMsg += Environment.NewLine + CRevString.localStr(60925, "This situation is not supported currently.") + Environment.NewLine;

            standardActCAD = null;
            standardActCAD = CRevString.localStr(60926, "Only Family instances on vertical host faces are supported.") + Environment.NewLine;


            notPositioned = "";
            positioned = "";

            for (i = 0; i < m_familyInstances.Count; ++i)
            {
                fi = m_familyInstances[i];
                //Skip free standing types
                if (CRevElement.familyHostingBehaviour(fi.Symbol.Family) == FamilyHostingBehavior.NotHosted)
                    continue;


                // Hand crossed with facing equals BasisZ when both lie in the horizontal plane:
                // hand (1,0,0) and facing (0,1,0) give (0,0,1), so the instance goes to the
                // positioned list and fails.
                newX = fi.HandOrientation.CrossProduct(fi.FacingOrientation);
                if (!newX.IsAlmostEqualTo(XYZ.BasisZ, 0.0001))
                {
                    // In every other case the instance passes only if its facing is parallel to Z.
                    // Facing (0,0,1) crossed with Z is zero, but facing (0,1,0) gives (1,0,0),
                    // whose length of 1 is at least 1e-05, so it fails with the rotated list.
                    if (fi.FacingOrientation.CrossProduct(XYZ.BasisZ).GetLength() >= 1e-05)
                    {
                        long k = ElemId.GetValue(m_familyInstances[i].Id);

                        notPositioned += "Element Id = " + k.ToString() + Environment.NewLine;
                        bValid = false;
                    }
                }
                else
                {
                    long k = ElemId.GetValue(m_familyInstances[i].Id);
                    positioned += "Element Id = " + k.ToString() + Environment.NewLine;
                    bValid = false;

                }
            }

            if (bValid == false)
            {
                // Rotated-instance ids take precedence: if there are any, only they are reported,
                // with the rotation message. Otherwise the standard message lists the positioned
                // ids.
                if (!string.IsNullOrEmpty(notPositioned))
                    errorString = errorMsg + notPositioned;
                else
                    errorString = standardActCAD + positioned;
            }
            GC.KeepAlive(this);
            return bValid;
        }


        //store all element instances Locations
        private void listInsertionPoints()
        {
            CRevElement pTemp;
            Element pNextElement;
            HashSet<long> uniqueComponents;
            List<Element> bachSymbols;
            bool eligibleElem;
            XYZ offset;
            Document doc = null;
            bachSymbols = null;
            CRevWireRoute wireRouter = null;
            uniqueComponents = null;
            pNextElement = null;
            pTemp = null;
            offset = null;

            // With no instances there is nothing to record; past this point m_view must be set,
            // because its document builds the router.
            if (m_familyInstances == null)
                return;

            doc = m_view.Document;

            bachSymbols = (from e in m_familyInstances
                           select (Element)e).ToList();

            if (bachSymbols == null)
            {
                GC.KeepAlive(this);
                return;
            }
            wireRouter = new CRevWireRoute(doc);
            uniqueComponents = new HashSet<long>();
            foreach (Element ele in bachSymbols)
            {
                pNextElement = ele;
                // An instance selected more than once is recorded only once, keyed by its element
                // id value.
                if (uniqueComponents.Contains(ElemId.GetValue(pNextElement.Id)))
                    continue;
                uniqueComponents.Add(ElemId.GetValue(pNextElement.Id));

                pTemp = new CRevElement(pNextElement);
                eligibleElem = false;
                // Only these nine device, fixture and equipment categories get a recorded point;
                // any other category is skipped, although its id is already marked as seen.
                switch ((BuiltInCategory)(int)pTemp.Category64)
                {
                    case BuiltInCategory.OST_SecurityDevices:
                    case BuiltInCategory.OST_LightingDevices:
                    case BuiltInCategory.OST_FireAlarmDevices:
                    case BuiltInCategory.OST_DataDevices:
                    case BuiltInCategory.OST_CommunicationDevices:
                    case BuiltInCategory.OST_TelephoneDevices:
                    case BuiltInCategory.OST_LightingFixtures:
                    case BuiltInCategory.OST_ElectricalFixtures:
                    case BuiltInCategory.OST_ElectricalEquipment:
                        eligibleElem = true;
                        break;
                }
                if (!eligibleElem)
                    continue;

                // The point is computed by the wire router for this element relative to m_view.
                offset = CRevWireRoute.getInstallationPoint(pTemp, m_view);

                m_oldInsertionPoints.Add(new Tuple<CRevElement, XYZ>(pTemp, offset));
            }
            GC.KeepAlive(this);
        }


        #region "IDisposable Support"
        protected virtual void Dispose(bool disposing)
        {
            // Only the explicit Dispose path releases resources through dispose(); a call with
            // disposing false does nothing here.
            if ((disposing))
            {
                dispose();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        #endregion
    }
}
