/*
 * Row models for a grid editing list: each GridInfo wraps one Revit grid or multi-segment grid,
 * with its name, type code, pinned-based enable state and one CurveInfo per segment. The
 * constructors and SetOtherData load from a Grid or MultiSegmentGrid and capture the initial name
 * and type code, so HasChanged can later detect edits; SetOtherData also moves a linked model's
 * curves into host coordinates. Edits through the Name and TypeCode setters go to static callbacks
 * set by the owning code, while SetName and SetTypeCode store values and raise change
 * notifications. CompareTo orders rows by segment direction and position.
 */
using Autodesk.Revit.DB;
using BelviLix.Plugins.Features1.UI.Models;
using BelviLix.Plugins.Features1.UI.Views;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    /// <summary>
    /// Pairs a grid type's display name with a numeric code.
    /// </summary>
    public class GridTypeInfo : NotifyPropertyChanged
    {
        public string TypeName { get; set; }
        public long Code { get; set; }
    }


    /// <summary>
    /// One grid segment: its element, curve and extents outline.
    /// </summary>
    public class CurveInfo
    {
        public Element Element { get; set; }
        public Curve GridCurve { get; set; }

        public Outline GridOutline { get; set; }

        public ElementId ElementId
        {
            get
            {
                // A null or deleted element yields InvalidElementId instead of an Id.
                if (Element == null || !Element.IsValidObject)
                {
                    return ElementId.InvalidElementId;
                }
                return Element?.Id;
            }
        }
    }

    [LinkInstanceClass(Catecgory = BuiltInCategory.OST_Grids,Title = "Inherit grids",GridTitle="Link grids", StyleName = "GridsFromLinkedModelStyle")]
    public class GridInfo : ScopeBoxData, IComparable<GridInfo>
    {
        /// <summary>
        /// These static hooks are shared by every GridInfo, so assigning one replaces the handler
        /// for all rows.
        /// </summary>
        public static Action UpdateBtnStatus;
        public static Action<GridInfo, string> CheckIsNameUnique;
        public static Action<GridInfo> UpdateMultiSelType;
        public static Action<GridInfo> UpdateMultiScopeBox;

        public List<CurveInfo> LstCurveInfo { get; set; } = new List<CurveInfo>();
        /// <summary>
        /// Name and type code as loaded; HasChanged compares against these.
        /// </summary>
        private string m_initName;
        private long m_initTypeCode;
        public GridInfo()
        {
        }



        public GridInfo(Document doc, Grid grid)
        { 
            InitData(doc, grid);
        }

        public GridInfo(Document doc, MultiSegmentGrid multiGrid)
        {
            InitData(doc, multiGrid);
        }

        /// <summary>
        /// bInitScopeBox is false when loading a linked grid, so scope box data is not read from
        /// the link. Fields are written directly rather than through the setters, so no callbacks
        /// fire while loading.
        /// </summary>
        private void InitData(Document doc, Grid grid, bool bInitScopeBox = true)
        {
            if (grid == null)
            {
                return;
            }
            if (bInitScopeBox)
            {
                InitScopeBoxData(grid);
            }

            m_name = grid.Name;
            Element = grid;
            IsEnable = !grid.Pinned;
            DefaultEnable = IsEnable;
            // The type's id value becomes TypeCode and its name becomes Type.
            Element type = doc.GetElement(grid.GetTypeId());
            m_typeCode = type.Id.GetValue();
            Type = type.Name;
            IsSingleGrid = true;

            CurveInfo curveInfo = new CurveInfo();
            curveInfo.Element = grid;
            curveInfo.GridCurve = grid.Curve;
            curveInfo.GridOutline = grid.GetExtents();
            LstCurveInfo.Add(curveInfo);
            // Captured last, after m_name and m_typeCode are set, so a freshly loaded row reports
            // no change.
            m_initName = Name;
            m_initTypeCode = TypeCode;
        }

        private void InitData(Document doc, MultiSegmentGrid multiGrid)
        {
            if(multiGrid == null)
            {
                return;
            }
            var gridIds = multiGrid.GetGridIds();
            // A multi-segment grid with no segments leaves the row uninitialised, with no element
            // or curves.
            if(gridIds.Count < 1)
            {
                return;
            }
            InitScopeBoxData(multiGrid);
            Element = multiGrid;
            IsEnable = !multiGrid.Pinned;
            DefaultEnable = IsEnable;
            m_name = multiGrid.Name;
            m_initName = multiGrid.Name;
            Element type = doc.GetElement(multiGrid.GetTypeId());
            Type = type.Name;
            m_typeCode = type.Id.GetValue();
            m_initTypeCode = TypeCode;
            IsSingleGrid = false;

            foreach(var gridId in gridIds)
            {                
                // Segment ids that don't resolve to a Grid are skipped, so LstCurveInfo can be
                // shorter than gridIds.
                var grid = doc.GetElement(gridId) as Grid;
                if(grid != null)
                {
                    CurveInfo curveInfo = new CurveInfo();
                    curveInfo.Element = grid;
                    curveInfo.GridCurve = grid.Curve;
                    curveInfo.GridOutline = grid.GetExtents();
                    LstCurveInfo.Add(curveInfo);
                }
            }
        }

        private string m_name;
        public string Name
        {
            get { return m_name; }
            // The setter does not store value itself. It passes a non-empty, different name to
            // CheckIsNameUnique, and m_name changes only through SetName, loading or Clone. Null
            // or empty input fires no callback.
            set
            {
                if (string.IsNullOrEmpty(value) == false)
                {
                    if (m_name != value)
                    {
                        CheckIsNameUnique?.Invoke(this, value);
                    }
                    // This runs for any non-empty value, even one equal to the current name.
                    UpdateBtnStatus?.Invoke();
                }
            }
        }

        private long m_typeCode;
        public long TypeCode
        {
            get { return m_typeCode; }
            set
            {
                // The value is stored first, so UpdateMultiSelType sees the new code; no
                // PropertyChanged is raised here.
                m_typeCode = value;
                UpdateMultiSelType?.Invoke(this);
                UpdateBtnStatus?.Invoke();
            }
        }

        public string Type { get; set; }

        public bool IsNewlyAdded { get; set; }
        private bool m_bSingelGrid = true;
        public bool IsSingleGrid
        {
            get { return m_bSingelGrid; }
            set
            {
                m_bSingelGrid = value;
                OnPropertyChanged("IsSingleGrid");
            }
        }

        /// <summary>
        /// Stores the name and notifies the view without the uniqueness or button callbacks.
        /// </summary>
        public void SetName(string name)
        {
            m_name = name;
            OnPropertyChanged("Name");
        }

        public void SetTypeCode(long typeCode)
        {
            m_typeCode = typeCode;
            OnPropertyChanged("TypeCode");
        }
        
        /// <summary>
        /// Curves and outlines are deep-copied, so geometry edits on the copy don't touch this row,
        /// but the Revit elements are shared. Initial values are copied too, so the clone's
        /// HasChanged matches this row's.
        /// </summary>
        public GridInfo Clone()
        {
            GridInfo retInfo = new GridInfo();
            CopyScopeBoxTo(retInfo);
            retInfo.IsChecked = IsChecked;
            retInfo.m_initName = m_initName;
            retInfo.m_initTypeCode = m_initTypeCode;
            retInfo.m_name = Name;
            retInfo.Type = Type;
            retInfo.m_typeCode = TypeCode;
            retInfo.IsNewlyAdded = IsNewlyAdded;
            retInfo.IsSingleGrid = IsSingleGrid;
            foreach(var curveInfo in LstCurveInfo)
            {
                var tarCurveInfo = new CurveInfo();
                tarCurveInfo.Element = curveInfo.Element;
                tarCurveInfo.GridCurve = curveInfo.GridCurve.Clone();
                tarCurveInfo.GridOutline = new Outline(curveInfo.GridOutline);
                retInfo.LstCurveInfo.Add(tarCurveInfo);
            }
            retInfo.Element = Element;
            return retInfo;
        }

        public bool HasChanged()
        {
            // A newly added row always counts as changed.
            return HasScopeBoxChanged() || (m_initName != Name) || (m_initTypeCode != TypeCode)|| IsNewlyAdded;
        }

        /// <summary>
        /// tangentVector is made to point toward +Y. The segment then counts as Y-direction when
        /// its angle to the X axis is strictly between 45° and 135°. Example: (0,0)→(0,10) gives
        /// 90°, so it is Y-direction; (0,0)→(10,10) gives exactly 45°, so it is X-direction.
        /// </summary>
        private bool IsYDirection(XYZ startPoint, XYZ endPoint)
        {            
            XYZ tangentVector = startPoint - endPoint;            
            if (startPoint.Y < endPoint.Y)
            {                
                tangentVector = -tangentVector;
            }
            // Calculate the angle between the tangential vector and the positive X-axis
            var angleWithX = tangentVector.AngleTo(XYZ.BasisX);
            if(angleWithX > 45 * Math.PI / 180 && angleWithX < 135 * Math.PI / 180)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Y-direction rows sort before X-direction rows. Y-direction rows are ordered by ascending
        /// start X, and X-direction rows by descending start Y. Only the first segment is used.
        /// Equal coordinates give 0. A null other, or a row with no curves, compares
        /// as 0.
        /// </summary>
        public int CompareTo(GridInfo other)
        {            
            if(other == null )
            {
                return 0;
            }
            if(LstCurveInfo.Count < 1 || other.LstCurveInfo.Count < 1)
            {
                return 0;
            }
            var curveSelf = LstCurveInfo[0];
            var curveOther = other.LstCurveInfo[0];
            var startPointSelf = curveSelf.GridCurve.GetEndPoint(0);
            var endPointSelf = curveSelf.GridCurve.GetEndPoint(1);
            var startPointOther = curveOther.GridCurve.GetEndPoint(0);
            var endPointOther = curveOther.GridCurve.GetEndPoint(1);
            bool bSelfYDirection = IsYDirection(startPointSelf, endPointSelf);
            bool bOtherYDirection = IsYDirection(startPointOther, endPointOther);
            // Example: Y-direction rows starting at X=0 and X=5 compare as -1, so X=0 comes first;
            // X-direction rows starting at Y=10 and Y=2 compare as -1, so Y=10 comes first.
            if (bSelfYDirection && bOtherYDirection)
            {
                if(startPointSelf.X < startPointOther.X)
                {
                    return -1;
                }
                return startPointSelf.X > startPointOther.X ? 1 : 0;
            }
            else if(bSelfYDirection && !bOtherYDirection)
            {
                return -1;
            }
            else if(!bSelfYDirection && bOtherYDirection)
            {
                return 1;
            }
            else if(!bSelfYDirection && !bOtherYDirection)
            {
                if(startPointSelf.Y < startPointOther.Y)
                {
                    return 1;
                }
                return startPointSelf.Y > startPointOther.Y ? -1 : 0;
            }

            return 1;
        }

        /// <summary>
        /// Scope box edits refresh the button state, then pass this row to UpdateMultiScopeBox.
        /// </summary>
        public override void ScopeBoxActionInvoke()
        {
            UpdateBtnStatus?.Invoke();
            UpdateMultiScopeBox?.Invoke(this);
        }

        /// <summary>
        /// Loads a grid from a linked model. The link's own document supplies the type, the row is
        /// marked newly added, and each curve and outline is moved into host coordinates with the
        /// link instance transform. A non-Grid element loads nothing through InitData.
        /// </summary>
        public override void SetOtherData(RevitLinkInstance linkInstance, Element element)
        {            
            Grid grid = element as Grid;
            InitData(element.Document, grid, false);
            IsNewlyAdded = true;
            Element = element;
            Transform transform = linkInstance.GetTransform();
            foreach(var curveInfo in LstCurveInfo)
            {
                curveInfo.Element = element;
                curveInfo.GridCurve = curveInfo.GridCurve.CreateTransformed(transform);
                curveInfo.GridOutline = new Outline(transform.OfPoint(curveInfo.GridOutline.MinimumPoint), 
                                                    transform.OfPoint(curveInfo.GridOutline.MaximumPoint));
            }
            IsEnable = !element.Pinned;
            DefaultEnable = IsEnable;
        }

        public ElementId ElementId { get {
                // Same guard as CurveInfo.ElementId: a null or deleted element gives
                // InvalidElementId.
                if (Element == null || !Element.IsValidObject)
                {
                    return ElementId.InvalidElementId;
                }
                return Element?.Id; } }
    }
}
