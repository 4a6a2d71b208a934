/*
 * Holds a curve type, its dimensions, branch dimensions, angles and a fitting flag value, and
 * measures the spacing that fittings need, writing it into an unmanaged CRoutePartSpacing. All
 * three constructors funnel into init, which fills every field and sets the defaults that the
 * measuring methods rely on. getBranchSpacingByJunctionType opens a transaction on the curve
 * type's document and hands the work to getTapSpacing or getTeeSpacing according to the preferred
 * junction type. It then rolls back, so anything created while measuring is discarded.
 * getFlangeSpacing reads the reducer flange curve type that init sets up.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.Exceptions;
using System.Collections.Generic;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Plumbing;
using System.Resources;
using Welvidor.RevitAPI.Common;


namespace Welvidor.BelviLix
{
    public partial class CRevFittingSpaces
    {
        /// <summary>
        /// init fills the dimension fields with new DimensionData objects built from the
        /// constructor arguments; the public setters can replace them afterwards.
        /// </summary>
        private DimensionData m_dim1;
        private DimensionData m_dim2;
        private DimensionData m_mainBranchDim;
        private DimensionData m_branchDim;
        /// <summary>
        /// Holds the caller's list by reference; the constructor that takes no angles supplies a
        /// new empty list instead.
        /// </summary>
        private List<double> m_angleList;
        private CRevCurveType m_cType;
        private CRevCurveType m_mainType;
        /// <summary>
        /// Both flange curve types default to cType in init; getFlangeSpacing reads only the first.
        /// </summary>
        private CRevCurveType m_flangeType;
        private CRevCurveType m_flangeType2;
        /// <summary>
        /// Set to 90 by init for every constructor and changed afterwards only through branchAngle.
        /// </summary>
        private double m_branchAngle;
        private int m_allowedFittingFlags;
        public CRevFittingSpaces(CRevCurveType cType, DimensionData dim1, DimensionData dim2, CRevCurveType mainCurveType,
                                 DimensionData mainBranchDim, DimensionData branchDim, List<double> angles, int allowedFittings)
        {
            // Passes every argument through, so the main-branch and branch dimensions can differ
            // from dim1 and dim2.
            init(cType, dim1, dim2, mainCurveType, mainBranchDim, branchDim, angles, allowedFittings);
        }
        
        public CRevFittingSpaces(CRevCurveType cType, DimensionData dim1, DimensionData dim2, List<double> angles, int allowedFittings)
        {
            // No main curve type is given, so mainCurveType is null and the main-branch and branch
            // dimensions are built from dim1 and dim2.
            init(cType, dim1, dim2, null, dim1, dim2, angles, allowedFittings);
        }
        
        public CRevFittingSpaces(CRevCurveType cType, CRevCurveType mainCurveType, DimensionData dim1, DimensionData dim2)
        {
            // No angles or fitting flags are given: the angle list starts empty and the flag value
            // is 0.
            init(cType, dim1, dim2, mainCurveType, dim1, dim2, new List<double>(), 0);
        }
        
        public DimensionData dimension1
        {
            get
            {
                DimensionData result = m_dim1;
                return result;
            }
            set
            {
                m_dim1 = value;
            }
        }
        
        public DimensionData dimension2
        {
            get
            {
                DimensionData result = m_dim2;
                return result;
            }
            set
            {
                m_dim2 = value;
            }
        }
        
        public DimensionData mainBranchDimension
        {
            get
            {
                DimensionData result = m_mainBranchDim;
                return result;
            }
            set
            {
                m_mainBranchDim = value;
            }
        }
        
        public DimensionData branchDimension
        {
            get
            {
                DimensionData result = m_branchDim;
                return result;
            }
            set
            {
                m_branchDim = value;
            }
        }
        
        public List<double> angleList
        {
            get
            {
                List<double> result = m_angleList;
                return result;
            }
            set
            {
                m_angleList = value;
            }
        }
        
        public CRevCurveType curveType
        {
            get
            {
                CRevCurveType result = m_cType;
                return result;
            }
            set
            {
                m_cType = value;
            }
        }
        
        public CRevCurveType mainCurveType
        {
            get
            {
                CRevCurveType result = m_mainType;
                return result;
            }
            set
            {
                m_mainType = value;
            }
        }
        
        /// <summary>
        /// Read by getFlangeSpacing; init sets it to the same curve type as curveType.
        /// </summary>
        public CRevCurveType reducerFlangeCurveType
        {
            get
            {
                CRevCurveType result = m_flangeType;
                return result;
            }
            set
            {
                m_flangeType = value;
            }
        }

        public CRevCurveType reducerFlangeCurveType2
        {
            get
            {
                CRevCurveType result = m_flangeType2;
                return result;
            }
            set
            {
                m_flangeType2 = value;
            }
        }
        
        public double branchAngle
        {
            get
            {
                double result = m_branchAngle;
                return result;
            }
            set
            {
                m_branchAngle = value;
            }
        }
        
        public unsafe void getBranchSpacingByJunctionType(global::CRoutePartSpacing* partSpacing, bool useTransaction)
        {
            Transaction trans = null;
            // The transaction is bound to the document that owns the curve type's element; it is
            // created even when useTransaction is false, but then it is never started.
            Transaction tempTrans = new Transaction(curveType.curveType.Document);
            try
            {
                trans = tempTrans;
                if (useTransaction)
                {
                    trans.Start("fittings creation");
                }
                
                // Tap junctions go to getTapSpacing; every other junction type goes to
                // getTeeSpacing.
                if (curveType.junctionType == PreferredJunctionType.Tap)
                {
                    // Getting tap spacing
                    getTapSpacing(partSpacing);
                }
                else
                {
                    // Getting tee spacing
                    getTeeSpacing(partSpacing);
                }
                
                if (useTransaction)
                {
                    // Rolling back discards every change made inside the transaction, so the
                    // spacing methods leave nothing behind in the document.
                    trans.RollBack();
                }
            }
            finally
            {
                // Disposal runs even when a spacing method throws; a transaction that was started
                // but not committed is rolled back when it is disposed.
                if ((object)trans != null)
                {
                    ((IDisposable)trans).Dispose();
                }
            }
            
            GC.KeepAlive(this);
        }
        
        protected void init(CRevCurveType curveType, DimensionData dim1, DimensionData dim2, CRevCurveType mainCurveType, 
                            DimensionData mainBranchDim, DimensionData branchDim, List<double> angles, int allowedFittingFlags)
        {
            this.curveType = curveType;
            // Each dimension gets a new DimensionData built from the argument, so the object
            // passed in is not the one stored.
            dimension1 = new DimensionData(dim1);
            dimension2 = new DimensionData(dim2);
            mainBranchDimension = new DimensionData(mainBranchDim);
            branchDimension = new DimensionData(branchDim);
            // The angle list is stored by reference, so later changes to the caller's list show
            // through angleList.
            angleList = angles;
            branchAngle = 90;
            this.mainCurveType = mainCurveType;
            // Defaults for reducer flange curve types to user's default curvetype
            this.reducerFlangeCurveType = curveType;
            this.reducerFlangeCurveType2 = curveType;
            m_allowedFittingFlags = allowedFittingFlags;
        }
        
        protected unsafe void getFlangeSpacing(global::CRoutePartSpacing* partSpacing, DimensionData dim1)
        {
            double resultSpace;
            Element type = null;
            // Spacing is added only when the reducer flange curve type has an active fitting type
            // in the mechanical joints rule group.
            type = reducerFlangeCurveType.activeFittingType(RoutingPreferenceRuleGroupType.MechanicalJoints);
            
            resultSpace = 0;
            // Without such a type nothing is written to partSpacing, which keeps whatever values
            // the caller gave it.
            if (type != null)
            {
                resultSpace = reducerFlangeCurveType.unionSpace(dim1);
                // The union space is split in half and the same half goes to both Module1.bbnn and
                // Module1.bbnp; a union space of 120 gives 60 to each.
                resultSpace = resultSpace / 2;
                global::Module1.bbnn(partSpacing, resultSpace);
                global::Module1.bbnp(partSpacing, resultSpace);
            }
            GC.KeepAlive(this);
        }
    }
}
