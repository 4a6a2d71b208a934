/*
 * Holds the selections of a curve dialog (curve type, system type, branch fitting, junction,
 * offset, size, status code, workset and several drawing options), the lists offered to the user,
 * and two native arrays. The selections are filled either from an earlier instance through
 * initSelectedProperties(CRevCurveDialogData) or from an existing curve through
 * initSelectedProperties(CRevCurveElement). Both overloads resolve the curve type through
 * setSelectedCurveType, which looks the id up in document, so document must be set first. The
 * curve type is stored as a Revit MEPCurveType and is mapped back to a wrapper from curveTypes
 * only when it is read. Dispose frees the native arrays and nulls their pointers.
 */
using System;
using System.Collections.Generic;
using Welvidor.BelviLix.Common.Data;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Unit.ForgeSupport;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveDialogData: IDisposable
    {
        /// <summary>
        /// Native arrays are released only on the explicit path, when disposing is true; with false
        /// nothing is freed here.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) 
            {
            	unsafe 
                {
                _clearPointed();
            } }
        }

        /// <summary>
        /// Frees the native arrays and suppresses finalization; a second call frees nothing,
        /// because _clearPointed has already set both pointers to null.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            // Keeps this object reachable up to this point, so it cannot be collected while the
            // calls above are still running.
            GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Frees each native array that is still set and sets its pointer to null right after, so a
        /// repeated call skips it. The two arrays are handled independently, so a null first array
        /// does not stop the second from being freed.
        /// </summary>
        unsafe private void _clearPointed()
        {
            if (m_insuSerieArray != null)
            {
                    void* p = NativeMethods.deleteInsuSeriesArray(m_insuSerieArray, 1);
                    GC.KeepAlive(this);
                    m_insuSerieArray  = null;
                
            }

            if (m_objectStatusArray != null)
            {
                void* p = NativeMethods.deleteObjectStatusArray(m_objectStatusArray, 1);
                GC.KeepAlive(this);
                m_objectStatusArray = null;
            }
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, and readCurveTypes appends to that same
        /// list.
        /// </summary>
        public List<CRevCurveType> curveTypes
        {
            get { return m_curveTypes; }
        }

        public List<MEPSystemType> systemTypes
        {
            get { return m_systemTypes; }
        }

        public List<Workset> worksets
        {
            get { return m_worksets; }
        }

        /// <summary>
        /// Raw pointer to the native status array. It must not be used after Dispose, which frees
        /// the array and sets this field to null.
        /// </summary>
        unsafe public MrvObjectStatus.CObjectStatusArray* objectStatusArray
        {
            get { return m_objectStatusArray; }
        }

        public Document document
        {
            get; set;
        }

        public Element selectedReference
        {
            get; set;
        }

        /// <summary>
        /// Maps the stored MEPCurveType back to its wrapper in curveTypes by an ordinal UniqueId
        /// match and skips wrappers whose Revit type is no longer valid. Returns null when nothing
        /// is selected, the selection is invalid, the list is null or no wrapper matches; with
        /// duplicate entries the first match wins.
        /// </summary>
        public CRevCurveType selectedCurveType
        {
            get
            {
                if (m_selectedCurveType == null)
                {
                    return null;
                }

                // An invalid Revit object must not be read further, so this check comes before
                // UniqueId is touched below.
                if (m_selectedCurveType.IsValidObject == false)
                {
                    GC.KeepAlive(this);
                    return null;
                }

                if (curveTypes == null)
                {
                    return null;
                }

                foreach (CRevCurveType curveType in curveTypes)
                {
                    if (curveType.curveType.IsValidObject == false)
                    {
                        continue;
                    }

                    // Matching on UniqueId finds the wrapper even when it holds a different
                    // managed object for the same element.
                    if (curveType.curveType.UniqueId.Equals(m_selectedCurveType.UniqueId, StringComparison.Ordinal) == true)
                    {
                        GC.KeepAlive(this);
                        return curveType;
                    }
                }
                return null;
            }
        }

        public MEPSystemType selectedSystemType
        {
            get; set;
        }

        public FamilySymbol selectedBranchType
        {
            get; set;
        }

        public PreferredJunctionType selectedJunctionType
        {
            get; set;
        }

        
		public string selectedStatusCode{ get; set;}


		public string selectedStatusCodeDescription{ get; set;}


        public double selectedOffset
        {
            get; set;
        }

        public DimensionData selectedSize
        {
            get; set;
        }

        public WorksetId selectedWorksetId
        {
            get; set;
        }

        public Tuple<DistanceMeasurement, DistanceMeasurement> startingPosition
        {
            get; set;
        }

        public int selectedAngle
        {
            get; set;
        }

        public double selectedAngle_deg
        {
            get; set;
        }

        public double selectedBendRadius
        {
            get; set;
        }

        public bool continueDrawing
        {
            get; set;
        }

        public bool createSide
        {
            get; set;
        }

        public bool useAbsoluteHeightLevels
        {
            get; set;
        }

        /// <summary>
        /// Carries selections over from an earlier dialog. The curve type moves only if
        /// lastUsedData can still resolve it through its own curveTypes list and it is valid; it is
        /// then looked up again by id in this document. Junction, offset, size, status code,
        /// description and workset id are copied as they are, nulls included; system type, angles,
        /// bend radius, starting position and the flags are left untouched.
        /// </summary>
        unsafe public virtual void initSelectedProperties(CRevCurveDialogData lastUsedData)
        {
            // retVal only stands for the value true in the validity checks below.
            bool retVal = true;

            if(lastUsedData.selectedCurveType != null && lastUsedData.m_selectedCurveType.IsValidObject == retVal)
            {
                setSelectedCurveType(lastUsedData.m_selectedCurveType.Id);
            }

            if(lastUsedData.selectedBranchType != null && lastUsedData.selectedBranchType.IsValidObject == retVal)
            {
                selectedBranchType = lastUsedData.selectedBranchType;
            }

            selectedJunctionType = lastUsedData.selectedJunctionType;
            selectedOffset = lastUsedData.selectedOffset;
            selectedSize = lastUsedData.selectedSize;
            selectedStatusCode = lastUsedData.selectedStatusCode;
            selectedStatusCodeDescription = lastUsedData.selectedStatusCodeDescription;
            selectedWorksetId = lastUsedData.selectedWorksetId;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Takes the selections from an existing curve: its type, the system type of the system on
        /// its first end connector, the active junction fitting from routing preferences, the
        /// junction type, the offset, the size and the status values.
        /// </summary>
        unsafe public virtual void initSelectedProperties(CRevCurveElement referenceCurve)
        {
            MEPSystem mepSystem = null;
            string selStatusCode, selStatusCodeDescr;
            Element elem = null;

            selStatusCode=null;
            selStatusCodeDescr=null;

            setSelectedCurveType(referenceCurve.TypeElement.Id);

            // Only connector index 0 is read; if that connector belongs to no system,
            // selectedSystemType keeps whatever value it already had.
            mepSystem = referenceCurve.endConnectors.connectorAt(0).connector.MEPSystem;
            if(mepSystem  != null)
            {
                selectedSystemType =  mepSystem.Document.GetElement(mepSystem.GetTypeId()) as MEPSystemType;
            }

            elem = referenceCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Junctions);
            if(elem != null)
            {
                // The as cast gives null when the fitting is not a FamilySymbol, and that null
                // then replaces any earlier branch type.
                selectedBranchType =  elem as FamilySymbol;
            }

            selectedJunctionType = (PreferredJunctionType)(referenceCurve.curveType.junctionType);
            double offset = referenceCurveOffset_mm(referenceCurve);
            selectedOffset = offset;
            // A round curve gives a one-value size from its diameter; any other curve gives a
            // two-value size from its width and height, going by the _mm members.
            if(referenceCurve.isRound() == true)
            {
                selectedSize = new DimensionData(referenceCurve.diameter_mm);
            }
            else
            {
                selectedSize = new DimensionData(referenceCurve.width_mm, referenceCurve.height_mm);
            }
            
            selStatusCode = string.Empty;
            
            selStatusCode = referenceCurve.objectStatus;
            selectedStatusCode = selStatusCode;
            
            selStatusCodeDescr = string.Empty;
            
            selStatusCodeDescr = referenceCurve.objectStatusDescription;
            selectedStatusCodeDescription = selStatusCodeDescr;

        }

        /// <summary>
        /// Appends the types found in document for the given categories. Repeated calls add to what
        /// is already in the list, and nothing removes duplicates; document must be set first.
        /// </summary>
        unsafe public void readCurveTypes(List<BuiltInCategory>  categories)
        {
            List<CRevCurveType> rtypes = null;
            rtypes = CRevCurveType.curveTypes(document, categories);
            m_curveTypes.AddRange(rtypes);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Same as the list overload, for a single category.
        /// </summary>
        unsafe public void readCurveTypes(BuiltInCategory category)
        {
            List<CRevCurveType> rtypes = null;
            rtypes = CRevCurveType.curveTypes(document, category);
            m_curveTypes.AddRange(rtypes);
            GC.KeepAlive(this);
        }

        unsafe public virtual void readSystemTypes()
        {
        }

        /// <summary>
        /// Looks eId up in document and keeps the element only if it is an MEPCurveType; an unknown
        /// id or another kind of element leaves the selection null. A null id throws.
        /// </summary>
        unsafe public void setSelectedCurveType(Autodesk.Revit.DB.ElementId eId)
        {
            Element element = null;
            if (eId == null)
            {
                throw new ArgumentNullException ("eId");
            }
            element = document.GetElement(eId);
            m_selectedCurveType = element as MEPCurveType;
        }

        /// <summary>
        /// Native array pointers owned by this object; _clearPointed frees them and resets them to
        /// null.
        /// </summary>
        private unsafe MrvObjectStatus.CObjectStatusArray* m_objectStatusArray;
        private List<CRevCurveType> m_curveTypes;
        private List<MEPSystemType> m_systemTypes;
        private List<Workset> m_worksets;
        private unsafe CQpdInsuSeriesArray* m_insuSerieArray;
        private Element m_selectedReference;
        /// <summary>
        /// The raw Revit type behind selectedCurveType, which exposes it as a wrapper taken from
        /// curveTypes.
        /// </summary>
        private MEPCurveType m_selectedCurveType;
    }
}
