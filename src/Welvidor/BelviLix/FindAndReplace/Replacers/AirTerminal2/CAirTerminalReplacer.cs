/*
 * Holds the data an air-terminal replacer works with. The abstract replacer reads its product as
 * an air terminal. CConfig pairs a connector position with a size. CCurveInfo describes the duct
 * on one side together with its old reducer and length limits. CNewPosition carries the target
 * position and the duct offset. Each data class exposes isValid, which checks only which
 * references are present, not their values.
 */
using Welvidor.RevitAPI.Common;
using System;

namespace Welvidor.BelviLix.FindAndReplace.Replacers.AirTerminal2
{
    /// <summary>
    /// Перегрузка классов-конвертеров для воздухораспределителей
    /// </summary>
    abstract class CAirTerminalReplacer : CReplacer
    {        
        /// <summary>
        /// The as-cast yields null both when m_product is null and when it holds a product of
        /// another type. It does not throw, so callers must test the result.
        /// </summary>
        protected CRevAirTerminal getProduct()
        {
            return m_product as CRevAirTerminal;
        }
    }

    /// <summary>
    /// Конфигурация воздухораспределителя: присоединительный патрубок и размер
    /// </summary>
    class CConfig
    {
        protected CPosition m_conn;
        protected DimensionData m_size_mm;

        public CPosition connector
        {
            get { return m_conn; }
        }
        public DimensionData size_mm
        {
            get { return m_size_mm; }
        }

        /// <summary>
        /// Valid only when both the connector position and the size are set. What they contain is
        /// not inspected.
        /// </summary>
        public bool isValid()
        {
            if (m_conn == null)
                return false;
            if (m_size_mm == null)
                return false;
            return true;
        }
    }

    /// <summary>
    /// Информация по воздуховоду
    /// </summary>
    class CCurveInfo
    {
        protected CRevCurveElement m_curve;
        protected CRevConnector m_conn;
        protected CRevDetailedElement m_oldReducer;
        protected double m_lengthChangeLimit_mm;
        protected double m_newReducerLength_mm;

        /// <summary>
        /// Stores the arguments unchanged. Passing a null curve and a null connector together
        /// describes a side without a duct, and isValid accepts that.
        /// </summary>
        public CCurveInfo(CRevCurveElement curve, CRevConnector conn, CRevDetailedElement oldReducer, double lengthChangeLimit_mm, double newReducerLength_mm)
        {
            m_curve = curve;
            m_conn = conn;
            m_oldReducer = oldReducer;
            m_lengthChangeLimit_mm = lengthChangeLimit_mm;
            m_newReducerLength_mm = newReducerLength_mm;
        }

        public CRevCurveElement curve
        {
            get { return m_curve; }
        }
        public CRevConnector conn
        {
            get { return m_conn; }
        }

        public CRevDetailedElement oldReducer
        {
            get { return m_oldReducer; }
        }
        /// <summary>
        /// Reads the old reducer's length on every call and returns 0.0 when no reducer is
        /// attached. This way a missing reducer adds nothing when lengths are summed.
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
        public double lengthChangeLimit_mm
        {
            get { return m_lengthChangeLimit_mm; }
        }
        public double newReducerLength_mm
        {
            get { return m_newReducerLength_mm; }
        }

        /// <summary>
        /// Curve and connector must be both present or both absent. A curve with a null conn gives
        /// false, and both null gives true. The old reducer and the two length values are not
        /// checked.
        /// </summary>
        public bool isValid()
        {
            if ((this.curve != null) && (this.conn == null))
                return false;
            if ((this.curve == null) && (this.conn != null))
                return false;
            
            return true;
        }
    }

    /// <summary>
    /// Позиция элемента.
    /// </summary>
    class CNewPosition
    {
        protected CPosition m_position;
        protected Autodesk.Revit.DB.XYZ m_moveDuctBy_mm;

        /// <summary>
        /// Конструктор объектов.
        /// </summary>
        public CNewPosition()            
        {
            // The position starts null, so isValid returns false until a position is assigned. The
            // offset starts at zero, meaning no movement.
            m_position = null;
            m_moveDuctBy_mm = Autodesk.Revit.DB.XYZ.Zero;
        }

        /// <summary>
        /// Проверка объекта на корректность.
        /// </summary>
        /// <returns>Результат проверки.</returns>
        public bool isValid()
        {
            if (m_position == null)
                return false;            
            if (m_moveDuctBy_mm == null)
                return false;
            return true;
        }

        /// <summary>
        /// Позиция.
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
        /// Смещение круглых воздуховодов.
        /// </summary>
        public Autodesk.Revit.DB.XYZ moveDuctBy_mm
        {
            get
            {
                return m_moveDuctBy_mm;
            }


            // A null assignment is stored as XYZ.Zero, so the offset read back here is never null.
            set
            {
                if (value != null)
                    m_moveDuctBy_mm = value;
                else
                    m_moveDuctBy_mm = Autodesk.Revit.DB.XYZ.Zero;                
            }
        }
    }
}
