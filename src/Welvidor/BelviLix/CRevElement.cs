/*
 * Wraps one Revit element (family instance, family symbol, MEP curve, insulation or any other
 * element) and adds connector handling, orientation vectors, level resolution, category tests,
 * connection editing, rotation and parameter updates on top of it. Construction and every
 * re-initialisation run init, which stores the element id and the family-instance cast and clears
 * every lazily built cache. endConnectors is the root cache: the mechanical, non-electrical and
 * neighbour sets, the main and branch connectors and most predicates are derived from it.
 * changeType, refresh and the disconnect methods call init again, so these caches are rebuilt from
 * the document on their next read. Several members change the document (activation, regeneration,
 * placement, deletion, rotation, parameter writes), so they need the document to be open for
 * changes when called.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using System.Linq;
using Autodesk.Revit.DB.Plumbing;
using System.Collections;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Unit;
using Welvidor.BelviLix.Common.Element;
using CQpd;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Structure;

namespace Welvidor.BelviLix
{
    public partial class CRevElement : ElementBase, IDisposable
    {
         /// <summary>
         /// init throws ERevFaultyElementException when the element's category, cast to int, equals
         /// this value, so no wrapper can be built for elements of that category.
         /// </summary>
         private const int analyticalConnectionsCategory = -2000983;

         /// <summary>
         /// Element id captured by init; refresh and changeType fetch the element again through it
         /// after the API object has become invalid or been replaced.
         /// </summary>
         protected ElementId m_elemId;
         /// <summary>
         /// The wrapped element cast to FamilyInstance in init; it is null for curves, symbols,
         /// insulation and other non-instances, and many members choose their branch on it.
         /// </summary>
         protected FamilyInstance m_fInstance;
         /// <summary>
         /// Lazy cache of the element's End-type connectors; null means it has not been built since
         /// the last init, and the endConnectors getter fills it through getConnectors.
         /// </summary>
         protected CRevConnectorSet m_endConnectors;
         /// <summary>
         /// Lazy cache of the connectors on other elements that are joined to this element's end
         /// connectors; the connect methods add to it and disconnect removes from it.
         /// </summary>
         protected CRevConnectorSet m_endNeighbours;
         /// <summary>
         /// Cached unit direction, null until direction is first read after init.
         /// </summary>
         protected XYZ m_direction;
         /// <summary>
         /// Cached normal vector, null until normal is first read after init.
         /// </summary>
         protected XYZ m_normal;
         /// <summary>
         /// Subsets of endConnectors built on first use; only init clears them, so they are not
         /// rebuilt when the endConnectors cache alone changes.
         /// </summary>
         protected CRevConnectorSet m_endConnectorsMech;
         protected CRevConnectorSet m_endConnectorsNonEle;
         /// <summary>
         /// Family part type; 0 doubles as "not read yet", so the partType getter queries the
         /// family again on every read while the value is 0.
         /// </summary>
         protected int m_partType;
         private bool m_initOk;

        /// <summary>
        /// Both constructors leave element resolution to ElementBase and then call init, which
        /// throws when there is no element or when its category is the analytical-connections one,
        /// so construction itself can throw.
        /// </summary>
        public CRevElement(Document doc, ElementId eId)
            : base(doc, eId)
        {
            // init sets the flag back to true when it completes.
            initOk = false;
            init();
        }

        public CRevElement(Element elem)
            : base(elem)
        {
            initOk = false;
            init();
        }

        public BoundingBoxXYZ boundingBox
        {
            get
            {
                BoundingBoxXYZ retVal = null;

                XYZ min_mm = null;
                XYZ max_mm = null;

                XYZ min_m = null;
                XYZ max_m = null;

                // getGmBoundingBox fills two corners that this getter treats as millimetres;
                // dividing by 304.8 returns them in feet, so a corner at 3048 mm becomes 10 ft.
                // The result is a new enabled box with no transform set.
                if (getGmBoundingBox(ref min_mm, ref max_mm))
                {
                    min_m = new XYZ(min_mm.X / 304.8, min_mm.Y / 304.8, min_mm.Z / 304.8);
                    max_m = new XYZ(max_mm.X / 304.8, max_mm.Y / 304.8, max_mm.Z / 304.8);

                    retVal = new BoundingBoxXYZ();
                    retVal.Enabled = true;
                    retVal.Min = min_m;
                    retVal.Max = max_m;

                    // GC.KeepAlive keeps this wrapper reachable up to this point, so it cannot be
                    // collected or finalised while values taken from its element are still in use;
                    // the same call comes before most returns in the class.
                    GC.KeepAlive(this);

                    return retVal;
                }

                // When the millimetre box is not available, the element's box in the owner
                // document's active view is returned unchanged; it stays in feet and is null when
                // the element has no box in that view.
                BoundingBoxXYZ viewBox = ApiElement.get_BoundingBox(OwnerDocument.ActiveView);

                GC.KeepAlive(this);

                return viewBox;
            }
        }

        public XYZ direction
        {
            get
            {
                // The vector is computed once per init. An invalid element yields a zero vector
                // that is not cached, so a later read tries again. A non-instance element leaves
                // the cache empty, and the getter then returns null.
                if (m_direction == null)
                {
                    if (!element.IsValidObject)
                    {
                        GC.KeepAlive(this);

                        return new XYZ(0, 0, 0);
                    }

                    if (hasInstance())
                    {
                        setNormalizedDirVector();
                    }
                }

                return m_direction;
            }
        }

        /// <summary>
        /// Plain pass-through to the base category; the predicates below cast it to
        /// BuiltInCategory.
        /// </summary>
        public int category32
        {
            get
            {
                int category = base.Category32;

                return category;
            }
        }

        public long category64
        {
            get
            {
                long category = base.Category64;

                return category;
            }
        }

        /// <summary>
        /// IndexerName makes this indexer visible to other .NET languages under the name "color".
        /// It reads the projection line colour from the element's graphic overrides in view v and
        /// leaves the overrides unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("color")]
        public Color this[View v]
        {
            get
            {
                if (v == null)
                {
                    throw new ArgumentNullException("v");
                }

                Color color = v.GetElementOverrides(ApiElement.Id).ProjectionLineColor;

                GC.KeepAlive(this);

                return color;
            }
        }

        public CRevConnectorSet endConnectors
        {
            get
            {
                // A null cache means the set has not been built since the last init. An invalid
                // API element is first revived through refresh; if that fails, a new empty set is
                // returned without being cached, so the next read tries again.
                if (m_endConnectors == null)
                {
                    if (!ApiElement.IsValidObject)
                    {
                        if (!refresh())
                        {
                            return new CRevConnectorSet();
                        }
                    }

                    // Only elements that ElementBase.IsInstance accepts get real connectors; for
                    // any other element the cache stays an empty set until the next init.
                    if (hasInstance())
                    {
                        getConnectors();
                    }

                    if (m_endConnectors == null)
                    {
                        m_endConnectors = new CRevConnectorSet();
                    }
                }

                return m_endConnectors;
            }
        }

        public CRevConnectorSet endConnectorsMechanical
        {
            get
            {
                CRevConnectorSet s = null;

                // The set is built once from endConnectors, leaving out the electrical and cable
                // tray/conduit domains. Only init clears it, so it does not follow later changes
                // to the endConnectors cache.
                if (m_endConnectorsMech == null)
                {
                    HashSet<Domain> domains = new HashSet<Domain>();

                    domains.Add(Domain.DomainElectrical);
                    domains.Add(Domain.DomainCableTrayConduit);

                    s = endConnectors.connectorsExcludingDomains(domains);
                    if (s == null)
                    {
                        s = new CRevConnectorSet();
                    }

                    m_endConnectorsMech = s;
                }

                return m_endConnectorsMech;
            }
        }

        public CRevConnectorSet endConnectorsNonElectrical
        {
            get
            {
                CRevConnectorSet cSet = null;

                // Unlike endConnectorsMechanical, only the electrical domain is removed and cable
                // tray and conduit connectors stay. A null result from the filter is replaced by
                // an empty set, so the cache is never null after the first read.
                if (m_endConnectorsNonEle == null)
                {
                    cSet = endConnectors.connectorsExcludingDomain(Domain.DomainElectrical);
                    if (cSet == null)
                    {
                        cSet = new CRevConnectorSet();
                    }

                    m_endConnectorsNonEle = cSet;
                }

                return m_endConnectorsNonEle;
            }
        }

        public CRevConnector electricalConnector
        {
            get
            {
                CRevConnector con = null;

                // Returns the first electrical end connector in enumeration order, or null when
                // there is none; the other electrical connectors are available through
                // electricalConnectors.
                foreach (CRevConnector p in endConnectors)
                {
                    if (p.connector.Domain == Domain.DomainElectrical)
                    {
                        GC.KeepAlive(this);

                        return p;
                    }
                }

                GC.KeepAlive(this);

                return null;
            }
        }

        public CRevConnectorSet electricalConnectors
        {
            get
            {
                // Filtered from endConnectors again on every read instead of being cached.
                CRevConnectorSet cSet = endConnectors.connectorsByDomain(Domain.DomainElectrical);

                GC.KeepAlive(this);
                
                return cSet;
            }
        }

        /// <summary>
        /// Alias of ApiElement; it can change when changeType or refresh rebinds the wrapper.
        /// </summary>
        public Element element
        {
            get
            {
                Element elem = ApiElement;

                return elem;
            }
        }

        public CRevConnectorSet endNeighbours
        {
            get
            {
                // Same pattern as endConnectors: the set is rebuilt through getNeighbourConnectors
                // after a stale element is revived, with an empty set as fallback. Because the
                // connect methods add to this cache, it can list neighbours that were added by
                // this wrapper as well as those found in the document.
                if (m_endNeighbours == null)
                {
                    if (!ApiElement.IsValidObject)
                    {
                        if (!refresh())
                        {
                            return new CRevConnectorSet();
                        }
                    }

                    if (hasInstance())
                    {
                        getNeighbourConnectors();
                    }

                    if (m_endNeighbours == null)
                    {
                        m_endNeighbours = new CRevConnectorSet();
                    }
                }

                return m_endNeighbours;
            }
        }

        /// <summary>
        /// Returns the cast stored by init, so it follows the element only after init has run on
        /// it.
        /// </summary>
        public FamilyInstance famInstance
        {
            get
            {
                FamilyInstance fInstance = m_fInstance;

                return fInstance;
            }
        }

        public CRevElementGeometry geometry
        {
            get
            {
                // A new geometry wrapper is built on every read, with the flag false, whereas
                // symbolGeometry passes true. A caller that sets a transform on it, as
                // twoDSymbolGeometry does, changes only that copy.
                CRevElementGeometry geometry = new CRevElementGeometry(ApiElement, false);

                return geometry;
            }
        }

        public string productFamilyId
        {
            get
            {
                ElementType elemType = null;

                // Product data is taken from the type element for curves, from the instance's
                // symbol and family for family instances, and from the element itself when it is a
                // family symbol. Every other element, including a curve whose type is not an
                // ElementType, yields an empty string, which makes isNonDataset3rdPartyProduct
                // return true.
                if (isCurve())
                {
                    elemType = TypeElement as ElementType;
                    if (elemType != null)
                    {
                        CMagiProductData mpd = new CMagiProductData(elemType);
                        string productFamilyId = mpd.productFamilyId;

                        GC.KeepAlive(this);

                        return productFamilyId;
                    }
                }

                else
                {
                    if (famInstance != null)
                    {
                        FamilySymbol symbol = famInstance.Symbol;
                        CMagiProductData mpd = new CMagiProductData(symbol.Family, symbol);
                        string productFamilyId = mpd.productFamilyId;

                        GC.KeepAlive(this);

                        return productFamilyId;
                    }

                    FamilySymbol famSym = element as FamilySymbol;
                    if (famSym != null)
                    {
                        CMagiProductData mpd2 = new CMagiProductData(famSym.Family, famSym);
                        string productFamilyId = mpd2.productFamilyId;

                        GC.KeepAlive(this);

                        return productFamilyId;
                    }
                }

                GC.KeepAlive(this);

                return "";
            }
        }

        public CRevElementGeometry symbolGeometry
        {
            get
            {
                FamilySymbol famSymbol = null;

                // The test compares the exact runtime type, so only elements whose class is
                // FamilySymbol itself are activated. Activating an inactive symbol and
                // regenerating change the document, so this getter can need the document open for
                // changes even though it reads like a plain getter.
                if (ApiElement.GetType() == typeof(FamilySymbol))
                {
                    famSymbol = (FamilySymbol)ApiElement;

                    if (!famSymbol.IsActive)
                    {
                        famSymbol.Activate();
                        ApiElement.Document.Regenerate();
                    }
                }

                GC.KeepAlive(this);

                return new CRevElementGeometry(ApiElement, true);
            }
        }

        /// <summary>
        /// Set false by the constructors and changeType before init, and true by init when it
        /// completes.
        /// </summary>
        public bool initOk
        {
            get { return m_initOk; }
            set { m_initOk = value; }
        }

        /// <summary>
        /// Besides the element itself, every cached end connector must report valid. Reading
        /// endConnectors here can build that cache or call refresh as a side effect. The property
        /// is virtual, so derived classes can override the test.
        /// </summary>
        public virtual bool isValid
        {
            get
            {
                if (ApiElement == null)
                {
                    return false;
                }

                if (!ApiElement.IsValidObject)
                {
                    GC.KeepAlive(this);

                    return false;
                }

                foreach (CRevConnector con in endConnectors)
                {
                    if (!con.isValid)
                    {
                        GC.KeepAlive(this);

                        return false;
                    }
                }

                GC.KeepAlive(this);

                return true;
            }
        }

        public Level level
        {
            get
            {
                // The level comes from the first source that gives an answer: the reference level
                // for MEP curves, the generating level of the owner view for wires, the element's
                // own LevelId, the host's level for insulation, the hosting element's level for
                // hosted family instances, the level solved from the location point's elevation,
                // and finally the schedule level parameter. When none of them gives a level, the
                // result is null.
                MEPCurve mepCurve = null;
                ElementId ownerViewId = null;
                View ownerView = null;
                InsulationLiningBase insulation = null;
                Element host = null;
                Level solvedLevel = null;
                ElementId levelId = null;
                Element levelElem = null;

                if (ApiElement == null)
                {
                    return null;
                }

                // A curve that is not an MEPCurve object goes on to the location and
                // schedule-level steps below.
                if (isCurve())
                {
                    mepCurve = ApiElement as MEPCurve;
                    if (mepCurve != null)
                    {
                        Level refLevel = mepCurve.ReferenceLevel;

                        GC.KeepAlive(this);

                        return refLevel;
                    }
                }
                else
                {
                    // Wires are view-specific, so their level is the generating level of the view
                    // that owns them. A wire whose owner view cannot be fetched returns null
                    // without trying the later steps.
                    if (category64 == (long)BuiltInCategory.OST_Wire)
                    {
                        ownerViewId = element.OwnerViewId;
                        if (ownerViewId == null)
                        {
                            GC.KeepAlive(this);

                            return null;
                        }

                        ownerView = ElementIterGeneric.FetchElement<View>(OwnerDocument, ownerViewId);
                        if (ownerView == null)
                        {
                            GC.KeepAlive(this);

                            return null;
                        }

                        Level genLevel = ownerView.GenLevel;

                        GC.KeepAlive(this);

                        return genLevel;
                    }

                    // Checked before the insulation and host steps, so an element with a valid
                    // LevelId never reaches them.
                    if ((ApiElement.LevelId != null) && (ApiElement.LevelId != ElementId.InvalidElementId))
                    {
                        Level elemLevel = (Level)ApiElement.Document.GetElement(ApiElement.LevelId);

                        GC.KeepAlive(this);

                        return elemLevel;
                    }

                    // Insulation has no level of its own here. A temporary wrapper around the host
                    // resolves the host's level through this same getter, and the wrapper is
                    // disposed before the level is returned.
                    if (isInsulation())
                    {
                        insulation = ApiElement as InsulationLiningBase;
                        if (insulation != null && insulation.HostElementId != null)
                        {
                            host = ApiElement.Document.GetElement(insulation.HostElementId);
                            if (host != null)
                            {
                                Level hostLevel;

                                using (CRevElement hostElem = new CRevElement(host))
                                {
                                    hostLevel = hostElem.level;
                                }

                                GC.KeepAlive(this);

                                return hostLevel;
                            }
                        }
                    }
                    else
                    {
                        // Reached only for non-insulation elements without a valid LevelId: a
                        // hosted family instance takes its host's level when the host has a valid
                        // one.
                        if ((m_fInstance != null) && (m_fInstance.Host != null) &&
                            (m_fInstance.Host.LevelId != null) && (m_fInstance.Host.LevelId != ElementId.InvalidElementId))
                        {
                            Level hostLevel = (Level)m_fInstance.Document.GetElement(m_fInstance.Host.LevelId);

                            GC.KeepAlive(this);

                            return hostLevel;
                        }
                    }
                }

                // locationPoint is used only when the element has a Location.
                // CRevDocumentUtil.solveLevelOfElevation maps its Z to a level, and a null answer
                // passes on to the schedule level parameter.
                if ((ApiElement.Location != null) && (locationPoint != null))
                {
                    solvedLevel = CRevDocumentUtil.solveLevelOfElevation(CRevDocument.get(ApiElement.Document), locationPoint.Z);
                    if (solvedLevel != null)
                    {
                        GC.KeepAlive(this);

                        return solvedLevel;
                    }
                }

                levelId = null;
                // Last resort: the schedule level parameter, accepted only when it holds a valid
                // id.
                if (Parameters.tryGetValue<ElementId>(BuiltInParameter.SCHEDULE_LEVEL_PARAM, ref levelId) && (levelId != ElementId.InvalidElementId))
                {
                    levelElem = ElementIterGeneric.FetchElement<Element>(OwnerDocument, levelId);

                    GC.KeepAlive(this);

                    return (Level)levelElem;
                }

                return null;
            }
            set
            {
                BuiltInParameter levelParam;
                Level oldLevel = null;
                MEPCurve mepCurve = null;
                ElementId oldLevelId = null;

                // A null value or a missing element is ignored. MEP curves take the level directly
                // as their reference level. Other elements must be level-based or face-based
                // family instances; anything else is left unchanged.
                if (value == null)
                {
                    return;
                }

                if (ApiElement == null)
                {
                    return;
                }

                if (isCurve())
                {
                    mepCurve = ApiElement as MEPCurve;
                    if (mepCurve != null)
                    {
                        mepCurve.ReferenceLevel = value;
                    }
                }
                else
                {
                    // Level-based families (hosting behaviour None) keep their level in
                    // FAMILY_LEVEL_PARAM, and face-based ones in
                    // INSTANCE_SCHEDULE_ONLY_LEVEL_PARAM.
                    if (isLevelBased())
                    {
                        levelParam = BuiltInParameter.FAMILY_LEVEL_PARAM;
                    }
                    else if (isFaceBased())
                    {
                        levelParam = BuiltInParameter.INSTANCE_SCHEDULE_ONLY_LEVEL_PARAM;
                    }
                    else
                    {
                        return;
                    }

                    oldLevelId = ElementId.InvalidElementId;
                    bool hasLevel = Parameters.tryGetValue<ElementId>(levelParam, ref oldLevelId);

                    double offset = 0;
                    bool hasOffset = Parameters.tryGetValue<double>(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, ref offset);

                    // Nothing changes unless both the current level and the free host offset can
                    // be read and the target level differs from the current one.
                    if (hasLevel && hasOffset)
                    {
                        oldLevel = (Level)ApiElement.Document.GetElement(oldLevelId);
                        if ((oldLevel != null) && (oldLevel.Id != value.Id))
                        {
                            Parameters.setValue<ElementId>(levelParam, value.Id);

                            // The offset is adjusted so the element keeps its absolute height.
                            // With an offset of 2 ft on a level at project elevation 10 ft, moving
                            // to a level at 12 ft gives 2 + 10 - 12 = 0 ft. The level is written
                            // before the offset.
                            double newOffset = offset + oldLevel.ProjectElevation - value.ProjectElevation;
                            Parameters.setValue<double>(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, newOffset);
                        }
                    }
                }

                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// A level counts as a building storey unless its LEVEL_IS_BUILDING_STORY parameter exists,
        /// has a value and equals 0. A null level, or a level without that parameter, therefore
        /// counts as a storey.
        /// </summary>
        public static bool isBuildingStoreyLevel(Level level)
        {
            Parameter p = null;

            p = null;

            if (level != null)
            {
                p = level.get_Parameter(BuiltInParameter.LEVEL_IS_BUILDING_STORY);
            }

            if ((p != null) && (p.HasValue) && (p.AsInteger() == 0))
            {
                return false;
            }

            return true;
        }

        public Level buildingStoreyLevel
        {
            get
            {
                Level ele = null;
                Level values = null;
                Level above, below;

                above = null;
                below = null;
                values = null;

                // When the element's own level is a storey it is returned directly. A null own
                // level also passes isBuildingStoreyLevel, so it comes back as null without the
                // search below.
                ele = level;
                if (isBuildingStoreyLevel(ele))
                {
                    GC.KeepAlive(this);

                    return ele;
                }

                List<Level> levels = ElementIterGeneric.Elements<Level>(OwnerDocument);

                above = null;
                below = null;

                // Storey levels strictly higher than the own level compete in "below", which keeps
                // the lowest of them. The rest, including levels at the same elevation, compete in
                // "above", which keeps the highest. With the own level at 5 and storeys at 0, 3, 8
                // and 12, "above" ends as 3 and "below" as 8.
                foreach (Level l in levels)
                {
                    if (!isBuildingStoreyLevel(l))
                    {
                        continue;
                    }

                    if (l.ProjectElevation > ele.ProjectElevation)
                    {
                        if ((below != null) && (below.ProjectElevation < l.ProjectElevation))
                        {
                            continue;
                        }

                        below = l;
                    }
                    else
                    {
                        if ((above != null) && (above.ProjectElevation > l.ProjectElevation))
                        {
                            continue;
                        }

                        above = l;
                    }
                }

                // The nearest storey at or under the own elevation wins (3 in the example). The
                // nearest higher storey is used only when nothing lies at or under it, and the own
                // level is returned when the document has no storey levels at all.
                if (above != null)
                {
                    GC.KeepAlive(this);

                    return above;
                }

                if (below != null)
                {
                    return below;
                }

                return ele;
            }
        }

        public XYZ normal
        {
            get
            {
                // Same caching as direction: an invalid element gives a zero vector that is not
                // cached, and a non-instance element leaves the cache null, which is then
                // returned.
                if (m_normal == null)
                {
                    if (!element.IsValidObject)
                    {
                        GC.KeepAlive(this);

                        return new XYZ(0, 0, 0);
                    }

                    if (hasInstance())
                    {
                        setNormalVector();
                    }
                }

                return m_normal;
            }
        }

        public bool hasAdjustableSuspensionLength
        {
            get
            {
                // Only checks that the CONNECTOR_MOUNTING_DROP shared parameter exists on the
                // element; its value is not read.
                if (Parameters.paramExists(CSharedParamId.CONNECTOR_MOUNTING_DROP))
                {
                    GC.KeepAlive(this);

                    return true;
                }

                return false;
            }
        }

        public int partType
        {
            get
            {
                FamilySymbol symbol = null;

                // While the stored value is 0, the family parameter is queried again on every
                // read, so a family whose part type is 0 or cannot be read is queried each time.
                if (m_partType == 0)
                {
                    // Instances read FAMILY_CONTENT_PART_TYPE from their symbol's family.
                    // Non-instances read it only when the element is a family symbol; any other
                    // element keeps 0.
                    if (m_fInstance != null)
                    {
                        if (!CElementParameters.tryGetValue2<int>(m_fInstance.Symbol.Family, BuiltInParameter.FAMILY_CONTENT_PART_TYPE, ref m_partType))
                        {
                            m_partType = 0;
                        }
                    }
                    else if (!hasInstance())
                    {
                        symbol = ApiElement as FamilySymbol;
                        if (symbol != null)
                        {
                            if (!CElementParameters.tryGetValue2<int>(symbol.Family, BuiltInParameter.FAMILY_CONTENT_PART_TYPE, ref m_partType))
                            {
                                m_partType = 0;
                            }
                        }
                    }
                }

                return m_partType;
            }
        }

        /// <summary>
        /// Parses name=value pairs separated by ';' and writes each value to the writable parameter
        /// of that name. Pairs that name a missing or read-only parameter are skipped. The method
        /// returns true whenever it completes.
        /// </summary>
        public bool setRfaParameters(string rfaParams)
        {
            String[] rfaSplitted;
            double convertedValue = 0;
            CParameter param;

            if (rfaParams == null)
            {
                throw new System.ArgumentNullException("rfaParams");
            }

            var currentThread = System.Threading.Thread.CurrentThread;
            var curr_culture = currentThread.CurrentCulture;

            if (currentThread.CurrentCulture.Name != "en-US")
            {
                currentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");

            }

            try
            {
                string[] keyValuePairs = rfaParams.Split(new char[] { ';' });
                for (int i = 0; i < keyValuePairs.Length; i++)
                {
                    rfaSplitted = keyValuePairs[i].Split(new char[] { '=' });

                    param = Parameters.parameter(rfaSplitted[0]);
                    if ((param != null) && (!Parameters.parameter(rfaSplitted[0]).isReadOnly))
                    {
                        convertedValue = Convert.ToDouble(rfaSplitted[1]);

                        // Angle parameters are given in degrees and converted to internal units,
                        // so 90 becomes π/2. This check comes first, so angle parameters never
                        // take the millimetre path.
                        if (ParameterHelpers.GetSpecTypeId(param.parameter.Definition) == SpecTypeId.Angle)
                        {
                            convertedValue = UnitUtils.ConvertToInternalUnits(convertedValue, UnitTypeId.Degrees);
                        }
                        else
                        {
                            // Other values are treated as millimetres unless the parameter name
                            // contains the case-sensitive text INT, in which case they pass
                            // unchanged; "Width=150" becomes about 0.492 ft.
                            if (!rfaSplitted[0].Contains("INT"))
                            {
                                convertedValue = convertedValue / 304.8; // mm to feet
                            }
                        }

                        // The converted double is written unchanged to double parameters and
                        // truncated for integer parameters, so 2.9 is stored as 2. Parameters with
                        // any other storage type are not written.
                        if (param.storageType == StorageType.Double)
                        {
                            Parameters.setValue<double>(rfaSplitted[0], convertedValue);
                        }
                        else if (param.storageType == StorageType.Integer)
                        {
                            Parameters.setValue<int>(rfaSplitted[0], (int)convertedValue);
                        }
                    }

                    rfaSplitted = null;
                }
                keyValuePairs = null;
            }
            finally
            {
                currentThread.CurrentCulture = curr_culture;
            }

            GC.KeepAlive(this);

            return true;
        }

        /// <summary>
        /// Creates a system from systemData with this whole element as the seed and returns
        /// whatever CRevSystem.create returns.
        /// </summary>
        public CRevSystem addToSystem(CRevSystemData systemData)
        {
            CRevSystem system =  CRevSystem.create(systemData, this);

            return system;
        }

        /// <summary>
        /// Same as above, but the seed is a single connector; the code does not check that it
        /// belongs to this element.
        /// </summary>
        public CRevSystem addToSystem(CRevConnector con, CRevSystemData systemData)
        {
            CRevSystem system = CRevSystem.create(systemData, con);

            GC.KeepAlive(this);

            return system;
        }

        /// <summary>
        /// Seeds the system with every end connector of this element at once.
        /// </summary>
        public CRevSystem addAllConnectorsToSystem(CRevSystemData systemData)
        {
            CRevSystem system = CRevSystem.create(systemData, endConnectors);
            GC.KeepAlive(this);

            return system;
        }

        /// <summary>
        /// Only elements with more than two end connectors have branches: every end connector that
        /// is not among mainConnectors is a branch. For a tee whose main run is two opposite
        /// connectors, the third connector is returned.
        /// </summary>
        public CRevConnectorSet branchConnectors()
        {
            IEnumerator e = null;
            CRevConnectorSet nonPerpCons = null;
            CRevConnector con;
            CRevConnectorSet mainCons;

            e = null;
            con = null;

            if (endConnectors.size > 2)
            {
                nonPerpCons = new CRevConnectorSet();
                mainCons = mainConnectors();

                e = endConnectors.GetEnumerator();
                while (e.MoveNext())
                {
                    con = (CRevConnector)e.Current;
                    if (!mainCons.contains(con))
                    {
                        nonPerpCons.addConnector(con);
                    }
                }

                // When mainConnectors covered every end connector, the branches fall back to the
                // connectors perpendicular to the element's direction.
                if (nonPerpCons.size != 0)
                {
                    GC.KeepAlive(this);

                    return nonPerpCons;
                }

                CRevConnectorSet perpListBaranch = endConnectors.perpendicularConnectors(direction);

                GC.KeepAlive(this);

                return perpListBaranch;
            }

            // Elements with two or fewer end connectors have no branch and get an empty set.
            GC.KeepAlive(this);
            return new CRevConnectorSet();
        }

        /// <summary>
        /// Looks for a system of this name among the MEP systems reached through the end
        /// connectors. string.CompareTo compares by the current culture, and only a result of 0
        /// counts as a match.
        /// </summary>
        public bool belongToSystem(string systemName)
        {
            foreach (MEPSystem lsys in endConnectors.mepSystems)
            {
                if (lsys.Name.CompareTo(systemName) == 0)
                {
                    GC.KeepAlive(this);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Membership is decided by scanning the elements that CRevSystem.elements reports for the
        /// system and comparing element ids; this element's connectors are not consulted.
        /// </summary>
        public bool belongToSystem(MEPSystem mepSystem)
        {
            IEnumerator i = null;

            i = null;

            i = CRevSystem.elements(mepSystem).GetEnumerator();
            while (i.MoveNext())
            {
                Element elem = (Element)i.Current;

                if (elem.Id == ApiElement.Id)
                {
                    GC.KeepAlive(this);

                    return true;
                }
            }

            GC.KeepAlive(this);

            return false;
        }

        /// <summary>
        /// Changes the element's type and rebinds the wrapper. A valid id returned by ChangeTypeId
        /// becomes the element to wrap; otherwise the stored id is fetched again. ResetParameters
        /// and init then clear the parameter cache and every connector, direction and
        /// family-instance cache.
        /// </summary>
        public void changeType(Element typeElem)
        {
            Document doc = null;
            ElementId id;

            id = null;

            if (typeElem == null)
            {
                throw new ArgumentNullException("typeElem");
            }

            doc = OwnerDocument;

            id = null;

            id = ApiElement.ChangeTypeId(typeElem.Id);
            if (id != ElementId.InvalidElementId)
            {
                ApiElement = ElementIterGeneric.FetchElement<Element>(doc, id);
            }
            else
            {
                ApiElement = ElementIterGeneric.FetchElement<Element>(doc, m_elemId);
            }

            // init sets the flag back to true and takes m_elemId from the rebound element.
            m_initOk = false;

            base.ResetParameters();
            init();
        }

        public void changeType(CRevElement typeElem)
        {
            if (typeElem == null)
            {
                throw new ArgumentNullException("typeElem");
            }

            changeType(typeElem.element);

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Connects each given neighbour connector to this element's nearest open connector of the
        /// same domain that faces against it, and returns how many neighbours report connected
        /// afterwards. Null entries, and neighbours with no matching open connector, are skipped.
        /// </summary>
        public int connect(List<CRevConnector> neighbourConnectors)
        {
            CRevConnectorSet oppositeCons = null;
            CRevConnector con;

            con = null;

            if (neighbourConnectors == null)
            {
                throw new ArgumentNullException("neighbourConnectors");
            }

            int numConnections = 0;

            foreach (CRevConnector nc in neighbourConnectors)
            {
                if (nc == null)
                {
                    continue;
                }

                // The candidates must share the neighbour's domain and point opposite to its
                // direction; nearestOpenConnector then picks the unconnected one closest to the
                // neighbour's origin.
                oppositeCons = endConnectors.connectorsByDomain(nc.connector.Domain).oppositeConnectors(nc.direction);

                if (oppositeCons == null)
                {
                    continue;
                }

                con = oppositeCons.nearestOpenConnector(nc.connector.Origin);

                if (con == null)
                {
                    continue;
                }

                con.connector.ConnectTo(nc.connector);

                // Only neighbours that report connected after ConnectTo are counted.
                if (nc.connector.IsConnected)
                {
                    numConnections++;
                }

                // The neighbour is recorded in endNeighbours even when it did not report
                // connected, so the cache can hold neighbours that were not counted.
                if (!endNeighbours.contains(nc))
                {
                    endNeighbours.addConnector(nc);
                }

                // When the two joined origins are more than 0.01 ft apart, the curve side is moved
                // onto the other: the neighbour if its owner is a curve, otherwise this side if
                // its owner is a curve. When neither owner is a curve, both stay where they are.
                if (!CRevGeomUtils.isAlmostEqualPoint(nc.connector.Origin, con.connector.Origin, 0.01))
                {
                    bool neighbourIsCurve;

                    using (CRevElement a = new CRevElement(nc.owner))
                    {
                        neighbourIsCurve = a.isCurve();
                    }

                    if (neighbourIsCurve)
                    {
                        nc.moveNextTo(con.connector.Origin);
                    }
                    else
                    {
                        bool ownIsCurve;

                        using (CRevElement b = new CRevElement(con.owner))
                        {
                            ownIsCurve = b.isCurve();
                        }

                        if (ownIsCurve)
                        {
                            con.moveNextTo(nc.connector.Origin);
                        }
                    }
                }
            }

            GC.KeepAlive(this);
            return numConnections;
        }

        /// <summary>
        /// Tries, in order, this element's end connectors whose system classification equals
        /// systemType. For each one, the neighbour's end connectors try an overlap connection; the
        /// first success is recorded in endNeighbours and ends the search. The explicit bool
        /// conversion of CRevConnector decides what counts as success.
        /// </summary>
        public bool connect(CRevElement neighbourElem, int systemType)
        {
            CRevConnector c;
            IEnumerator e = null;
            CRevConnector con = null;

            c = null;

            if (neighbourElem == null)
            {
                throw new ArgumentNullException("neighbourElem");
            }

            e = endConnectors.GetEnumerator();
            while (e.MoveNext())
            {
                con = (CRevConnector)e.Current;

                if (con.systemClassification() != systemType)
                {
                    continue;
                }

                c = neighbourElem.endConnectors.connectWithOverlapping(con);
                if ((bool)c)
                {
                    if (!endNeighbours.contains(c))
                    {
                        endNeighbours.addConnector(c);
                    }

                    GC.KeepAlive(this);

                    return true;
                }
            }

            GC.KeepAlive(this);

            return false;
        }

        /// <summary>
        /// Like the overload above, but with no system filter: each own connector is offered only
        /// to the neighbour's connectors of its own domain.
        /// </summary>
        public bool connect(CRevElement neighbourElem)
        {
            CRevConnector c;
            IEnumerator e = null;
            CRevConnector con = null;

            c = null;

            if (neighbourElem == null)
            {
                throw new ArgumentNullException("neighbourElem");
            }

            e = endConnectors.GetEnumerator();
            while (e.MoveNext())
            {
                con = (CRevConnector)e.Current;

                c = neighbourElem.endConnectors.connectorsByDomain(con.connector.Domain).connectWithOverlapping(con);
                if ((bool)c)
                {
                    if (!endNeighbours.contains(c))
                    {
                        endNeighbours.addConnector(c);
                    }

                    GC.KeepAlive(this);

                    return true;
                }
            }

            GC.KeepAlive(this);

            return false;
        }

        /// <summary>
        /// For each unconnected end connector, probes up to three points stepping 0.008 ft (about
        /// 2.4 mm) along the connector's direction, 0.024 ft in total. At each point it tries
        /// connect(CRevElement) with every element instance found there, and stops for that
        /// connector at the first success.
        /// </summary>
        public void connectAdjacent()
        {
            CRevElement elem;
            CRevConnector con;
            XYZ p;

            con = null;
            p = null;

            foreach (CRevConnector c in endConnectors)
            {
                con = c;

                if (con.connector.IsConnected)
                {
                    continue;
                }

                // A copy of the origin is stepped forward, so the connector itself is not moved.
                p = new XYZ(con.connector.Origin.X, con.connector.Origin.Y, con.connector.Origin.Z);

                int numTries = 0;
                List<Element> els = new List<Element>();
                bool keepGoing = false;
                while (!keepGoing && (numTries < 3))
                {
                    XYZ step = con.direction.Normalize().Multiply(0.008);
                    p += step;

                    // The list keeps growing across steps, so elements found at earlier points are
                    // offered again at later ones. connect may join any of this element's
                    // connectors, not only the one being probed.
                    els.AddRange(Welvidor.RevitAPI.Element.ElementIter.ElementInstances(OwnerDocument, p));

                    foreach (Element el in els)
                    {
                        using (elem = new CRevElement(el))
                        {
                            // This element is found at its own connector points, so it is skipped
                            // by id.
                            if (elem.Id64 == Id64)
                            {
                                continue;
                            }

                            if (connect(elem))
                            {
                                keepGoing = true;
                                break;
                            }
                        }
                    }

                    numTries++;
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Pairs each neighbour connector with this element's connector of the same domain at the
        /// neighbour's position. Every ConnectTo call is counted without checking IsConnected,
        /// unlike connect(List), and the neighbour is added to endNeighbours.
        /// </summary>
        public int connectAdjacent(List<CRevConnector> neighbourConnectors)
        {
            CRevConnector neighbourConnector = null;

            if (neighbourConnectors == null)
            {
                throw new ArgumentNullException("neighbourConnectors");
            }

            int numConnections = 0;

            foreach (CRevConnector nc in neighbourConnectors)
            {
                if (nc == null)
                {
                    continue;
                }

                neighbourConnector = endConnectors.connectorsByDomain(nc.connector.Domain).connectorByPos(nc.connector.Origin);
                if (neighbourConnector != null)
                {
                    neighbourConnector.connector.ConnectTo(nc.connector);

                    numConnections++;

                    if (!endNeighbours.contains(nc))
                    {
                        endNeighbours.addConnector(nc);
                    }
                 }
            }

            GC.KeepAlive(this);

            return (numConnections);
        }

        /// <summary>
        /// Builds a new set from every connector in the API set, not only End connectors, and
        /// leaves the endConnectors cache untouched. A null filter takes all of them.
        /// </summary>
        public CRevConnectorSet connectorSet(CRevElementFilter filter)
        {
            CRevConnector conn;
            IEnumerator conIter;
            ConnectorSet conSet = null;
            CRevConnectorSet retVal;

            conIter = null;

            conSet = apiConnectorSet();

            if (conSet == null)
            {
                return new CRevConnectorSet();
            }

            if (filter == null)
            {
                return new CRevConnectorSet(conSet);
            }

            retVal = new CRevConnectorSet();

            conIter = conSet.GetEnumerator();
            while (conIter.MoveNext())
            {
                Connector con = (Autodesk.Revit.DB.Connector)conIter.Current;
                conn = new CRevConnector(con);
                if (filter.allowConnector(conn))
                {
                    retVal.addConnector(conn);
                }
                else
                {
                    // Rejected wrappers are disposed here because nothing else keeps a reference
                    // to them.
                    conn?.Dispose();   
                }
            }

            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// Same as the filtered overload without a filter: every API connector is wrapped, whatever
        /// its type.
        /// </summary>
        public CRevConnectorSet connectorSet()
        {
            ConnectorSet conSet= null;

            conSet = apiConnectorSet();

            if (conSet == null)
            {
                return new CRevConnectorSet();
            }

            return new CRevConnectorSet(conSet);
        }

        /// <summary>
        /// Returns the system type of the first end connector in the given domain as an int: the
        /// duct system type for HVAC, the pipe system type for piping and the electrical system
        /// type for electrical. Other domains, and domains with no connectors, give 0.
        /// </summary>
        public int defaultSystemType(Domain domain)
        {
            CRevConnectorSet cList = null;
            int sysType = 0;

            cList = endConnectors.connectorsByDomain(domain);

            if (cList.size == 0)
            {
                GC.KeepAlive(this);

                return 0;
            }

            if (domain == Domain.DomainHvac)
            {
                sysType = (int)cList.connectorAt(0).connector.DuctSystemType;
            }
            else if (domain == Domain.DomainPiping)
            {
                sysType = (int)cList.connectorAt(0).connector.PipeSystemType;
            }
            else if (domain == Domain.DomainElectrical)
            {
                sysType = (int)cList.connectorAt(0).connector.ElectricalSystemType;
            }

            GC.KeepAlive(this);

            return sysType;
        }

        /// <summary>
        /// Finds the cached neighbour connector whose owner id equals neighbour; when several
        /// match, the last one in endNeighbours wins. Every own end connector joined to it is
        /// disconnected. The neighbour is removed from endNeighbours only when updateNeighbours is
        /// true.
        /// </summary>
        public CRevConnector disconnect(long neighbour, bool updateNeighbours)
        {
            CRevConnector neighCon = null;
            IEnumerator conIter;
            IEnumerator nIter = null;
            CRevConnector c;
            CRevConnector n = null;

            conIter = null;
            c = null;
            neighCon = null;

            nIter = endNeighbours.GetEnumerator();
            while (nIter.MoveNext())
            {
                n = (CRevConnector)nIter.Current;

                if (n.ownerId64 == neighbour)
                {
                    neighCon = n;
                }
            }

            // An id with no cached neighbour returns null and nothing is disconnected.
            if (neighCon == null)
            {
                GC.KeepAlive(this);

                return null;
            }

            conIter = endConnectors.GetEnumerator();
            while (conIter.MoveNext())
            {
                c = (CRevConnector)conIter.Current;

                if (c.connector.IsConnectedTo(neighCon.connector))
                {
                    if (updateNeighbours)
                    {
                        endNeighbours.removeConnector(neighCon);
                    }

                    c.connector.DisconnectFrom(neighCon.connector);
                }
            }

            // A new wrapper around the neighbour's API connector is returned, separate from the
            // one kept in or removed from endNeighbours.
            CRevConnector retVal = new CRevConnector(neighCon.connector);

            GC.KeepAlive(this);
            return retVal;
        }

        public CRevConnector disconnect(long neighbour)
        {
            CRevConnector retVal = disconnect(neighbour, true);

            return retVal;
        }

        /// <summary>
        /// Disconnects every non-electrical end connector and keeps the electrical connections.
        /// refresh then re-runs init, which clears the connector and neighbour caches so they are
        /// rebuilt from the document on their next read.
        /// </summary>
        public List<CRevConnector> disconnect()
        {

            List<CRevConnector> disConnectors = null;

            disConnectors = endConnectors.connectorsExcludingDomain(Domain.DomainElectrical).disconnect();

            refresh();

            return disConnectors;
        }

        /// <summary>
        /// Same as disconnect(), but returns the mapping of which connectors were paired before
        /// they were separated, as built by the connector set.
        /// </summary>
        public CRevConnectorsNeighboursMapping disconnectPairs()
        {
            CRevConnectorsNeighboursMapping disNeighbours = null;

            disNeighbours = endConnectors.connectorsExcludingDomain(Domain.DomainElectrical).disconnectPairs();

            refresh();

            return disNeighbours;
        }

        /// <summary>
        /// A positive PartTypeQpd is mapped through Module1.bdwf first. Only when that gives
        /// NOT_SET do the connectors decide, in this order: any HVAC connector gives HVAC; the
        /// first piping connector gives SANITARY or PIPING by its classification; electrical or
        /// cable tray/conduit connectors give ELECTRICAL. With none of these the result stays
        /// NOT_SET.
        /// </summary>
        public mrvDiscipline.disciplineId defaultDiscipline()
        {
            mrvDiscipline.disciplineId retVal;
            IEnumerator cEnum;
            CRevConnectorSet cSet = null;
            int pType;
            CRevConnectorSet pipeCSet, elecCSet;
            CRevConnector c;

            cSet = null;
            cEnum = null;
            c = null;
            elecCSet = null;
            pipeCSet = null;

            retVal = mrvDiscipline.disciplineId.NOT_SET;

            pType = PartTypeQpd;
            if (pType > 0)
            {
                retVal = (mrvDiscipline.disciplineId)Module1.bdwf((partClassId)pType);
            }

            if (mrvDiscipline.disciplineId.NOT_SET == retVal)
            {
                cSet = endConnectors.connectorsByDomain(Domain.DomainHvac);
                if (cSet.size != 0)
                {
                    GC.KeepAlive(this);
                    return mrvDiscipline.disciplineId.HVAC;
                }

                cSet = endConnectors.connectorsByDomain(Domain.DomainPiping);
                if (cSet.size != 0)
                {
                    cEnum = cSet.GetEnumerator();
                    if (cEnum.MoveNext())
                    {
                        c = (CRevConnector)cEnum.Current;
                        if (c.systemClassification() == 16)
                        {
                            GC.KeepAlive(this);
                            return mrvDiscipline.disciplineId.SANITARY;
                        }

                        GC.KeepAlive(this);
                        return mrvDiscipline.disciplineId.PIPING;
                    }

                }

                pipeCSet = endConnectors.connectorsByDomain(Domain.DomainElectrical);

                elecCSet = endConnectors.connectorsByDomain(Domain.DomainCableTrayConduit);
                if ((pipeCSet.size != 0) || elecCSet.size != 0)
                {
                    GC.KeepAlive(this);
                    return mrvDiscipline.disciplineId.ELECTRICAL;
                }
            }

            return retVal;
        }

        public int defaultDisciplineInt()
        {
            int retVal = (int)defaultDiscipline();

            return retVal;
        }

        /// <summary>
        /// Reads the element's offset into elevation_ft and reports whether a value was found: the
        /// offset for curves, the level offset or height above level for CeilingAndFloor elements,
        /// and the instance elevation for everything else. elevation_ft is set to 0 first, so a
        /// failed read leaves 0.
        /// </summary>
        public bool getElevation(ref double elevation_ft)
        {
            bool ok = false;

            elevation_ft = 0;
            if (isCurve())
            {
                ok = Parameters.tryGetValue<double>(BuiltInParameter.RBS_OFFSET_PARAM, ref elevation_ft);
            }
            else if (ApiElement is CeilingAndFloor)
            {
                if (Parameters.tryGetValue<double>(BuiltInParameter.ROOM_LEVEL_OFFSET_PARAM, ref elevation_ft))
                {
                    ok = true;
                }
                else if (Parameters.tryGetValue<double>(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM, ref elevation_ft))
                {
                    ok = true;
                }
            }
            else
            {
                ok = Parameters.tryGetValue<double>(BuiltInParameter.INSTANCE_ELEVATION_PARAM, ref elevation_ft);
            }

            GC.KeepAlive(this);

            return ok;
        }

        /// <summary>
        /// Static entry point that checks the element and runs the instance overload on a temporary
        /// wrapper. Both results are written through the caller's pointers, which must point at two
        /// writable doubles.
        /// </summary>
        public static unsafe void getOffset(Element element, double* min_mm, double* max_mm)
        {
            CRevElement crElem = null;

            if (element == null || !element.IsValidObject)
            {
                throw new ArgumentException("element");
            }

            using (crElem = new CRevElement(element))
            {
                crElem.getOffset(min_mm, max_mm);
            }
        }

        /// <summary>
        /// Writes the element's extent in millimetres along one axis: Y for face-based family
        /// symbols, Z otherwise. Symbols use symbolGeometry, which may activate them, and other
        /// elements use geometry. Both outputs stay 0 when no box is available; a Z range of -0.5
        /// to 1 ft gives -152.4 and 304.8.
        /// </summary>
        public unsafe void getOffset(double* min_mm, double* max_mm)
        {
            bool getMinMax = true;
            BoundingBoxXYZ bb = null;
            *min_mm = 0;
            *max_mm = 0;

            bb = null;

            if ((isFaceBased() == getMinMax) && (element.GetType() == typeof(FamilySymbol)))
            {
                bb = symbolGeometry.boundingBox;

                if (bb != null)
                {
                    *min_mm = bb.Min.Y * 304.8;
                    *max_mm = bb.Max.Y * 304.8;
                }
            }

            else
            {
                if (element.GetType() == typeof(FamilySymbol))

                {
                    bb = symbolGeometry.boundingBox;
                }
                else
                {
                    bb = geometry.boundingBox;
                }

                if (bb != null)
                {
                    *min_mm = bb.Min.Z * 304.8;
                    *max_mm = bb.Max.Z * 304.8;
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Measures a family type through an instance. An element that is already an instance is
        /// used directly; otherwise the element must be a FamilySymbol, and temporaryInstance
        /// supplies an existing instance or places a new one.
        /// </summary>
        public unsafe void getSymbolOffset(double* min_mm, double* max_mm, double* connectionHeight_mm)
        {
            CRevElement tempInstance = null;
            CRevElement subElem = null;
            XYZ pt = null;
            Connector con = null;
            bool dummyFlag = false;

            pt = null;
            subElem = null;
            con = null;

            if (!hasInstance())
            {
                tempInstance = temporaryInstance((FamilySymbol)ApiElement, true, ref dummyFlag);
            }
            else
            {
                tempInstance = this;
            }

            // The connection height is the first mechanical connector's origin, taken into the
            // instance's local frame and converted to millimetres. It is not written when there
            // are no mechanical connectors.
            if (tempInstance.endConnectorsMechanical.size != 0)
            {
                con = tempInstance.endConnectorsMechanical.connectorAt(0).connector;

                pt = tempInstance.famInstance.GetTransform().Inverse.OfPoint(con.Origin);

                *connectionHeight_mm = pt.Z * 304.8;
            }

            // The offsets come from the instance's symbol, so for a symbol element they match
            // getOffset run on that symbol.
            using (subElem = new CRevElement(((FamilyInstance)tempInstance.element).Symbol))
            {
                subElem.getOffset(min_mm, max_mm);

                // When this element was its own instance there is nothing to clean up; the early
                // return still disposes the symbol wrapper through using.
                if (ReferenceEquals(this, tempInstance))
                {
                    return;
                }

                // Only an instance placed for this measurement is deleted, and an existing
                // instance found by temporaryInstance is kept; the deletion needs the document
                // open for changes.
                if (dummyFlag)
                {
                    OwnerDocument.Delete(tempInstance.element.Id);
                }

                tempInstance?.Dispose(); tempInstance = null;
            }

            GC.KeepAlive(this);
        }

        public bool hasInstance()
        {
            // Delegates to ElementBase.IsInstance. Several getters skip their computation when
            // this is false and return empty sets, empty caches or null.
            bool retVal = ElementBase.IsInstance(ApiElement);

            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// True when the element's coarse-detail geometry yields at least one curve.
        /// </summary>
        public bool hasParamatricSymbol()
        {
            Options opt = null;
            opt = new Options();

            opt.DetailLevel = ViewDetailLevel.Coarse;

            List<Curve> c = geometry.getGeometryAsCurves(opt);

            if (c.Count > 0)
            {
                GC.KeepAlive(this);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Only mechanical equipment can qualify. It counts as multi-system when some
        /// non-electrical connector shares its system classification with at least one other end
        /// connector; the count includes the connector itself, hence size &gt; 1.
        /// </summary>
        public bool hasMultiSystemType()
        {
            CRevConnectorSet connectorsByClassification = null;
            IEnumerator conEnum = null;
            CRevConnector con = null;

            connectorsByClassification = null;

            if (category64 != (long)BuiltInCategory.OST_MechanicalEquipment)
            {
                return false;
            }

            conEnum = endConnectors.connectorsExcludingDomain(Domain.DomainElectrical).GetEnumerator();
            while (conEnum.MoveNext())
            {
                con = (CRevConnector)conEnum.Current;

                connectorsByClassification = endConnectors.connectorsBySystemClassification(con.systemClassification());
                if (connectorsByClassification.size > 1)
                {
                    GC.KeepAlive(this);
                    return true;
                }
            }

            GC.KeepAlive(this);

            return false;
        }

        /// <summary>
        /// Applies a pure red override in the owner document's active view through setColor with
        /// its own transaction, and returns setColor's result.
        /// </summary>
        public Color highlight()
        {
            Color color = null;

            color = new Color(0xff, 0x00, 0x00);
            Color retVal = setColor(color, OwnerDocument.ActiveView);

            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// Empty in this class; derived classes can override it to take over values from another
        /// element.
        /// </summary>
        public virtual void inheritParameters(CRevElement oldElemParams)
        {
            return;
        }

        /// <summary>
        /// Answers from the other element's side: true when this element's id appears among the
        /// owners of that element's cached end neighbours. A connection recorded only in this
        /// element's cache is not seen.
        /// </summary>
        public bool isConnectedTo(CRevElement element)
        {
            Element neigh;


            neigh = null;

            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            List<Element> neighElements = element.neighbourElements(0);
            foreach (Element neigh2 in neighElements)
            {
                neigh = neigh2;
                if (ElemId.GetValue(neigh.Id) == Id64)
                {
                    GC.KeepAlive(this);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Collects plan-style curves for the element in the given view, moved so the element's
        /// location point lies at Z 0. Returns an empty list for a missing id, an element that is
        /// not a view, or a view at Fine detail level.
        /// </summary>
        public List<Curve> twoDSymbolGeometry(ElementId viewId)
        {
            List<Curve> retVal = null;
            Transform tr;
            List<Curve> symbolCrvs;
            Curve c;
            Options opt;
            GeometryElement geomElem;
            Edge edge;
            IEnumerator eI;
            IEnumerator<GeometryObject> geomIter;
            Autodesk.Revit.DB.View view;
            Solid solid;
            GeometryObject geoObj;
            CRevElementGeometry testGeom;
            Options opt1;
            Element v = null;

            retVal = new List<Curve>();
            view = null;
            tr = Transform.Identity;
            opt1 = null;
            testGeom = null;
            opt = null;
            geomIter = null;
            geoObj = null;
            c = null;
            solid = null;
            eI = null;
            edge = null;

            v = OwnerDocument.GetElement(viewId);
            if (v == null)
            {
                GC.KeepAlive(this);
                return retVal;
            }

            view = v as Autodesk.Revit.DB.View;
            if (view == null)
            {
                return retVal;
            }

            if (view.DetailLevel == ViewDetailLevel.Fine)
            {
                GC.KeepAlive(this);
                return retVal;
            }

            tr = Transform.Identity;

            // The translation moves geometry down by the location point's Z, so with the location
            // at 3 ft a curve at 3.5 ft ends at 0.5 ft.
            tr.Origin = new XYZ(tr.Origin.X, tr.Origin.Y, -locationPoint.Z);

            opt1 = new Options();
            opt1.DetailLevel = ViewDetailLevel.Coarse;

            testGeom = geometry;

            testGeom.transform = tr;

            // Coarse model geometry, with the translation set as its transform, is tried first. If
            // it yields curves they are returned at once; otherwise view-specific geometry is
            // read.
            symbolCrvs = testGeom.getGeometryAsCurves(opt1);

            if ((symbolCrvs != null) && (symbolCrvs.Count > 0))
            {
                GC.KeepAlive(this);
                return symbolCrvs;
            }

            retVal = new List<Curve>();

            opt = new Options();
            opt.View = view;
            opt.ComputeReferences = true;
            opt.IncludeNonVisibleObjects = true; // Include geometry which is not visible due to graphic overrides, such as linework visibility

            geomElem = element.get_Geometry(opt);

            if (geomElem == null)
            {
                GC.KeepAlive(this);
                return retVal;
            }

            geomIter = geomElem.GetEnumerator();
            try 
            { 
                while (geomIter.MoveNext())
                {
                    geoObj = geomIter.Current;

                    c = geoObj as Curve;
                    solid = geoObj as Solid;
                    // Only curves and solid edges that carry a graphics style are kept, each moved
                    // by the same translation. Any other geometry object at the top level,
                    // including geometry instances, is ignored.
                    if (c != null)
                    {
                            if (c.GraphicsStyleId != null && c.GraphicsStyleId != ElementId.InvalidElementId)
                            {
                                retVal.Add(c.CreateTransformed(tr));
                            }
                    }
                    else if (solid != null)
                    {
                        eI = solid.Edges.GetEnumerator();

                        while (eI.MoveNext())
                        {
                            edge = (Edge)eI.Current;

                                if (edge.GraphicsStyleId != null && edge.GraphicsStyleId != ElementId.InvalidElementId)
                                {
                                    retVal.Add(edge.AsCurve().CreateTransformed(tr));
                                }
                        }
                    }
                }
            }
            finally 
            {
                geomIter?.Dispose();
            }

            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// The category tests below cast the element's category to BuiltInCategory and compare it
        /// with a fixed list; each returns false for every category not listed. Accessories here
        /// are duct and pipe accessories only.
        /// </summary>
        public bool isAccessory()
        {
            int category = (int)base.Category64;

            if ((category != (int)BuiltInCategory.OST_DuctAccessory) &&
                (category != (int)BuiltInCategory.OST_PipeAccessory))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Cable routes include cable tray and conduit fittings, whereas isCableTray and isConduit
        /// match only the straight elements.
        /// </summary>
        public bool isCableRoute()
        {
            BuiltInCategory category = (BuiltInCategory)this.category32;

            if ((category != BuiltInCategory.OST_CableTray) &&
                (category != BuiltInCategory.OST_CableTrayFitting) &&
                (category != BuiltInCategory.OST_Conduit) &&
                (category != BuiltInCategory.OST_ConduitFitting))
            {
                return false;
            }

            return true;
        }

        public bool isCableTray()
        {
            bool retVal;
            BuiltInCategory category = (BuiltInCategory)this.category32;

            if (category == BuiltInCategory.OST_CableTray)
            {
                retVal = true;
            }
            else
            {
                retVal = false;
            }

            return retVal;
        }

        public bool isConduit()
        {
            bool retVal;
            BuiltInCategory category = (BuiltInCategory)this.category32;

            if (category == BuiltInCategory.OST_Conduit)
            {
                retVal = true;
            }
            else
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Curves are straight MEP runs: pipe, flex pipe, duct, flex duct, cable tray and conduit.
        /// Wires and fittings are not curves. Many members take their curve branch on this test
        /// before trying family-instance logic.
        /// </summary>
        public bool isCurve()
        {
            BuiltInCategory category = (BuiltInCategory)category32;

            if ((category != BuiltInCategory.OST_PipeCurves) &&
                (category != BuiltInCategory.OST_FlexPipeCurves) &&
                (category != BuiltInCategory.OST_DuctCurves) &&
                (category != BuiltInCategory.OST_FlexDuctCurves) &&
                (category != BuiltInCategory.OST_CableTray) &&
                (category != BuiltInCategory.OST_Conduit))
            {
                return false;
            }

            return true;
        }

        public bool isFlexCurve()
        {
            bool retVal;
            BuiltInCategory category = (BuiltInCategory)this.category32;

            if ((category == BuiltInCategory.OST_FlexPipeCurves) ||
                (category == BuiltInCategory.OST_FlexDuctCurves))
            {
                retVal = true;
            }
            else
            {
                retVal = false;
            }

            return retVal;
        }

        public bool isDataDevice()
        {
            BuiltInCategory category = (BuiltInCategory)category32;

            if ((category != BuiltInCategory.OST_DataDevices) &&
                (category != BuiltInCategory.OST_TelephoneDevices) &&
                (category != BuiltInCategory.OST_FireAlarmDevices) &&
                (category != BuiltInCategory.OST_NurseCallDevices) &&
                (category != BuiltInCategory.OST_SecurityDevices) &&
                (category != BuiltInCategory.OST_CommunicationDevices))
            {
                return false;
            }

            return true;
        }

        public bool isDuct()
        {
            bool retVal;
            BuiltInCategory category = (BuiltInCategory)this.category32;

            if ((category == BuiltInCategory.OST_DuctCurves) ||
                (category == BuiltInCategory.OST_FlexDuctCurves))
            {
                retVal = true;
            }
            else
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Duct parts are ducts and flex ducts plus duct fittings and duct accessories; isPipePart
        /// applies the same pattern to piping.
        /// </summary>
        public bool isDuctPart()
        {
            bool retVal;
            BuiltInCategory category = (BuiltInCategory)this.category32;

            if (this.isDuct() ||
                (category == BuiltInCategory.OST_DuctFitting) ||
                (category == BuiltInCategory.OST_DuctAccessory))
            {
                retVal = true;
            }
            else
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Electrical is the union of the device, data device, cable tray, conduit, cable route and
        /// wire tests.
        /// </summary>
        public bool isElectrical()
        {
            bool retVal;
            if (isElectricalDevice() ||
                isDataDevice() ||
                isCableTray() ||
                isConduit() ||
                isCableRoute() ||
                isWire())
            {
                retVal = true;
            }
            else
            {
                retVal = false;
            }

            return retVal;
        }

        public bool isElectricalDevice()
        {
            BuiltInCategory category = (BuiltInCategory)category32;

            if ((category != BuiltInCategory.OST_LightingFixtures) &&
                (category != BuiltInCategory.OST_LightingDevices) &&
                (category != BuiltInCategory.OST_ElectricalFixtures) &&
                (category != BuiltInCategory.OST_ElectricalEquipment))
            {
                return false;
            }

            return true;
        }

        public bool isDirectShape()
        {
            bool rv;

            if (ApiElement is DirectShape)
            {
                rv = true;
            }
            else
            {
                rv = false;
            }

            return rv;
        }

        public bool isElectricalCircuit()
        {
            BuiltInCategory category = (BuiltInCategory)category32;

            if (category != BuiltInCategory.OST_ElectricalCircuit)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// An electrical equipment element counts as a panel only when its panel-name parameter can
        /// be read and is not empty.
        /// </summary>
        public bool isElectricalPanel()
        {
            string panelName = null;

            if (category64 == (long)BuiltInCategory.OST_ElectricalEquipment)
            {
                panelName = string.Empty;
                if (Parameters.tryGetValue<string>(BuiltInParameter.RBS_ELEC_PANEL_NAME, ref panelName))
                {
                    if (!string.IsNullOrEmpty(panelName))
                    {
                        GC.KeepAlive(this);

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Static variant that reads a family's hosting behaviour directly; only Face hosting
        /// counts.
        /// </summary>
        public static bool isFaceBased(Family family)
        {
            if (family == null)
            {
                throw new ArgumentNullException("family");
            }

            FamilyHostingBehavior hostingBehavior = familyHostingBehaviour(family);
            if (hostingBehavior == FamilyHostingBehavior.Face)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The family is taken from the instance's symbol, or from the element itself when it is a
        /// non-curve element that is a family symbol. If the cast fails for any other element type,
        /// the result is false. Face hosting is the only positive answer.
        /// </summary>
        public bool isFaceBased()
        {
            Family family = null;
            FamilySymbol fs = null;

            family = null;

            if (m_fInstance != null)
            {
                if (m_fInstance.Symbol != null)
                {
                    family = m_fInstance.Symbol.Family;
                }
            }
            else if (!isCurve())
            {
                try
                {
                    fs = (FamilySymbol)ApiElement;

                    family = fs.Family;
                }
                catch (InvalidCastException)
                {
                    return false;
                }
            }

            if (family == null)
            {
                GC.KeepAlive(this);
                return false;
            }

            FamilyHostingBehavior hostingBehavior = familyHostingBehaviour(family);
            if (hostingBehavior == FamilyHostingBehavior.Face)
            {
                GC.KeepAlive(this);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only family instances can be level-based. An instance whose family has hosting behaviour
        /// None counts; a family with any other hosting behaviour does not.
        /// </summary>
        public bool isLevelBased()
        {
            Family family;
            FamilySymbol symbol;
            FamilyInstance inst;

            symbol = null;
            family = null;

            inst = famInstance;
            if (inst == null)
            {
                return false;
            }

            symbol = inst.Symbol;
            if (symbol == null)
            {
                GC.KeepAlive(this);
                return false;
            }

            family = symbol.Family;
            if (family == null)
            {
                GC.KeepAlive(this);
                return false;
            }

            FamilyHostingBehavior padBased = familyHostingBehaviour(family);

            GC.KeepAlive(this);
            return padBased == FamilyHostingBehavior.None ? true : false;
        }

        public bool isFitting()
        {
            BuiltInCategory category = (BuiltInCategory)category32;

            if ((category != BuiltInCategory.OST_DuctFitting) &&
                (category != BuiltInCategory.OST_PipeFitting) &&
                (category != BuiltInCategory.OST_CableTrayFitting) &&
                (category != BuiltInCategory.OST_ConduitFitting))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Static counterpart of isFitting for a bare element, using ElementBase.CategoryOf64.
        /// </summary>
        public static bool isFitting(Element element)
        {
            BuiltInCategory category = (BuiltInCategory)ElementBase.CategoryOf64(element);

            if ((category != BuiltInCategory.OST_DuctFitting) &&
                (category != BuiltInCategory.OST_PipeFitting) &&
                (category != BuiltInCategory.OST_CableTrayFitting) &&
                (category != BuiltInCategory.OST_ConduitFitting))
            {
                return false;
            }

            return true;
        }

        public bool isInsulation()
        {
            bool retVal;
            BuiltInCategory category = (BuiltInCategory)category32;

            if ((category == BuiltInCategory.OST_DuctInsulations) ||
                (category == BuiltInCategory.OST_PipeInsulations))
            {
                retVal = true;
            }
            else
            {
                retVal = false;
            }

            return retVal;
        }

        public bool isPipe()
        {
            bool retVal;
            BuiltInCategory category = (BuiltInCategory)category32;

            if ((category == BuiltInCategory.OST_PipeCurves) ||
                (category == BuiltInCategory.OST_FlexPipeCurves))
            {
                retVal = true;
            }
            else
            {
                retVal = false;
            }

            return retVal;
        }

        public bool isPipePart()
        {
            bool retVal;
            BuiltInCategory category = (BuiltInCategory)category32;

            if (this.isPipe() ||
                (category == BuiltInCategory.OST_PipeFitting) ||
                (category == BuiltInCategory.OST_PipeAccessory))
            {
                retVal = true;
            }
            else
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Only generic models and mechanical equipment are tested, and for them the answer depends
        /// only on PartTypeQpd.
        /// </summary>
        public bool isPOV()
        {
            BuiltInCategory cat = (BuiltInCategory)category64;
            if ((cat != BuiltInCategory.OST_GenericModel) &&
                (cat != BuiltInCategory.OST_MechanicalEquipment))
            {
                return false;
            }

            return ((PartTypeQpd == (int)partClassId.PTYPE_POV) ? true : false);
        }

        public bool isReducer()
        {
            if (isFitting())
            {
                int reducerType = 0;
                // The symbol comes from the family instance, or from the element when it is a
                // family symbol; an unreadable part type stays 0 and so is not Transition.
                FamilySymbol reducerSymbol = (m_fInstance != null) ? m_fInstance.Symbol : ApiElement as FamilySymbol;

                if (reducerSymbol != null)
                {
                    CElementParameters.tryGetValue<int>(reducerSymbol.Family, BuiltInParameter.FAMILY_CONTENT_PART_TYPE, ref reducerType);
                }
                // A fitting counts as a reducer when its family's part type equals
                // PartType.Transition.
                if (reducerType == (int)PartType.Transition)
                {
                    GC.KeepAlive(this);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Virtual hooks; this class answers false.
        /// </summary>
        public virtual bool isSpace()
        {
            return false;
        }

        public virtual bool isZone()
        {
            return false;
        }

        public bool isWire()
        {
            bool retVal;
            BuiltInCategory category = (BuiltInCategory)category32;

            if (category == BuiltInCategory.OST_Wire)
            {
                retVal = true;
            }
            else
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// A wire qualifies only when it belongs to an electrical system of type fire alarm, power
        /// circuit or undefined. Wires without a system return false.
        /// </summary>
        public bool isElectricalWire()
        {

            if (isWire() == false)
            {
                return false;
            }

            Autodesk.Revit.DB.Electrical.Wire wire = element as Autodesk.Revit.DB.Electrical.Wire;
            if (wire == null)
            {
                return false;
            }

            Autodesk.Revit.DB.Electrical.ElectricalSystem elSystem = wire.MEPSystem as Autodesk.Revit.DB.Electrical.ElectricalSystem;

            if (elSystem == null)
            {
                GC.KeepAlive(this);

                return false;
            }

            if (elSystem.SystemType != Autodesk.Revit.DB.Electrical.ElectricalSystemType.FireAlarm &&
              elSystem.SystemType != Autodesk.Revit.DB.Electrical.ElectricalSystemType.PowerCircuit &&
              elSystem.SystemType != Autodesk.Revit.DB.Electrical.ElectricalSystemType.UndefinedSystemType)
            {
                GC.KeepAlive(this);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Mechanical equipment counts as isAHU when two of its HVAC connectors differ in system
        /// classification or in assigned flow. Every ordered pair is compared, a connector is never
        /// compared with itself, and flows are compared for exact equality.
        /// </summary>
        public bool isAHU()
        {
            CRevConnector c;
            IEnumerator secondCs;
            CRevConnector c2;
            IEnumerator firstCs;
            CRevConnectorSet hvacs = null;

            secondCs = null;
            c2 = null;
            firstCs = null;
            c = null;

            if (category64 != (long)BuiltInCategory.OST_MechanicalEquipment)
            {
                return false;
            }

            hvacs = endConnectors.connectorsByDomain(Domain.DomainHvac);

            firstCs = hvacs.GetEnumerator();
            while (firstCs.MoveNext())
            {
                c2 = (CRevConnector)firstCs.Current;

                secondCs = hvacs.GetEnumerator();
                while (secondCs.MoveNext())
                {
                    c = (CRevConnector)secondCs.Current;

                    if (c2.equals(c))
                    {
                        continue;
                    }

                    if (c2.systemClassification() != c.systemClassification())
                    {
                        GC.KeepAlive(this);
                        return true;
                    }

                    if (c2.connector.AssignedFlow != c.connector.AssignedFlow)
                    {
                        GC.KeepAlive(this);
                        return true;
                    }
                }
            }

            GC.KeepAlive(this);

            return false;
        }

        /// <summary>
        /// Only mechanical equipment whose PartTypeQpd is PTYPE_BOILER is considered; it qualifies
        /// only when its piping connectors include both of the listed system classifications.
        /// </summary>
        public bool isMultiDeviceUnit()
        {
            IEnumerator i = null;
            CRevConnector c = null;
            CRevConnectorSet pipeCon = null;
            bool hwrFlag = false;
            bool hwsFlag = false;

            if (category64 != (long)BuiltInCategory.OST_MechanicalEquipment)
            {
                return false;
            }

            if (PartTypeQpd != (int)partClassId.PTYPE_BOILER)
            {
                return false;
            }

            pipeCon = endConnectors.connectorsByDomain(Domain.DomainPiping);

            hwsFlag = false;
            hwrFlag = false;
            
            i = pipeCon.GetEnumerator();

            try
            {
                while (i.MoveNext())
                {
                    c = (CRevConnector)i.Current;
                    if (c.systemClassification() == 7)
                    {
                        hwrFlag = true;
                    }
                    if (c.systemClassification() == 8)
                    {
                        hwsFlag = true;
                    }
                }
            }
            finally
            {
                // The enumerator is disposed when it implements IDisposable, also when iteration
                // throws.
                if (i is IDisposable disposable)
                    disposable.Dispose();
            }

            if (hwrFlag && hwsFlag)
            {
                GC.KeepAlive(this);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same structure as isMultiDeviceUnit, testing a different pair of system classifications.
        /// </summary>
        public bool isWaterHeater()
        {
            IEnumerator i = null;
            CRevConnector c = null;
            CRevConnectorSet pipeCon = null;
            bool hwrFlag = false;
            bool hwsFlag = false;

            if (category64 != (long)BuiltInCategory.OST_MechanicalEquipment)
            {
                return false;
            }

            if (PartTypeQpd != (int)partClassId.PTYPE_BOILER)
            {
                return false;
            }

            pipeCon = endConnectors.connectorsByDomain(Domain.DomainPiping);

            hwsFlag = false;
            hwrFlag = false;

            i = pipeCon.GetEnumerator();

            try
            {
                while (i.MoveNext())
                {
                    c = (CRevConnector)i.Current;
                    if (c.systemClassification() == 20)
                    {
                        hwrFlag = true;
                    }
                    if (c.systemClassification() == 19)
                    {
                        hwsFlag = true;
                    }
                }
            }
            finally
            {
                if (i is IDisposable disposable)
                    disposable.Dispose();
            }

            if (hwrFlag && hwsFlag)
            {
                GC.KeepAlive(this);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Also limited to boiler-type mechanical equipment: the piping connector returned for the
        /// listed classification must exist and carry the listed connection point id.
        /// </summary>
        public bool isGasOperatedSubstation()
        {
            CRevConnector GasCon = null;

            if (category64 != (long)BuiltInCategory.OST_MechanicalEquipment)
            {
                return false;
            }

            if (PartTypeQpd != (int)partClassId.PTYPE_BOILER)
            {
                return false;
            }

            GasCon = endConnectors.connectorsByDomain(Domain.DomainPiping).connectorBySystemClassification(22);

            if ((bool)GasCon && GasCon.connectionPointId == 501)
            {
                GC.KeepAlive(this);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// An element counts as pipework when it has a piping connector or is itself a piping
        /// system. isDuctwork applies the same rule to HVAC connectors and duct systems.
        /// </summary>
        public bool isPipework()
        {
            if (!endConnectors.hasDomain(Domain.DomainPiping) && category64 != (long)BuiltInCategory.OST_PipingSystem)
            {
                return false;
            }

            return true;
        }

        public bool isDuctwork()
        {
            if (!endConnectors.hasDomain(Domain.DomainHvac) && category64 != (long)BuiltInCategory.OST_DuctSystem)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only piping systems and duct systems count; this tests the element's own category, not
        /// its connectors.
        /// </summary>
        public bool isSystem()
        {
            int category = (int)category64;

            if ((category != (int)BuiltInCategory.OST_PipingSystem) &&
                (category != (int)BuiltInCategory.OST_DuctSystem))
            {
                return false;
            }

            return true;
        }

        public bool isFabPart()
        {
            int category = (int)base.Category64;

            if (category == (int)BuiltInCategory.OST_FabricationDuctwork ||
                category == (int)BuiltInCategory.OST_FabricationHangers ||
                category == (int)BuiltInCategory.OST_FabricationContainment ||
                category == (int)BuiltInCategory.OST_FabricationPipework)
            {
                return true;
            }

            return false;
        }

        public bool isDuctDeviceOrComponent()
        {
            BuiltInCategory category = (BuiltInCategory)category32;

            if ((category != BuiltInCategory.OST_MechanicalEquipment) &&
                (category != BuiltInCategory.OST_DuctTerminal) &&
                (category != BuiltInCategory.OST_DuctAccessory))
            {
                return false;
            }

            return true;
        }

        public bool isPipeDeviceOrComponent()
        {
            BuiltInCategory category = (BuiltInCategory)category32;

            if ((category != BuiltInCategory.OST_MechanicalEquipment) &&
                (category != BuiltInCategory.OST_PlumbingFixtures) &&
                (category != BuiltInCategory.OST_Sprinklers) &&
                (category != BuiltInCategory.OST_PipeAccessory))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Elements that are not pipes return false without calling
        /// PipingSystem.IsHydraulicLoopBoundary.
        /// </summary>
        public bool isHydraulicLoopBoundary()
        {
            bool retVal;

            if (!isPipe())
            {
                return false;
            }

            retVal = PipingSystem.IsHydraulicLoopBoundary(element);
            
            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// Boiler-type mechanical equipment counts as having circulation water when any of its
        /// piping connectors carries the listed connection point id.
        /// </summary>
        public bool hasCirculationWater()
        {
            IEnumerator conEnum = null;
            CRevConnector con;

            bool uChase = false;

            con = null;

            if (category64 != (long)BuiltInCategory.OST_MechanicalEquipment)
            {
                return false;
            }

            if (PartTypeQpd != (int)partClassId.PTYPE_BOILER)
            {
                return false;
            }

            CRevConnectorSet connectorsByClassification = endConnectors.connectorsByDomain(Domain.DomainPiping);

            conEnum = connectorsByClassification.GetEnumerator();

            while (conEnum.MoveNext())
            {
                con = (CRevConnector)conEnum.Current;

                if (con.connectionPointId == 461)
                {
                    uChase = true;
                }
            }

            GC.KeepAlive(this);

            return uChase;
        }

        /// <summary>
        /// A symbol counts as a product when it has the product id parameter and bit 2048 of its
        /// product-data flags is clear. The parameter wrapper is disposed before the method
        /// returns.
        /// </summary>
        public static bool isBelvilixProduct(FamilySymbol symbol)
        {
            CElementParameters existcPar;
            CMagiProductData mpd;
            int flags;

            if (symbol == null)
            {
                throw new ArgumentNullException("symbol");
            }

            using (existcPar = new CElementParameters(symbol))
            {
                if (existcPar.paramExists(CParamId.BELVILIX_PRODUCT_ID))
                {
                    mpd = new CMagiProductData(symbol.Family, symbol);

                    flags = mpd.flags;
                    if ((flags & 2048) != 0)
                    {
                        return false;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Instance variant that reads the type's parameters. The flag bit is checked only for
        /// non-fittings whose type is a FamilySymbol, so a fitting with the product id parameter
        /// always returns true.
        /// </summary>
        public bool isBelvilixProduct()
        {
            bool ret;

            FamilySymbol symbol = null;

            CMagiProductData mpd = null;

            int flags;

            if (TypeParameters.paramExists(CParamId.BELVILIX_PRODUCT_ID))
            {
                if (!isFitting())
                {
                    symbol = TypeElement as FamilySymbol;
                    if (symbol != null)
                    {
                        mpd = new CMagiProductData(symbol.Family, symbol);

                        flags = mpd.flags;
                        if ((flags & 2048) != 0)
                        {
                            GC.KeepAlive(this);
                            return false;
                        }
                    }
                }

                ret = true;
            }
            else
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// True when the family of the instance's symbol has a non-empty symbolId in its product
        /// data; non-instances return false.
        /// </summary>
        public bool isBelvilixSymbol()
        {
            CMagiProductData mpd = null;

            if (famInstance != null)
            {
                mpd = new CMagiProductData(famInstance.Symbol.Family);

                if (!string.IsNullOrEmpty(mpd.symbolId))
                {
                    GC.KeepAlive(this);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True exactly when productFamilyId is empty, which includes elements that have no
        /// product-data source at all.
        /// </summary>
        public bool isNonDataset3rdPartyProduct()
        {
            if (string.IsNullOrEmpty(productFamilyId))
            {
                GC.KeepAlive(this);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Picks the connectors of the main run. With two or fewer end connectors the result is a
        /// copy of all of them. With more, family instances are first handled by part type.
        /// Otherwise, opposite-facing pairs are searched and the pair with the largest connector is
        /// kept. When no pair exists, the connectors not perpendicular to the element's direction
        /// are returned.
        /// </summary>
        public CRevConnectorSet mainConnectors()
        {
            IEnumerator conI1 = null;
            IEnumerator conI2 = null;
            CRevConnector conn1 = null;
            CRevConnector conn2 = null;
            CRevConnectorSet connectedConnectors = null;
            CRevConnectorSet largestSizeConnectors = null;
            CRevConnector c = null;

            conI2 = null;
            conI1 = null;
            conn1 = null;
            conn2 = null;
            c = null;

            if (endConnectors.size > 2)
            {
                connectedConnectors = new CRevConnectorSet();

                if (m_fInstance != null)
                {
                    int pType = partType;

                    switch (pType)
                    {
                        case (int)PartType.Wye:
                        case (int)PartType.Pants:
                        // Multi-port parts always, and wyes or pants only with exactly three
                        // connectors, use the single flow-preferring primary connector as the
                        // whole main run. When that connector is missing, or a wye or pants has
                        // another connector count, the general pair search below runs.
                        case (int)PartType.MultiPort:
                            if ((pType == (int)PartType.MultiPort) || (endConnectors.size == 3))
                            {
                                CRevConnector sca = primaryConnector(true);
                                if ((bool)sca)
                                {
                                    connectedConnectors.addConnector(sca);

                                    GC.KeepAlive(this);

                                    return connectedConnectors;
                                }
                            }
                            break;

                        // Tees return the connectors not perpendicular to the element's direction
                        // and skip the pair search.
                        case (int)PartType.Tee:
                            CRevConnectorSet nonPerpCons = endConnectors.nonPerpendicularConnectors(direction);

                            GC.KeepAlive(this);

                            return nonPerpCons;
                    }
                }
 
                conI1 = endConnectors.GetEnumerator();
                while (conI1.MoveNext())
                {
                    conn1 = (CRevConnector)conI1.Current;

                    conI2 = endConnectors.GetEnumerator();
                    while (conI2.MoveNext())
                    {
                        conn2 = (CRevConnector)conI2.Current;

                        // Once a pair is stored, any pair that shares a connector with it is
                        // skipped, so a replacement pair is always disjoint from the stored one.
                        if (connectedConnectors.contains(conn1))
                        {
                            continue;
                        }

                        if (connectedConnectors.contains(conn2))
                        {
                            continue;
                        }

                        if (!conn1.isOppositeDirection(conn2.direction))
                        {
                            continue;
                        }

                        // The first opposite pair found is stored without any size comparison.
                        if (connectedConnectors.size == 0)
                        {
                            connectedConnectors.addConnector(conn1);
                            connectedConnectors.addConnector(conn2);

                            continue;
                        }

                        c = null;
                        // For later pairs, the larger of the two connectors is compared with every
                        // stored one, and the stored pair is replaced when it is bigger than any
                        // of them. In a cross whose 100 mm run is found first, the 200 mm pair
                        // found later replaces it.
                        if (conn1.size.IsBiggerThan(conn2.size))
                        {
                            c = conn1;
                        }
                        else
                        {
                            c = conn2;
                        }

                        bool greaterThan = false;

                        IEnumerator cI;
                        cI = connectedConnectors.GetEnumerator();
                        while (cI.MoveNext())
                        {
                            CRevConnector cCon2 = (CRevConnector)cI.Current;

                            if (c.size.IsBiggerThan(cCon2.size))
                            {
                                greaterThan = true;
                            }
                        }

                        if (greaterThan)
                        {
                            connectedConnectors.clear();
                            connectedConnectors.addConnector(conn1);
                            connectedConnectors.addConnector(conn2);
                        }
                    }
                }
                
                if (connectedConnectors.size != 0)
                {
                    GC.KeepAlive(this);

                    return connectedConnectors;
                }

                // With no opposite pair at all, the main run falls back to the connectors not
                // perpendicular to the element's direction.
                largestSizeConnectors = endConnectors.nonPerpendicularConnectors(direction);

                GC.KeepAlive(this);

                return largestSizeConnectors;
            }

            CRevConnectorSet conS = new CRevConnectorSet(endConnectors);
            GC.KeepAlive(this);
            return conS;
        }

        /// <summary>
        /// The main connectors as raw API connectors.
        /// </summary>
        public List<Connector> mainConnectorList()
        {
            List<Connector> rv = mainConnectors().connectorList();

            GC.KeepAlive(this);

            return rv;
        }

        /// <summary>
        /// For elements with exactly two end connectors, the main set is reordered so the connector
        /// at index 1 comes first when it is marked primary. In every other case the main set is
        /// returned in its own order.
        /// </summary>
        public CRevConnectorSet mainConnectorsAndPrimarySorting()
        {
            CRevConnectorSet retVal;
            CRevConnectorSet mainCons = null;
            Autodesk.Revit.DB.MEPConnectorInfo inf;
            Autodesk.Revit.DB.Connector primCon = null;
            inf = null;
            retVal = null;

            mainCons = mainConnectors();

            if (endConnectors.size == 2)
            {
                primCon = mainCons[1];

                inf = primCon.GetMEPConnectorInfo();
                if ((inf != null) && (inf.IsPrimary))
                {
                   retVal = new CRevConnectorSet();
                   retVal.addConnector(primCon);
                   retVal.addConnector(mainCons[0]);

                    GC.KeepAlive(this);

                    return retVal;
                }
            }

            return mainCons;
        }

        /// <summary>
        /// Moves a family instance by the offset from its location point to position; the instance
        /// must have a LocationPoint, and non-instances return false. The result is the one
        /// returned by Location.Move.
        /// </summary>
        public bool moveTo(XYZ position)
        {
            XYZ p;
            LocationPoint loc = null;
            p = null;

            if (m_fInstance == null)
            {
                return false;
            }

            loc = (LocationPoint)m_fInstance.Location;

            p = position - loc.Point;

            bool retVal = m_fInstance.Location.Move(p);
            GC.KeepAlive(this);
            return retVal;
        }

        /// <summary>
        /// Keeps the current Z and moves only in X and Y, through moveTo.
        /// </summary>
        public bool moveToXy(XYZ position)
        {
            XYZ p;
            LocationPoint loc = null;
            p = null;

            if (m_fInstance == null)
            {
                return false;
            }

            loc = (LocationPoint)m_fInstance.Location;

            p = new XYZ(position.X , position.Y, loc.Point.Z);

            GC.KeepAlive(this);

            return moveTo(p);
        }

        /// <summary>
        /// With preferFlow, connectors that have flow compete on the highest Flow, ties keep the
        /// earliest, and a flow winner beats a connector marked primary. Without preferFlow, the
        /// first non-electrical connector marked primary is taken. Electrical connectors are never
        /// considered.
        /// </summary>
        public CRevConnector primaryConnector(bool preferFlow)
        {
            CRevConnector c;
            CRevConnector tempC, pc;
            CRevConnector primListBaranch = null;
            tempC = null;
            IEnumerator conI, vI;
            MEPConnectorInfo info = null;
            conI = null;
            pc = null;
            vI = null;
            primListBaranch = null;
            XYZ pos = null;

            c = null;
            tempC = null;

            conI = endConnectors.connectorsExcludingDomain(Domain.DomainElectrical).GetEnumerator();
            while (conI.MoveNext())
            {
                c = (CRevConnector)conI.Current;

                if ((preferFlow == true) && (c.hasFlow == true))
                {
                    if (tempC == null)
                    {
                        tempC = c;
                    }

                    if (c.connector.Flow > tempC.connector.Flow)
                    {
                        tempC = c;
                    }
                }
                else
                {
                    // With preferFlow set, only connectors without flow reach this branch, and
                    // since there is no break the last primary one among them is kept.
                    info = c.connector.GetMEPConnectorInfo();
                    if ((info != null) && (info.IsPrimary))
                    {
                        primListBaranch = c;
                        if (preferFlow == false)
                        {
                            break;
                        }
                    }
                }
            }

            if ((bool)tempC)
            {
                primListBaranch = tempC;
            }

            // A fitting with no answer yet falls back to the connector whose direction, taken into
            // the symbol geometry's local frame, is -X.
            if ((primListBaranch == null) && isFitting())
            {
                vI = endConnectors.GetEnumerator();
                while (vI.MoveNext())
                {
                    pc = (CRevConnector)vI.Current;

                    pos = symbolGeometry.geometryInstance.Transform.Inverse.OfVector(pc.direction);

                    if (pos.IsAlmostEqualTo(new XYZ(-1, 0, 0)))
                    {
                        primListBaranch = pc;
                        break;
                    }
                }
            }

            GC.KeepAlive(this);

            return primListBaranch;
        }

        /// <summary>
        /// Rotates the family instance about its location point so the connector's direction lines
        /// up with targetDirection. Revit errors are written to the journal and give false, and
        /// non-instances also return false.
        /// </summary>
        public bool rotate(CRevConnector deviceConnector, XYZ targetDirection)
        {
            XYZ conDir = null;
            double ang;
            Line axis;

            XYZ norm = null;
            String StackTrace;

            Line axis2;
            axis = null;
            axis2 = null;
            StackTrace = null;
            norm = null;
            Autodesk.Revit.Exceptions.ApplicationException ex;

            if (deviceConnector == null)
            {
                throw new ArgumentNullException("deviceConnector");
            }

            if (targetDirection == null)
            {
                throw new ArgumentNullException("targetDirection");
            }

            if (famInstance == null)
            {
                return false;
            }

            try
            {
                conDir = deviceConnector.direction;
                // AngleTo lies between 0 and π and is negated, which turns the connector onto the
                // target about the axis targetDirection × connector direction. For target (1,0,0)
                // and connector (0,1,0) the axis is +Z, and a -π/2 turn maps (0,1,0) to (1,0,0).
                ang = targetDirection.AngleTo(conDir) * -1;
                
                if (ang != 0)
                {
                    // When the two directions are already almost equal, nothing is rotated. When
                    // they are opposite, the cross product vanishes, so a half turn about the
                    // global Z axis is used instead.
                    if (targetDirection.IsAlmostEqualTo(conDir.Negate(), 1e-06) == false)
                    {
                        if (targetDirection.IsAlmostEqualTo(conDir, 1e-06) == false)
                        {
                            norm = targetDirection.CrossProduct(conDir);
                            axis = Line.CreateUnbound(locationPoint, norm);
                            ElementTransformUtils.RotateElement(ApiElement.Document, famInstance.Id, axis, ang);
                        }
                    }
                    else
                    {
                        XYZ axisZ = new XYZ(0, 0, 1);
                        axis2 = Line.CreateUnbound(locationPoint, axisZ);
                        ElementTransformUtils.RotateElement(ApiElement.Document, famInstance.Id, axis2, Math.PI);
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.ApplicationException e)
            {
                ex = e;

                // The exception's namespace, type name and message are written to the Revit
                // journal, and false is returned instead of rethrowing.
                StackTrace = "BelviLix exception:\n" + ex.GetType().Namespace + "::"
                    + ex.GetType().Name + "\n\r" + ex.Message;

                OwnerDocument.Application.WriteJournalComment(StackTrace, true);

                return false;
            }

            GC.KeepAlive(this);

            return true;
        }

        /// <summary>
        /// Places a device by one of its connectors against a target connector. The device
        /// connector is first turned to face the target; then the instance's up vector is aligned
        /// with the target's negated BasisY; rectangular duct connectors may get a quarter turn;
        /// finally the connector origins are brought together by a translation. Every rotation
        /// pivots at the target connector's origin.
        /// </summary>
        public bool rotate(CRevConnector deviceConnector, CRevConnector targetConnector)
        {
            XYZ conDir = null;
            XYZ basis = null;
            double ang;
            XYZ conOrigin;
            XYZ diffOrigin;
            XYZ location;

            Line axis;
            XYZ norm = null;
            String StackTrace;


            Line axis2;
            Line axis3;
            Line axis4;
            Line axis5;
            axis = null;
            axis2 = null;
            axis3 = null;
            axis4 = null;
            axis5 = null;

            norm = null;

            conDir = null;
            Autodesk.Revit.Exceptions.ApplicationException ex;

            if (deviceConnector == null)
            {
                throw new ArgumentNullException("deviceConnector");
            }

            if (targetConnector == null)
            {
                throw new ArgumentNullException("targetConnector");
            }

            if (famInstance == null)
            {
                return false;
            }

            // The device connector has to end up pointing against the target, hence the negated
            // target direction.
            basis = targetConnector.direction.Negate();

            XYZ basisYNeg = new XYZ();
            basisYNeg = targetConnector.connector.CoordinateSystem.BasisY.Negate();


            try
            {
                conOrigin = new XYZ();
                conOrigin = targetConnector.connector.Origin;

                conDir = deviceConnector.direction;
                ang = basis.AngleTo(conDir) * -1;
              
                if (ang != 0)
                {
                    if (basis.IsAlmostEqualTo(conDir.Negate(), 1e-06) == false)
                    {
                        if (basis.IsAlmostEqualTo(conDir, 1e-06) == false)
                        {
                            norm = basis.CrossProduct(conDir);
                            axis = Line.CreateUnbound(conOrigin, norm);
                            ElementTransformUtils.RotateElement(OwnerDocument, famInstance.Id, axis, ang);
                        }
                    }
                    else
                    {                       
                        // Opposite directions give no cross product, so the half turn uses the
                        // device connector's BasisX as its axis.
                        XYZ bas = deviceConnector.connector.CoordinateSystem.BasisX;
                        axis2 = Line.CreateUnbound(conOrigin, bas);
                        ElementTransformUtils.RotateElement(OwnerDocument, famInstance.Id, axis2, Math.PI);
                    }
                }

                XYZ v0 = new XYZ();
                // The up vector is Hand × Facing. When it is parallel to the target direction it
                // cannot define the roll, and the device connector's BasisX × BasisZ is used in
                // its place.
                v0 = famInstance.HandOrientation.CrossProduct(famInstance.FacingOrientation);

                if (basis.IsAlmostEqualTo(v0.Negate(), 1e-06) || basis.IsAlmostEqualTo(v0, 1e-06))
                    v0 = deviceConnector.connector.CoordinateSystem.BasisX.CrossProduct(deviceConnector.connector.CoordinateSystem.BasisZ);

                ang = basisYNeg.AngleTo(v0) * -1;

                if (ang != 0)
                {
                    if (basisYNeg.IsAlmostEqualTo(v0.Negate(), 1e-06) == false)
                    {
                        if (basisYNeg.IsAlmostEqualTo(v0, 1e-06) == false)
                        {
                            norm = basisYNeg.CrossProduct(v0);
                            axis3 = Line.CreateUnbound(conOrigin, norm);
                            ElementTransformUtils.RotateElement(OwnerDocument, famInstance.Id, axis3, ang);
                        }
                    }
                    else
                    {
                        // For an opposite up vector, the half turn is about the device connector's
                        // reversed direction, which leaves the facing set in the first step
                        // unchanged.
                        axis4 = Line.CreateUnbound(conOrigin, deviceConnector.direction.Negate());
                        ElementTransformUtils.RotateElement(OwnerDocument, famInstance.Id, axis4, Math.PI);
                    }
                }

                // For rectangular duct terminals and duct accessories, each flag is true when its
                // connector is wider than it is tall. When the two flags differ, the device turns
                // a quarter turn about its connector's BasisZ at the target origin so the long
                // sides match.
                if (targetConnector.connector.Shape == ConnectorProfileType.Rectangular &&
                    deviceConnector.connector.Shape == ConnectorProfileType.Rectangular)
                {
                    if (deviceConnector.ownerCategory64 == (long)BuiltInCategory.OST_DuctTerminal ||
                        deviceConnector.ownerCategory64 == (long)BuiltInCategory.OST_DuctAccessory)
                    {
                        bool deviceHeightBigger = false;
                        bool coolingHeightBigger = false;

                        if (targetConnector.connector.Width > targetConnector.connector.Height)
                        {
                            deviceHeightBigger = true;
                        }

                        if (deviceConnector.connector.Width > deviceConnector.connector.Height)
                        {
                            coolingHeightBigger = true;
                        }

                        if (deviceHeightBigger != coolingHeightBigger)
                        {
                            axis5 = Line.CreateUnbound(targetConnector.connector.CoordinateSystem.Origin,
                                deviceConnector.connector.CoordinateSystem.BasisZ);
                            ElementTransformUtils.RotateElement(OwnerDocument, famInstance.Id, axis5, Math.PI / 2.0);
                        }
                    }
                }

                // Move the device to the opposite connector
                diffOrigin = new XYZ();
                // The origins are read after the rotations, and the location point is moved by
                // their difference through moveTo.
                diffOrigin = targetConnector.connector.Origin - deviceConnector.connector.Origin;
                location = new XYZ();
                location = locationPoint.Add(diffOrigin);
                if (moveTo(location) == false)
                {
                    GC.KeepAlive(this);

                    return false;
                }
            }
            catch (Autodesk.Revit.Exceptions.ApplicationException e)
            {
                ex = e;

                StackTrace = "BelviLix exception:\n" + ex.GetType().Namespace + "::"
                    + ex.GetType().Name + "\n\r" + ex.Message;

                OwnerDocument.Application.WriteJournalComment(StackTrace, true);

                GC.KeepAlive(this);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Orients the instance so its HandOrientation points along direction and its up vector
        /// (Hand × Facing) along normal; both turns pivot at the original location point. The
        /// document is then regenerated and the instance moved back to that point. Revit's default
        /// tolerance applies here, unlike the 1e-06 used by the connector overloads.
        /// </summary>
        public bool rotate(XYZ direction, XYZ normal)
        {
            double ang;
            XYZ origin;
            LocationPoint loc = null;
            origin = null;

            string StackTrace;
            Line axis, axis2, axis3, axis4;

            XYZ norm = null;
            axis = null;
            axis2 = null;
            axis3 = null;
            axis4 = null;
            norm = null;

            Autodesk.Revit.Exceptions.ApplicationException ex;

            if (direction == null)
            {
                throw new ArgumentNullException("direction");
            }

            if (normal == null)
            {
                throw new ArgumentNullException("normal");
            }

            if (famInstance == null)
            {
                return false;
            }

            try
            {
                loc = (LocationPoint)famInstance.Location;
                origin = new XYZ(loc.Point.X, loc.Point.Y, loc.Point.Z);

                XYZ hand1 = new XYZ();
                XYZ n1 = new XYZ();

                ang = direction.AngleTo(famInstance.HandOrientation) * -1;
                if (ang != 0)
                {
                    if (direction.IsAlmostEqualTo(famInstance.HandOrientation.Negate()) == false)
                    {
                        if (direction.IsAlmostEqualTo(famInstance.HandOrientation) == false)
                        {
                            norm = direction.CrossProduct(famInstance.HandOrientation);
                            axis = Line.CreateUnbound(origin, norm);
                            ElementTransformUtils.RotateElement(OwnerDocument, famInstance.Id, axis, ang);
                        }
                    }
                    else
                    {
                        // For opposite hand directions, the half turn uses a bound line from the
                        // origin along Facing × Hand.
                        n1 = famInstance.FacingOrientation.CrossProduct(famInstance.HandOrientation);
                        n1 = n1.Add(origin);
                        axis2 = Line.CreateBound(origin, n1);
                        ElementTransformUtils.RotateElement(OwnerDocument, famInstance.Id, axis2, Math.PI);
                    }
                }

                XYZ tempvariable = famInstance.HandOrientation.CrossProduct(famInstance.FacingOrientation);
                ang = normal.AngleTo(tempvariable) * -1;
                if (ang != 0)
                {
                    if (normal.IsAlmostEqualTo(tempvariable.Negate()) == false)
                    {
                        if (normal.IsAlmostEqualTo(tempvariable) == false)
                        {
                            norm = normal.CrossProduct(tempvariable);
                            axis3 = Line.CreateUnbound(origin, norm);
                            ElementTransformUtils.RotateElement(OwnerDocument, famInstance.Id, axis3, ang);
                        }
                    }
                    else
                    {
                        // For an opposite up vector, the half turn is about Facing × up through
                        // the origin.
                        hand1 = famInstance.FacingOrientation.CrossProduct(tempvariable);
                        hand1 = hand1.Add(origin);
                        axis4 = Line.CreateBound(origin, hand1);
                        ElementTransformUtils.RotateElement(OwnerDocument, famInstance.Id, axis4, Math.PI);
                    }
                }

                // The document is regenerated before moveTo reads the location point.
                OwnerDocument.Regenerate();

                if (moveTo(origin) == false)
                {
                    return false;
                }
            }
            catch (Autodesk.Revit.Exceptions.ApplicationException e)
            {
                ex = e;

                StackTrace = "BelviLix exception:\n" + ex.GetType().Namespace + "::"
                    + ex.GetType().Name + "\n\r" + ex.Message;

                OwnerDocument.Application.WriteJournalComment(StackTrace, true);

                return false;
            }

            GC.KeepAlive(this);

            return true;
        }

        /// <summary>
        /// Direct shapes are refused. Other elements turn by angle_rad about an unbound axis
        /// through the location point along axisDir, passed on to the overload that takes a Line.
        /// </summary>
        public bool rotate(XYZ axisDir, double angle_rad)
        {
            Line axis;


            axis = null;

            if (axisDir == null)
            {
                throw new ArgumentNullException("axisDir");
            }

            if (isDirectShape())
            {
                return false; 
            }

            axis = Line.CreateUnbound(locationPoint, axisDir);

            GC.KeepAlive(this);

            return rotate(axis, angle_rad);
        }

        /// <summary>
        /// Same as neighbourElements(0).
        /// </summary>
        public List<Element> neighbourElements()
        {
            List<Element> conList = null;

            conList = neighbourElements(0);

            return conList;
        }

        /// <summary>
        /// Owner elements of the cached end neighbours, leaving out this element and the element
        /// with id excludeElementId; an owner already in the list is not added again. With 0, no
        /// extra element is left out unless an owner has that id.
        /// </summary>
        public List<Element> neighbourElements(long excludeElementId)
        {
            Element asEl;
            List<Element> destList = null;

            asEl = null;

            destList = new List<Element>();
            asEl = null;
            foreach (Connector asConn in endNeighbours.connectorList())
            {
                asEl = asConn.Owner;

                if (destList.Contains(asEl))
                {
                    continue;
                }

                if (ElemId.GetValue(asEl.Id) == excludeElementId)
                {
                    continue;
                }

                if (ElemId.GetValue(asEl.Id) == Id64)
                {
                    continue;
                }

                destList.Add(asEl);
            }

            GC.KeepAlive(this);

            return destList;
        }

        /// <summary>
        /// Re-initialises the wrapper, fetching the element again by its stored id first when the
        /// API object has become invalid. In both cases init clears every cache, so connectors are
        /// rebuilt afterwards. Returns whether the resulting element is valid, or false when the
        /// stored id no longer resolves.
        /// </summary>
        public virtual bool refresh()
        {
            Element elem = null;

            if (!ApiElement.IsValidObject)
            {
                elem = ElementIterGeneric.FetchElement<Element>(OwnerDocument, m_elemId);
                if (elem != null)
                {
                    ApiElement = elem;
                    init();

                    bool elemValid = ApiElement.IsValidObject;
                    GC.KeepAlive(this);
                    return elemValid;
                }

                GC.KeepAlive(this);
                return false;
            }

            init();

            bool apiElementValid = ApiElement.IsValidObject;

            GC.KeepAlive(this);

            return apiElementValid;
        }

        /// <summary>
        /// Refresh only invalid element.
        /// </summary>
        /// <returns></returns>
        public bool refreshOnDemand()
        {
            // isValid also checks the cached connectors, so one stale connector is enough to
            // trigger a full refresh.
            if (!isValid)
            {
                return refresh();
            }

            return true;
        }

        /// <summary>
        /// Removes logical connections from pipes, flex pipes, ducts, flex ducts, pipe and duct
        /// fittings, and pipe accessories with either of two listed PartTypeQpd values: every
        /// logical connector referenced by one of the element's connectors is disconnected from it.
        /// Elements of other categories are left unchanged.
        /// </summary>
        public void removeLogicalConnections()
        {
            IEnumerator pConI = null;
            IEnumerator pRefI = null;
            Connector c;
            Connector r;

            pRefI = null;
            pConI = null;
            r = null;
            c = null;
            MEPCurve mepCur2;
            BuiltInCategory category;

            category = (BuiltInCategory)category64;
            if ((category == BuiltInCategory.OST_PipeCurves) ||
                (category == BuiltInCategory.OST_FlexPipeCurves))
            {
                mepCur2 = element as MEPCurve;
                if (mepCur2 == null)
                {
                    return;
                }

                if ((mepCur2.ConnectorManager == null) || (mepCur2.ConnectorManager.Connectors == null))
                {
                    GC.KeepAlive(this);

                    return;
                }

                pConI = mepCur2.ConnectorManager.Connectors.GetEnumerator();
                try
                {
                    while (pConI.MoveNext())
                    {
                        c = (Connector)pConI.Current;

                        pRefI = c.AllRefs.GetEnumerator();
                        try
                        {
                            while (pRefI.MoveNext())
                            {
                                r = (Connector)pRefI.Current;
                                // Only logical references are removed; physical end connections
                                // stay.
                                if (r.ConnectorType == ConnectorType.Logical)
                                {
                                    try
                                    {
                                        r.DisconnectFrom(c);
                                    }
                                    catch (Autodesk.Revit.Exceptions.InvalidOperationException )
                                    {
                                        // A Revit InvalidOperationException during disconnection
                                        // is raised as ERevFaultyElementException for this
                                        // element, which ends the loop with the remaining logical
                                        // references still in place.
                                        throw new ERevFaultyElementException(this);
                                    }
                                }
                            }
                        }
                        finally
                        {
                            if (pRefI is IDisposable disposable)
                                disposable.Dispose();
                        }
                    }
                }
                finally
                {
                    if (pConI is IDisposable disposable2)
                        disposable2.Dispose();
                }

            }
            else if ((category == BuiltInCategory.OST_DuctCurves) ||
                    (category == BuiltInCategory.OST_FlexDuctCurves))
            {
                MEPCurve mepCur3 = element as MEPCurve;
                if (mepCur3 == null)
                {
                    return;
                }

                if ((mepCur3.ConnectorManager == null) || (mepCur3.ConnectorManager.Connectors == null))
                {
                    GC.KeepAlive(this);

                    return;
                }

                pConI = mepCur3.ConnectorManager.Connectors.GetEnumerator();
                try
                {
                    while (pConI.MoveNext())
                    {
                        c = (Connector)pConI.Current;

                        pRefI = c.AllRefs.GetEnumerator();
                        try
                        {
                            while (pRefI.MoveNext())
                            {
                                r = (Connector)pRefI.Current;
                                if (r.ConnectorType == ConnectorType.Logical)
                                {
                                    try
                                    {
                                        r.DisconnectFrom(c);
                                    }
                                    catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                                    {
                                        throw new ERevFaultyElementException(this);
                                    }
                                }
                            }
                        }
                        finally
                        {
                            if (pRefI is IDisposable disposable)
                                disposable.Dispose();
                        }
                    }
                }
                finally
                {
                    if (pConI is IDisposable disposable2)
                        disposable2.Dispose();
                }
            }
            else if ((category == BuiltInCategory.OST_PipeFitting) ||
                 (category == BuiltInCategory.OST_DuctFitting) ||
                 ((category == BuiltInCategory.OST_PipeAccessory) && ((PartTypeQpd == 320) || (PartTypeQpd == 1302))))

            {

                // Fittings and accessories reach their connectors through the family instance's
                // MEP model; any missing link in that chain ends the method with nothing changed.
                if ((famInstance == null) || (famInstance.MEPModel == null) || (famInstance.MEPModel.ConnectorManager == null) || (famInstance.MEPModel.ConnectorManager.Connectors == null))
                {
                    GC.KeepAlive(this);

                    return;
                }

                pConI = famInstance.MEPModel.ConnectorManager.Connectors.GetEnumerator();
                try
                {
                    while (pConI.MoveNext())
                    {
                        c = (Connector)pConI.Current;

                        pRefI = c.AllRefs.GetEnumerator();
                        try
                        {
                            while (pRefI.MoveNext())
                            {
                                r = (Connector)pRefI.Current;
                                if (r.ConnectorType == ConnectorType.Logical)
                                {
                                    try
                                    {
                                        r.DisconnectFrom(c);
                                    }
                                    catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                                    {
                                        throw new ERevFaultyElementException(this);
                                    }
                                }
                            }
                        }
                        finally
                        {
                            if (pRefI is IDisposable disposable)
                                disposable.Dispose();
                        }
                    }
                }
                finally
                {
                    if (pConI is IDisposable disposable2)
                        disposable2.Dispose();
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Delegates to the SetColor extension on the API element and passes on whether it should
        /// open its own transaction.
        /// </summary>
        public Color setColor(Color color, View v, bool setOwnTransaction)
        {
            Color retVal =  ApiElement.SetColor(color, v, setOwnTransaction);
            GC.KeepAlive(this);
            return retVal;
        }

        public Color setColor(Color color, View v)
        {
            Color retVal = setColor(color, v, true);

            return retVal;
        }

        /// <summary>
        /// Supplies an instance of fs. With readOnly set, an existing instance with the same
        /// category, family name and type name is reused and isDummy stays false. Otherwise, or
        /// when no such instance exists, a non-structural instance is placed at the origin in the
        /// active view, the document is regenerated and isDummy is true. The caller is responsible
        /// for deleting a dummy instance, as getSymbolOffset does.
        /// </summary>
        public static CRevElement temporaryInstance(FamilySymbol fs, bool readOnly, ref bool isDummy)
        {

            FamilyInstance fi = null;
            FamilyInstance tempFamInst = null;


            if (fs == null)
            {
                throw new ArgumentNullException("fs");
            }

            isDummy = !readOnly;

            fi = null;
            tempFamInst = null;

            if (readOnly)
            {
                fi = ElementIter.FamilyInstance(fs.Document, (BuiltInCategory)ElementBase.CategoryOf64(fs), fs.Family.Name, fs.Name);
            }

            if (fi == null)
            {
                isDummy = true;
                tempFamInst = fs.Document.NewFamilyInstance(new XYZ(0, 0, 0), fs, fs.Document.ActiveView, StructuralType.NonStructural);
                fi = (FamilyInstance)tempFamInst;

                fs.Document.Regenerate();
            }

            CRevElement rv = new CRevElement(fi);

            return rv;
        }

        /// <summary>
        /// Recomputes elevation parameters from the element's geometry and level. Only family
        /// instances and curves are handled; direct shapes and flex curves return false. Millimetre
        /// parameters whose names start with magi are written only when "magi_top_elevation"
        /// exists. The shared parameters are always attempted and take values in feet.
        /// </summary>
        public bool updateElevation()
        {
            bool ok;

            Level level = null;
            double levelElevation;
            double parentE;
            double protoLevelElevation;
            double projectElevation;
            bool hasMagiParams;

            double min;
            double max;
            double minE_abs, maxE_abs;
            double insMin, insMax;
            double bottom;
            double bottom_mm;

            BoundingBoxXYZ bb;
            BoundingBoxXYZ outsBB = null;
            InsulationLiningBase ins;
            CRevElementGeometry ins2;

            XYZ oorigin;
            Connector con = null;
            CRevConnectorSet v;
            CRevConnectorSet hvacCons, pipeCons;

            Element lvlElement;
            ElementId tElemId = null;
            lvlElement = null;

            bb = null;
            outsBB = null;
            ins = null;
            ins2 = null;
            oorigin = null;

            hvacCons = null;
            pipeCons = null;
            v = null;

            if ((famInstance == null) && (!isCurve()))
            {
                return false;
            }

            // Direct shape returns wrong values of the bounding box.
            if (isDirectShape())
            {
                return false;
            }

            if (isFlexCurve())
            {
                return false;
            }

            ok = true;

            levelElevation = 0;
            parentE = 0;
            level = this.level;

            // For family instances, the schedule level parameter takes precedence over the
            // resolved level when it holds a valid id.
            if (famInstance != null)
            {
                tElemId = null;
                if (Parameters.tryGetValue<ElementId>(BuiltInParameter.SCHEDULE_LEVEL_PARAM, ref tElemId) && (tElemId != ElementId.InvalidElementId))
                {
                    lvlElement = ElementIterGeneric.FetchElement<Element>(OwnerDocument, tElemId);
                    level = (Level)lvlElement;
                }
                else
                {
                    level = this.level;
                }
            }

            if (level == null)
            {
                return false;
            }

            // levelElevation and protoLevelElevation hold the level's Elevation and
            // ProjectElevation in millimetres, rounded to 0.1; parentE and projectElevation keep
            // the same two values in feet.
            if (level.Elevation != 0)
            {
                levelElevation = Math.Round(level.Elevation * 304.8, 1);
                parentE = level.Elevation;
            }

            protoLevelElevation = 0.0;
            projectElevation = 0.0;

            if (level.ProjectElevation != 0.0)
            {
                protoLevelElevation = Math.Round(level.ProjectElevation * 304.8, 1);
                projectElevation = level.ProjectElevation;
            }

            hasMagiParams = false;
            if (Parameters.paramExists("magi_top_elevation"))
            {
                hasMagiParams = true;
            }

            bb = geometry.boundingBox;
            if (bb != null)
            {
                min = bb.Min.Z * 304.8;
                max = bb.Max.Z * 304.8;

                minE_abs = bb.Min.Z;
                maxE_abs = bb.Max.Z;

                // Box extents become heights above the level's project elevation. With
                // ProjectElevation 10 ft, Elevation 12 ft and a box top at 13 ft,
                // magi_top_elevation is 914.4 mm and its absolute twin 4572 mm, while TOP_RELATIVE
                // is 3 ft and TOP is 15 ft.
                min = Math.Round(min - protoLevelElevation, 1);
                max = Math.Round(max - protoLevelElevation, 1);

                if (hasMagiParams)
                {
                    Parameters.setValue<double>("magi_top_elevation_abs", max + levelElevation);
                    Parameters.setValue<double>("magi_top_elevation", max);
                    Parameters.setValue<double>("magi_bottom_elevation_abs", min + levelElevation);
                    Parameters.setValue<double>("magi_bottom_elevation", min);
                }

                // ok holds only the result of the most recent shared-parameter write.
                ok = Parameters.setValue<double>(CSharedParamId.SYS_EP_ELEMENT_ELEVATION_TO_TOP, maxE_abs - projectElevation + parentE);
                ok = Parameters.setValue<double>(CSharedParamId.SYS_EP_ELEMENT_ELEVATION_TO_TOP_RELATIVE, maxE_abs - projectElevation);

                ok = Parameters.setValue<double>(CSharedParamId.SYS_EP_ELEMENT_ELEVATION_TO_BOTTOM, minE_abs - projectElevation + parentE);
                ok = Parameters.setValue<double>(CSharedParamId.SYS_EP_ELEMENT_ELEVATION_TO_BOTTOM_RELATIVE, minE_abs - projectElevation);

                // Duct and pipe parts also get insulation elevations, taken from the insulation's
                // box when there is one and from the element's own box otherwise.
                if (isDuctPart() || isPipePart())
                {
                    outsBB = null;

                    ins = usedInsulation();
                    if (ins != null)
                    {
                        ins2 = new CRevElementGeometry(ins, false);
                        outsBB = ins2.boundingBox;
                    }

                    if (outsBB == null)
                    {
                        outsBB = bb;
                    }

                    insMin = outsBB.Min.Z;
                    insMax = outsBB.Max.Z;

                    ok = Parameters.setValue<double>(CSharedParamId.SYS_EP_INSULATION_ELEVATION_TO_TOP, insMax - projectElevation + parentE);
                    ok = Parameters.setValue<double>(CSharedParamId.SYS_EP_INSULATION_ELEVATION_TO_TOP_RELATIVE, insMax - projectElevation);

                    ok = Parameters.setValue<double>(CSharedParamId.SYS_EP_INSULATION_ELEVATION_TO_BOTTOM, insMin - projectElevation + parentE);
                    ok = Parameters.setValue<double>(CSharedParamId.SYS_EP_INSULATION_ELEVATION_TO_BOTTOM_RELATIVE, insMin - projectElevation);
                }
            }

            bottom = 0;
            bottom_mm = 0;

            // Installation elevation: face-based elements and curves use their offset from
            // getElevation, and other family instances use the Z of their transform origin above
            // the level's project elevation.
            if (this.isFaceBased() || isCurve())
            {
                if (getElevation(ref bottom))
                {
                    bottom_mm = bottom * 304.8;
                    bottom_mm = Math.Round(bottom_mm, 1);
                }
            }
            else if (famInstance != null)
            {
                oorigin = famInstance.GetTransform().Origin;

                if (oorigin != null)
                {
                    double originZ = oorigin.Z;

                    bottom_mm = Math.Round((originZ * 304.8) - protoLevelElevation, 1);
                    bottom = originZ - projectElevation;
                }
            }

            if (hasMagiParams)
            {
                Parameters.setValue<double>("magi_installation_elevation_abs", bottom_mm + levelElevation);
                Parameters.setValue<double>("magi_installation_elevation", bottom_mm);
            }

            // The absolute variant adds the level's Elevation in feet to the relative value,
            // matching how the top and bottom values were written.
            ok = Parameters.setValue<double>(CSharedParamId.SYS_EP_ELEMENT_ELEVATION, bottom + parentE);
            ok = Parameters.setValue<double>(CSharedParamId.SYS_EP_ELEMENT_ELEVATION_RELATIVE, bottom);

            // The connection elevation is written only when the relevant connectors are at equal
            // elevations: the HVAC connectors for mechanical equipment that has any, otherwise its
            // piping connectors, and all non-electrical connectors for other elements. The early
            // returns keep everything written so far.
            if (category64 == (long)BuiltInCategory.OST_MechanicalEquipment)
            {
                if (endConnectors.hasDomain(Domain.DomainHvac))
                {
                    hvacCons = endConnectors.connectorsByDomain(Domain.DomainHvac);
                    if (!hvacCons.hasEqualElevations())
                    {
                        GC.KeepAlive(this);
                        return ok;
                    }
                }
                else
                {
                    pipeCons = endConnectors.connectorsByDomain(Domain.DomainPiping);
                    if (!pipeCons.hasEqualElevations())
                    {
                        GC.KeepAlive(this);
                        return ok;
                    }
                }
            }
            else
            {
                if (!endConnectors.connectorsExcludingDomain(Domain.DomainElectrical).hasEqualElevations())
                {
                    GC.KeepAlive(this);

                    return ok;
                }
            }

            bool tLifted = false;

            double connection = 0;
            double mm = 0;

            // Duct parts, pipe parts and cable routes are skipped. The connector used is the first
            // HVAC one, or the first end connector when there is no HVAC connector.
            if ((endConnectors.size != 0) && (!isDuctPart()) && (!isPipePart()) && (!isCableRoute()))
            {
                v = endConnectors.connectorsByDomain(Domain.DomainHvac);
                con = null;
                if (v.size > 0)
                {
                    con = v[0];
                    if (con != null)
                    {
                        connection = con.Origin.Z;
                        mm = con.Origin.Z * 304.8;
                    }
                }
                else
                {
                    connection = endConnectors[0].Origin.Z;
                    mm = endConnectors[0].Origin.Z * 304.8;
                }

                if (hasMagiParams)
                {
                    mm = Math.Round(mm - protoLevelElevation, 1);

                    Parameters.setValue<double>("magi_connection_elevation_abs", mm + levelElevation);
                    Parameters.setValue<double>("magi_connection_elevation", mm);
                }

                connection = connection - projectElevation;
                ok = Parameters.setValue<double>(CSharedParamId.SYS_EP_CONNECTION_ELEVATION, connection + parentE);
                ok = Parameters.setValue<double>(CSharedParamId.SYS_EP_CONNECTION_ELEVATION_RELATIVE, connection);
            }

            if (ok || tLifted)
            {
                GC.KeepAlive(this);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Elevation is the only parameter group updated here; an invalid element returns false.
        /// </summary>
        public bool updateParameters()
        {
            if (!element.IsValidObject)
            {
                GC.KeepAlive(this);

                return false;
            }

            return updateElevation();
        }

        /// <summary>
        /// Collects the distinct non-empty classification values of the MEP systems on the
        /// connectors, sorts them and writes them, separated by commas, to the element's own
        /// classification parameter. With no values an empty string is written; systems with "SUP",
        /// "EXH" and "SUP" give "EXH,SUP".
        /// </summary>
        public bool updateSystemCode()
        {
            List<string> scVals;
            string val;
            string scStr;
            CRevConnectorSet conns = null;
            string rVal = null;

            scVals = new List<string>();
            val = null;
            scStr = "";
            conns = endConnectors;
            CRevConnector c;
            IEnumerator cI = null;
            InsulationLiningBase insulation;

            // Insulation has no connectors of its own, so the host's end connectors are used;
            // insulation without a host that can be found reads an empty set.
            if (isInsulation())
            {
                conns = new CRevConnectorSet();
                insulation = ApiElement as InsulationLiningBase;
                if (insulation != null && insulation.HostElementId != null)
                {
                    Element host = ApiElement.Document.GetElement(insulation.HostElementId);

                    if(host != null)
                    {
                        using (CRevElement hostElem = new CRevElement(host))
                        {
                            conns = hostElem.endConnectors;
                        }
                    }
                } 
            }

            cI = conns.GetEnumerator();
            try
            {
                while (cI.MoveNext())
                {
                    c = (CRevConnector)cI.Current;

                    // Connectors that are no longer valid, or that belong to no system, add
                    // nothing.
                    if (!c.connector.IsValidObject)
                    {
                        continue;
                    }

                    if (c.connector.MEPSystem == null)
                    {
                        continue;
                    }

                    using (CElementParameters par = new CElementParameters(c.connector.MEPSystem))
                    {
                        if (par.tryGetValue2<string>(CSharedParamId.SYS_EP_CLASSIFICATION, ref rVal))
                        {
                            if (rVal.Length > 0)
                            {
                                if (!scVals.Contains(rVal))
                                {
                                    scVals.Add(rVal);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                if (cI is IDisposable disposable)
                    disposable.Dispose();
            }

            if (scVals.Count > 0)
            {
                scVals.Sort();
                string scComma = "";
                foreach (string s in scVals)
                {
                    scStr += scComma + s;
                    scComma = ",";
                }
            }

            if (Parameters.setValue<string>(CSharedParamId.SYS_EP_CLASSIFICATION, scStr))
            {
                GC.KeepAlive(this);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Only ducts qualify: their curve surface area parameter is copied into the
        /// INSULATION_SURFACE shared parameter. Every other element returns false.
        /// </summary>
        public virtual bool updateSurfaceAreaParameter()
        {

            if (!element.IsValidObject)
            {
                GC.KeepAlive(this);
                return false;
            }

            bool canHaveSurfaceArea = false;
            if (category64 == (long)BuiltInCategory.OST_DuctCurves)
            {
                canHaveSurfaceArea = true;
            }

            if (canHaveSurfaceArea)
            {
                bool retVal;
                double surfaceAreaValue = 0;

                if (Parameters.tryGetValue<double>(BuiltInParameter.RBS_CURVE_SURFACE_AREA, ref surfaceAreaValue))
                {
                    retVal = Parameters.setValue<double>(CSharedParamId.INSULATION_SURFACE, surfaceAreaValue);

                    GC.KeepAlive(this);

                    return retVal;
                }
            }

            GC.KeepAlive(this);
            return false;
        }

        /// <summary>
        /// Returns the insulation hosted by this element: the first element from GetInsulationIds
        /// that names this element as its host. An ArgumentException from the API is treated as no
        /// insulation.
        /// </summary>
        public InsulationLiningBase usedInsulation()
        {
            ICollection<ElementId> insulatioIds = null;
            IEnumerator<ElementId> insIter = null;
            ElementId id = null;
            Element insulation = null;
            InsulationLiningBase insInstance = null;

            insulation = null;
            insInstance = null;
            insulatioIds = null;

            try
            {
                insulatioIds = InsulationLiningBase.GetInsulationIds(ApiElement.Document, ApiElement.Id);
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException )
            {
                insulatioIds = null;
            }

            if (insulatioIds == null)
            {
                GC.KeepAlive(this);

                return null;
            }

            insIter = insulatioIds.GetEnumerator();
            try
            {
                while (insIter.MoveNext())
                {
                    id = insIter.Current;

                    insulation = ApiElement.Document.GetElement(id);
                    insInstance = (InsulationLiningBase)insulation;
                    
                    if (insInstance.HostElementId == ApiElement.Id)
                    {
                        GC.KeepAlive(this);
                        return insInstance;
                    }
                }
            }
            finally
            {
                if (insIter != null)
                    insIter.Dispose();
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Same lookup as usedInsulation, over the lining ids.
        /// </summary>
        public InsulationLiningBase usedLining()
        {
            ICollection<ElementId> insulatioIds = null;
            IEnumerator<ElementId> insIter = null;
            ElementId id = null;
            Element insulation = null;

            InsulationLiningBase insInstance = null;

            insulation = null;
            insInstance = null;
            insulatioIds = null;

            try
            {
                insulatioIds = InsulationLiningBase.GetLiningIds(ApiElement.Document, ApiElement.Id);
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                insulatioIds = null;
            }

            if (insulatioIds == null)
            {
                GC.KeepAlive(this);

                return null;
            }

            insIter = insulatioIds.GetEnumerator();
            try
            {
                while (insIter.MoveNext())
                {
                    id = insIter.Current;

                    insulation = ApiElement.Document.GetElement(id);
                    insInstance = (InsulationLiningBase)insulation;

                    if (insInstance.HostElementId == ApiElement.Id)
                    {
                        GC.KeepAlive(this);
                        return insInstance;
                    }
                }
            }
            finally
            {
                if (insIter != null)
                    insIter.Dispose();
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Fabrication parts return the API's combined insulation and lining geometry, with
        /// checkAllObjects set. Other elements return the geometry of their hosted insulation. The
        /// result is null when neither is available.
        /// </summary>
        public CRevElementGeometry insulationGeometry()
        {
            GeometryElement fGeom = null;
            CRevElementGeometry ins = null;
            InsulationLiningBase insElem;
            FabricationPart f = null;

            ins = null;
            insElem = null;

            if (isFabPart())
            {
                fGeom = null;

                f = ApiElement as FabricationPart;
                if (f != null)
                {
                    fGeom = f.GetInsulationLiningGeometry();
                }
                
                if (fGeom != null)
                {
                    ins = new CRevElementGeometry(fGeom, OwnerDocument);

                    ins.checkAllObjects = true;

                    GC.KeepAlive(this);

                    return ins;
                }
            }
            else
            {
                insElem = usedInsulation();
                if (insElem != null)
                {
                    return new CRevElementGeometry(insElem, false);
                }
            }

            return null;
        }

        /// <summary>
        /// The number of RI parameters in use, read from the type. A missing value, or one outside
        /// 1 to 4, gives 1, which keeps it within the four ids that riParamIdByNumber knows.
        /// </summary>
        public int riAmount
        {
            get
            {
                int value = 0;

                if (!TypeParameters.tryGetValue2<int>(CSharedParamId.RI_NUMBER_OF_PARAMETERS, ref value) || value <= 0 || value > 4)
                {
                    value = 1;
                }

                GC.KeepAlive(this);
                return value;
            }
        }

        public string riGroup
        {
            get
            {
                string value = null;

                value = null;

                // A missing or null group reads as an empty string, and the setter stores null as
                // an empty string too; riFormat follows the same rules.
                if (!Parameters.tryGetValue2<string>(CSharedParamId.RI_GROUP, ref value) || value == null)
                {
                    value = string.Empty;
                }

                GC.KeepAlive(this);

                return value;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }

                Parameters.setValue<string>(CSharedParamId.RI_GROUP, value);

                GC.KeepAlive(this);
            }
        }

        public string riFormat
        {
            get
            {
                string value = null;

                value = null;

                if (!Parameters.tryGetValue2<string>(CSharedParamId.RI_FORMAT, ref value) || value == null)
                {
                    value = string.Empty;
                }

                GC.KeepAlive(this);

                return value;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }

                Parameters.setValue<string>(CSharedParamId.RI_FORMAT, value);

                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// True only when the numbered RI parameter holds a non-empty string that parses as an int.
        /// A param outside 1 to 4 throws from riParamIdByNumber.
        /// </summary>
        public bool riHasValue(int param)
        {
            string riValue = null;

            riValue = null;
            if (!Parameters.tryGetValue<string>(riParamIdByNumber(param), ref riValue) || string.IsNullOrEmpty(riValue))
            {
                GC.KeepAlive(this);

                return false;
            }

            int pid = 0;

            if (!int.TryParse(riValue, out pid))
            {
                GC.KeepAlive(this);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Strict form of riHasValue: the same two failures throw InvalidOperationException instead
        /// of returning false.
        /// </summary>
        public int riGetValue(int param)
        {
            string riValue = null;

            riValue = null;

            if (!Parameters.tryGetValue<string>(riParamIdByNumber(param), ref riValue) || string.IsNullOrEmpty(riValue))
            {
                throw new InvalidOperationException("Value is not available.");
            }

            int pid = 0;
            if (!int.TryParse(riValue, out pid))
            {
                throw new InvalidOperationException("Value is invalid.");
            }

            GC.KeepAlive(this);

            return pid;
        }

        /// <summary>
        /// Returns the stored text unparsed, or an empty string when the parameter cannot be read.
        /// </summary>
        public string riGetValueStr(int param)
        {
            string value = null;

            value = null;

            if (!Parameters.tryGetValue2<string>(riParamIdByNumber(param), ref value))
            {
                value = string.Empty;
            }

            GC.KeepAlive(this);

            return value;
        }

        /// <summary>
        /// The formatter, when one is given, produces the stored text; otherwise the plain decimal
        /// form of value is stored.
        /// </summary>
        public void riSetValue(int param, int value, Func<int, string> formatter)
        {
            string str, val = null;

            if (formatter != null)
            {
                val = formatter(value);
            }
            else
            {
                val = value.ToString();
            }

            str = val;

            Parameters.setValue<string>(riParamIdByNumber(param), str);

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Fills RI parameters 1 to riAmount with consecutive numbers starting at value; with
        /// riAmount 3 and value 10 they receive 10, 11 and 12. riAmount is read again on every
        /// pass.
        /// </summary>
        public void riSetValues(int value, Func<int, string> formatter)
        {
            for (int param = 1; param <= riAmount; param++)
            {
                riSetValue(param, value++, formatter);
            }
        }

        /// <summary>
        /// Clears group and format and resets all four RI parameters, whatever riAmount is.
        /// </summary>
        public void riClear()
        {
            riGroup = string.Empty;
            riFormat = string.Empty;
            Parameters.resetValue(CSharedParamId.RI_PARAM);
            Parameters.resetValue(CSharedParamId.RI2_PARAM);
            Parameters.resetValue(CSharedParamId.RI3_PARAM);
            Parameters.resetValue(CSharedParamId.RI4_PARAM);

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Maps 1 to 4 onto the RI parameter ids; any other number throws ArgumentException.
        /// </summary>
        public static CSharedParamId riParamIdByNumber(int param)
        {
            switch (param)
            {
                case 1:
                    return CSharedParamId.RI_PARAM;

                case 2:
                    return CSharedParamId.RI2_PARAM;

                case 3:
                    return CSharedParamId.RI3_PARAM;

                case 4:
                    return CSharedParamId.RI4_PARAM;
            }
            throw new ArgumentException("param is invalid.");
        }

        /// <summary>
        /// A status that cannot be read comes back as an empty string, and the setter writes null
        /// as an empty string; objectStatusDescription follows the same rules.
        /// </summary>
        public string objectStatus
        {
            get
            {
                string s = null;

                s = null;
                if (!Parameters.tryGetValue2<string>(CSharedParamId.OBJECT_STATUS, ref s))
                {
                    s = null;
                }

                GC.KeepAlive(this);

                return (s != null) ? s : string.Empty;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }

                Parameters.setValue<string>(CSharedParamId.OBJECT_STATUS, value);

                GC.KeepAlive(this);
            }
        }

        public string objectStatusDescription
        {
            get
            {
                string description = null;

                description = null;
                if (!Parameters.tryGetValue2<string>(CSharedParamId.OBJECT_STATUS_DESCRIPTION, ref description))
                {
                    description = null;
                }

                GC.KeepAlive(this);

                return (description != null) ? description : string.Empty;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }

                Parameters.setValue<string>(CSharedParamId.OBJECT_STATUS_DESCRIPTION, value);

                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Reads and writes the status on the hosted insulation instead of this element. Without
        /// insulation the getter returns an empty string and the setter does nothing.
        /// </summary>
        public string objectStatusInsulation
        {
            get
            {
                string status = null;
                InsulationLiningBase ins = null;

                status = null;
                ins = usedInsulation();

                status = null;
                if (ins != null)
                {
                    CElementParameters.tryGetValue<string>(ins, CSharedParamId.OBJECT_STATUS, ref status);
                }

                if (status == null)
                {
                    status = string.Empty;
                }

                GC.KeepAlive(this);

                return status;
            }
            set
            {
                InsulationLiningBase ins = null;

                if (value == null)
                {
                    value = string.Empty;
                }

                ins = null;

                ins = usedInsulation();
                if (ins != null)
                {
                    CElementParameters.setValue<string>(ins, CSharedParamId.OBJECT_STATUS, value);
                }

                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Same insulation-targeted behaviour as objectStatusInsulation, applied to the status
        /// description.
        /// </summary>
        public string objectStatusDescriptionInsulation
        {
            get
            {
                string message = null;
                InsulationLiningBase ins = null;

                message = null;
                ins = usedInsulation();

                message = null;
                if (ins != null)
                {
                    CElementParameters.tryGetValue<string>(ins, CSharedParamId.OBJECT_STATUS_DESCRIPTION, ref message);
                }

                if (message == null)
                {
                    message = string.Empty;
                }

                GC.KeepAlive(this);

                return message;
            }
            set
            {
                InsulationLiningBase ins = null;

                if (value == null)
                {
                    value = string.Empty;
                }

                ins = null;

                ins = usedInsulation();
                if (ins != null)
                {
                    CElementParameters.setValue<string>(ins, CSharedParamId.OBJECT_STATUS_DESCRIPTION, value);
                }

                GC.KeepAlive(this);
            }
        }

        static CRevElement()
        {
        }

        /// <summary>
        /// The body is empty, so Dispose releases nothing held by this class itself.
        /// </summary>
        private void disposeManaged()
        {
        }

        /// <summary>
        /// Static helper that runs the instance overload on a temporary wrapper, which is disposed
        /// before the result is returned.
        /// </summary>
        protected static bool getGmBoundingBox(Element elem, ref XYZ min_mm, ref XYZ max_mm)
        {
            bool retVal;

            if (elem == null)
            {
                throw new ArgumentNullException("elem");
            }

            using (CRevElement crElem = new CRevElement(elem))
            {
                retVal = crElem.getGmBoundingBox(ref min_mm, ref max_mm);
            }

            return retVal;
        }

        /// <summary>
        /// Replaces the cache with a new set before reading, so a null API set leaves it empty
        /// rather than null. Only connectors of type End are kept.
        /// </summary>
        protected bool getConnectors()
        {
            ConnectorSet conSet = null;
            CRevConnector revCon = null;

            m_endConnectors = new CRevConnectorSet();

            conSet = apiConnectorSet();
            if (conSet == null)
            {
                return false;
            }

            foreach (Connector con in conSet)
            {
                revCon = new CRevConnector(con);
                if (con.ConnectorType == ConnectorType.End)
                {
                    m_endConnectors.addConnector(revCon);
                }
            }

            GC.KeepAlive(this);

            return true;
        }

        /// <summary>
        /// Rebuilds the neighbour cache from the neighbour of each end connector, found with the
        /// allowCurve flag; connectors without a neighbour add nothing.
        /// </summary>
        protected bool getNeighbourConnectors()
        {
            CRevConnector neighbour = null;

            m_endNeighbours = new CRevConnectorSet();

            foreach (CRevConnector con in endConnectors)
            {
                neighbour = con.neighbour(CRevNeighbourFlags.allowCurve);
                if (neighbour != null)
                {
                    m_endNeighbours.addConnector(neighbour);
                }
            }

            GC.KeepAlive(this);

            return true;
        }

        /// <summary>
        /// Resets the wrapper to its element: throws NullReferenceException when there is no
        /// element, stores its id, rejects the analytical-connections category with
        /// ERevFaultyElementException, clears every cache and casts the element to FamilyInstance
        /// again. The constructors, changeType and refresh all depend on this reset.
        /// </summary>
        protected virtual bool init()
        {
            if (ApiElement == null)
            {
                throw new NullReferenceException();
            }

            m_elemId = ApiElement.Id;

            if ((int)Category64 == analyticalConnectionsCategory)
            {
                throw new ERevFaultyElementException(this, CRevString.localStr(916, "Cannot handle analytical connections, not supported."));
            }

            m_fInstance = null;
            m_direction = null;
            m_normal = null;
            m_endConnectors = null;
            m_endNeighbours = null;
            m_endConnectorsMech = null;
            m_endConnectorsNonEle = null;
            m_partType = 0;

            m_fInstance = ApiElement as FamilyInstance;

            initOk = true;

            return initOk;
        }

        /// <summary>
        /// Computes the cached normal: for curves, the negated BasisY of the first end connector's
        /// frame; for insulation, the host's normal; for family instances, Hand × Facing with each
        /// vector negated when flipped. Hand (1,0,0) and facing (0,1,0) give (0,0,1), and one flip
        /// gives (0,0,-1). Anything else stores a zero vector and returns false.
        /// </summary>
        protected bool setNormalVector()
        {
            InsulationLiningBase insulation = null;
            Element host = null;
            XYZ hand = null;
            XYZ facing = null;

            if (!hasInstance())
            {
                return false;
            }

            m_normal = null;

            if (isCurve())
            {
                if (endConnectors.size != 0)
                {
                    m_normal = endConnectors[0].CoordinateSystem.BasisY.Negate();
                }
            }
            else if (isInsulation())
            {
                insulation = ApiElement as InsulationLiningBase;
                if (insulation != null && insulation.HostElementId != null)
                {
                    host = ApiElement.Document.GetElement(insulation.HostElementId);
                    if (host != null)
                    {
                        using (CRevElement hostElem = new CRevElement(host))
                        {
                            m_normal = hostElem.normal;
                        }
                    }
                }
            }
            else if (m_fInstance != null)
            {
                if (m_fInstance.HandFlipped)
                {
                    hand = m_fInstance.HandOrientation.Negate();
                }
                else
                {
                    hand = m_fInstance.HandOrientation;
                }

                if (m_fInstance.FacingFlipped)
                {
                    facing = m_fInstance.FacingOrientation.Negate();
                }
                else
                {
                    facing = m_fInstance.FacingOrientation;
                }

                m_normal = hand.CrossProduct(facing);
            }

            if (m_normal == null)
            {
                m_normal = new XYZ(0, 0, 0);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Computes the cached direction. For curves, when the start parameter is 0 the curve's own
        /// end order is used, otherwise it is reversed. Family instances use their HandOrientation,
        /// and insulation that is not a family instance uses its host's direction. The vector is
        /// normalized, so a pipe from (0,0,0) to (3,4,0) gives (0.6,0.8,0).
        /// </summary>
        protected bool setNormalizedDirVector()
        {
            XYZ dir = null;
            LocationCurve locCurve = null;
            InsulationLiningBase insulation = null;
            Element host = null;
            XYZ startPt = null;
            XYZ endPt = null;

            if (isCurve())
            {
                locCurve = ApiElement.Location as LocationCurve;
                if (locCurve != null)
                {
                    if (locCurve.Curve.GetEndParameter(0) == 0)
                    {
                        startPt = locCurve.Curve.GetEndPoint(0);
                        endPt = locCurve.Curve.GetEndPoint(1);
                    }
                    else
                    {
                        startPt = locCurve.Curve.GetEndPoint(1);
                        endPt = locCurve.Curve.GetEndPoint(0);
                    }

                    dir = endPt.Add(startPt.Negate());
                }
            }
            else if (isFitting() || isAccessory())
            {
                if (m_fInstance != null)
                {
                    dir = new XYZ(m_fInstance.HandOrientation.X, m_fInstance.HandOrientation.Y, m_fInstance.HandOrientation.Z);
                }
            }
            else if (m_fInstance != null)
            {
                dir = new XYZ(m_fInstance.HandOrientation.X, m_fInstance.HandOrientation.Y, m_fInstance.HandOrientation.Z);
            }
            else if (isInsulation())
            {
                insulation = ApiElement as InsulationLiningBase;
                if (insulation != null && insulation.HostElementId != null)
                {
                    host = ApiElement.Document.GetElement(insulation.HostElementId);
                    if (host != null)
                    {
                        using (CRevElement hostElem = new CRevElement(host))
                        {
                            dir = hostElem.direction;
                        }
                    }
                }
            }

            if (dir == null)
            {
                dir = new XYZ(0, 0, 0);
            }

            m_direction = dir.Normalize();

            GC.KeepAlive(this);

            return true;
        }

        /// <summary>
        /// Dispose(true) runs disposeManaged; the disposing flag set to false does nothing here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                disposeManaged();
            }
        }

        /// <summary>
        /// Runs Dispose(true) and suppresses finalization; the using blocks throughout this class
        /// call it on their temporary wrappers.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
