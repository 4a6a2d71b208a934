using System;
using System.Collections.Generic;
using System.Linq;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix.FindAndReplace.Replacers.DuctPipeComponent
{
    /// <summary>
    /// конфигурация воздуховода или трубы
    /// </summary>
    class CConfig
    {
        protected Autodesk.Revit.DB.XYZ m_center_mm;        //координаты центра воздуховода или трубы: на одном русле между присоединительными патрубками
        protected double m_dx_mm;       //расстояние dx, на которой воздуховод или труба к присоединительным патрубкам
        protected List<CPosition> m_conns;      //присоединительные патрубки воздуховода или трубы, в том порядке, что их коннекторы в воздуховоде или трубе
        protected List<KeyValuePair<CPosition, Autodesk.Revit.DB.XYZ>> m_connLocs;      //координаты присоединительных патрубков воздуховода или трубы при удалении соседних отводов
        protected DimensionData m_size_mm;      //размер воздуховода или трубы

        /// <summary>
        /// координаты центра воздуховода или трубы: на одном русле между присоединительными патрубками
        /// </summary>
        public Autodesk.Revit.DB.XYZ center_mm
        {
            get { return m_center_mm; }
        }

        /// <summary>
        /// расстояние dx, на которой воздуховод или труба к присоединительным патрубкам
        /// </summary>
        public double dx_mm
        {
            get{ return m_dx_mm; }
        }

        /// <summary>
        /// присоединительные патрубки воздуховода или трубы, в том порядке, что их коннекторы в воздуховоде или трубе
        /// </summary>
        public List<CPosition> connectors
        {
            get { return m_conns; }
        }

        /// <summary>
        /// координаты присоединительных патрубков воздуховода или трубы при удалении соседних отводов
        /// </summary>
        public List<KeyValuePair<CPosition, Autodesk.Revit.DB.XYZ>> connectorLocations
        {
            get { return m_connLocs; }
        }

        /// <summary>
        /// длина воздуховода или трубы
        /// </summary>
        public double length_mm
        {
            get 
            {
                double len = m_conns[0].location.DistanceTo(Autodesk.Revit.DB.Line.CreateUnbound(m_conns[0].location, m_conns[0].direction).Project(m_conns[1].location).XYZPoint);

                GC.KeepAlive(this); 
                return len;
            }
        }

        /// <summary>
        /// размер воздуховода или трубы
        /// </summary>
        public DimensionData size_mm
        {
            get { return m_size_mm; }
        }

        /// <summary>
        /// проверить конфигурацию на корректность
        /// </summary>
        /// <returns>флаг корректности</returns>
        public bool isValid()
        {
            if (m_center_mm == null)
                return false;
            // The length and the rest of the code depend on exactly two connectors.
            if (m_conns == null)
                return false;
            if (m_conns.Count != 2)
                return false;
            foreach (CPosition cnn in m_conns)
                if ((cnn == null) || (!cnn.isValid()))
                {
                    GC.KeepAlive(this);
                    return false;
                }
            // The location list is optional; when present it must pair one valid connector and a
            // non-null point with each connector.
            if (m_connLocs != null)
            {
                if (m_connLocs.Count != m_conns.Count)
                {
                    GC.KeepAlive(this);
                    return false;
                }
                foreach (KeyValuePair<CPosition, Autodesk.Revit.DB.XYZ> cnnLoc in m_connLocs)
                {
                    if (cnnLoc.Key == null)
                    {
                        GC.KeepAlive(this);
                        return false;
                    }
                    if (!cnnLoc.Key.isValid())
                    {
                        GC.KeepAlive(this);
                        return false;
                    }
                    if (cnnLoc.Value == null)
                    {
                        GC.KeepAlive(this);
                        return false;
                    }
                }
            }
            if (m_size_mm == null)
                return false;
            return true;
        }
    }

    /// <summary>
    /// информация по воздуховоду
    /// </summary>
    class CCurveInfo
    {
        protected CRevCurveElement m_curve;     //воздуховод или труба, если m_fixed == null
        protected CRevElement m_fixed;      //элемент, которые фиксируется на месте, если m_curve == null
        protected CRevConnector m_conn;     //коннектор на воздуховоде или трубе, либо коннектор на m_fixed
        protected CRevDetailedElement m_oldReducer;     //присоединенный переходник, если m_curve != null
        protected CRevDetailedElement m_oldFlange;     //присоединенный фланец, если m_curve != null
        protected double m_lengthChangeLimit_mm;        //максимальное изменение длины до переходника под размеры воздуховода, мм
        protected double m_newReducerLength_mm;     //длина перехода на воздуховод
        
        /// <summary>
        /// конструктор объектов класса
        /// </summary>
        /// <param name="fixed">элемент, которые фиксируется на месте</param>
        /// <param name="conn">коннектор на m_fixed</param>
        public CCurveInfo(CRevElement @fixed, CRevConnector conn)
        {
            m_curve = null;
            m_fixed = @fixed;
            m_conn = conn;
            m_oldReducer = null;
            m_oldFlange = null;
            m_lengthChangeLimit_mm = 0.0;
            m_newReducerLength_mm = 0.0;
        }
        
        /// <summary>
        /// конструктор объектов класса
        /// </summary>
        /// <param name="curve">воздуховод или труба</param>
        /// <param name="conn">коннектор на воздуховоде или трубе</param>
        /// <param name="oldReducer">присоединенный переходник</param>
        /// <param name="oldFlange">присоединенный фланец</param>
        /// <param name="lengthChangeLimit_mm">максимальное изменение длины до переходника под размеры воздуховода, мм</param>
        /// <param name="newReducerLength_mm">длина перехода на воздуховод</param>
        public CCurveInfo(CRevCurveElement curve, CRevConnector conn, CRevDetailedElement oldReducer, CRevDetailedElement oldFlange, double lengthChangeLimit_mm, double newReducerLength_mm)
        {
            m_curve = curve;
            m_fixed = null;
            m_conn = conn;
            m_oldReducer = oldReducer;
            m_oldFlange = oldFlange;
            m_lengthChangeLimit_mm = lengthChangeLimit_mm;
            m_newReducerLength_mm = newReducerLength_mm;
        }

        /// <summary>
        /// воздуховод или труба, если @fixed == null
        /// </summary>
        public CRevCurveElement curve
        {
            get { return m_curve; }
        }

        /// <summary>
        ///  элемент, которые фиксируется на месте, если m_curve == null
        /// </summary>
        public CRevElement @fixed
        {
            get { return m_fixed; }
        }

        /// <summary>
        /// коннектор на воздуховоде или трубе, либо коннектор на m_fixed
        /// </summary>
        public CRevConnector conn
        {
            get { return m_conn; }
        }

        /// <summary>
        /// присоединенный переходник, если m_curve != null
        /// </summary>
        public CRevDetailedElement oldReducer
        {
            get { return m_oldReducer; }
        }

        /// <summary>
        /// присоединенный фланец, если m_curve != null
        /// </summary>
        public CRevDetailedElement oldFlange
        {
            get { return m_oldFlange; }
        }

        /// <summary>
        /// длина переходника, присоеднинного к воздуховоду
        /// </summary>
        public double oldReducerLength_mm
        {
            get 
            { 
                double len = 0.0; 
                if (m_oldReducer != null) 
                    len = m_oldReducer.length_mm;
                GC.KeepAlive(this);
                return len; 
            }
        }

        /// <summary>
        /// длина фланца, присоединенного к воздуховоду
        /// </summary>
        public double oldFlangeLength_mm
        {
            get
            {
                double len = 0.0;
                if (m_oldFlange != null)
                    len = m_oldFlange.length_mm;
                GC.KeepAlive(this);
                return len;
            }
        }

        /// <summary>
        /// длина изменения воздуховода
        /// </summary>
        public double lengthChangeLimit_mm
        {
            get { return m_lengthChangeLimit_mm; }
        }

        /// <summary>
        /// длина нового переходника
        /// </summary>
        public double newReducerLength_mm
        {
            get { return m_newReducerLength_mm; }
        }


        /// <summary>
        /// проверка свойств объекта на корректность
        /// </summary>
        /// <returns>флаг корректности</returns>
        public bool isValid()
        {
            // Both null passes and means nothing is attached on this side.
            if ((this.curve != null) && (this.@fixed != null))
                return false;
            if ((this.curve != null) && (this.conn == null))
                return false;
            if ((this.@fixed != null) && (this.conn == null))
                return false;
            return true;
        }
    }

    /// <summary>
    /// положение воздуховода или трубы
    /// </summary>
    class CNewPosition
    {
        protected CPosition m_position;     //положение точки вставки
        protected List<KeyValuePair<CRevConnector, double>> m_curveLengthChange_mm;        //на какую длину изменить воздуховоды или трубопроводы
        
        /// <summary>
        /// конструктор объектов класса
        /// </summary>
        public CNewPosition()
        {
            m_position = null;
            m_curveLengthChange_mm = new List<KeyValuePair<CRevConnector, double>>();
        }

        /// <summary>
        /// проверить объект на корректность
        /// </summary>
        /// <returns>флаг корректности</returns>
        public bool isValid()
        {
            if (m_position == null)
                return false;
            if (m_curveLengthChange_mm == null)
                return false;
            foreach (KeyValuePair<CRevConnector, double> curveLenChange in m_curveLengthChange_mm)
                if (curveLenChange.Key == null)
                {
                    GC.KeepAlive(this);
                    return false;
                }
            return true;
        }

        /// <summary>
        /// положение точки вставки
        /// </summary>
        public CPosition position
        {
            get
            {
                return m_position;
            }


            set
            {
                m_position = value;
            }
        }

        /// <summary>
        /// на какую длину изменить воздуховоды или трубопроводы
        /// </summary>
        public List<KeyValuePair<CRevConnector, double>> curveLengthChange
        {
            get
            {
                return m_curveLengthChange_mm;
            }


            set
            {
                m_curveLengthChange_mm = value;
            }
        }
    }
}
