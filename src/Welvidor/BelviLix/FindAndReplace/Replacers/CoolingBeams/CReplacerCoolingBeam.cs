using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix.FindAndReplace.Replacers.CoolingBeams
{
    /// <summary>
    /// информация по присоединительному патрубку для ленточного потолка
    /// </summary>
    class CConnection
    {
        protected CPosition m_position;
        protected int m_domain;
        protected int m_systemClassification;

        /// <summary>
        /// конструктор объектов класса
        /// </summary>
        /// <param name="position">позиция</param>
        /// <param name="domain">домен соединения</param>
        /// <param name="systemClassification">тип системы</param>
        public CConnection(CPosition position, int domain, int systemClassification)
        {
            m_position = position;
            m_domain = domain;
            m_systemClassification = systemClassification;
        }

        /// <summary>
        /// стандартный конструктор
        /// </summary>
        public CConnection()
        {
            m_position = null;
            m_domain = 0;
            m_systemClassification = 0;
        }

        /// <summary>
        /// положение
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
        /// домен присоединительного патрубка
        /// </summary>
        public int domain
        {
            get
            {
                return m_domain;
            }


            set
            {
                m_domain = value;
            }
        }

        /// <summary>
        /// тип системы
        /// </summary>
        public int systemClassification
        {
            get
            {
                return m_systemClassification;
            }


            set
            {
                m_systemClassification = value;
            }
        }
    }

    /// <summary>
    /// получение информации по типоразмеру для ленточного потолка
    /// </summary>
    class CConfig
    {
        protected List<CConnection> m_conns;
        protected int m_mainConnIdx;

        /// <summary>
        /// конструктор объектова класса
        /// </summary>
        /// <param name="conns">список патрубков</param>
        /// <param name="mainConnIdx">порядковый номер главного патрубка для назначения типоразмера</param>
        public CConfig(List<CConnection> conns, int mainConnIdx)
        {
            m_conns = conns;
            m_mainConnIdx = mainConnIdx;
        }

        /// <summary>
        /// стандартный конструктор
        /// </summary>
        public CConfig()
        {
            m_conns = null;
        }

        /// <summary>
        /// список присоединительных патрубков
        /// </summary>
        public List<CConnection> connections
        {
            get
            {
                return m_conns;
            }


            set
            {
                m_conns = value;
            }
        }

        /// <summary>
        /// порядковый номер главного патрубка для назначения типоразмера
        /// </summary>
        public int mainConnectionIdx
        {
            get
            {
                return m_mainConnIdx;
            }


            set
            {
                m_mainConnIdx = value;
            }
        }

        /// <summary>
        /// главный патрубок для определения типоразмера
        /// </summary>
        public CConnection mainConnection
        {
            get
            {
                if (m_conns == null)
                    return null; 
                if (m_mainConnIdx < 0)
                    return null;
                CConnection cnn = null;
                if (m_mainConnIdx >= m_conns.Count)
                    return null;
                cnn = m_conns[m_mainConnIdx];
                GC.KeepAlive(this);
                return cnn;
            }
        }
    }

    /// <summary>
    /// определение позиции, для замены ленточного потолка
    /// </summary>
    class CNewPosition
    {
        //положение
        protected CPosition m_position = new CPosition();

        /// <summary>
        /// стандартный конструктор
        /// </summary>
        public CNewPosition()
        {
        }

        /// <summary>
        /// положение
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
    }

    /// <summary>
    /// информация по воздуховоду
    /// </summary>
    class CCurveInfo
    {
        protected CRevConnector m_connCurve;
        protected CRevCurveElement m_elemCurve;
        protected List<CRevElement> m_elemsBetween;
        protected bool m_reconnect;
        protected XYZ m_connCurveMove;

        /// <summary>
        /// конструктор объектов класса
        /// </summary>
        /// <param name="connCurve">коннектор воздуховода или труб</param>
        /// <param name="elemsBetween">элементы между присоединительными патрубками ленточного потолка</param>
        /// <param name="moveVector">вектор перемещения воздуховодов и труб</param>
        public CCurveInfo(CRevConnector connCurve, ICollection<CRevElement> elemsBetween, XYZ moveVector)
        {
            m_connCurve = connCurve;
            m_elemCurve = null;
            // The elements are copied into a list this object owns, so later changes to the
            // caller's collection are not seen.
            m_elemsBetween = new List<CRevElement>();
            m_reconnect = true;
            m_connCurveMove = moveVector;
            if (elemsBetween != null)
                m_elemsBetween.AddRange(elemsBetween);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// конструктор объектов класса
        /// </summary>
        /// <param name="connCurve">коннектор воздуховода или труб</param>
        /// <param name="elemsBetween">элементы между присоединительными патрубками ленточного потолка</param>
        public CCurveInfo(CRevConnector connCurve, ICollection<CRevElement> elemsBetween)
        {
            m_connCurve = connCurve;
            m_elemCurve = null;
            m_elemsBetween = new List<CRevElement>();
            m_reconnect = false;
            m_connCurveMove = null;
            if (elemsBetween != null)
                m_elemsBetween.AddRange(elemsBetween);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// стандартный конструктор объектов
        /// </summary>
        public CCurveInfo()
        {
            m_connCurve = null;
            m_elemCurve = null;
            m_elemsBetween = new List<CRevElement>();
            m_reconnect = false;
            m_connCurveMove = null;
        }

        /// <summary>
        /// коннектор воздуховода или труб
        /// </summary>
        public CRevConnector curveConnector
        {
            get
            {
                return m_connCurve;
            }


            // The curve element is cleared so that it cannot stay tied to the previous connector.
            set
            {
                m_connCurve = value;
                m_elemCurve = null;
            }
        }

        /// <summary>
        /// список элементов между присоединительными стуцерами ленточного потолка
        /// </summary>
        public ICollection<CRevElement> elemsBetween
        {
            get
            {
                return m_elemsBetween;
            }


            // Replaces the contents in place; a null value leaves the list empty.
            set
            {
                m_elemsBetween.Clear();
                if (value != null)
                    m_elemsBetween.AddRange(value);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// признак того, что воздуховод или трубу нужно пересоединить к замене ленточного потолка
        /// </summary>
        public bool reconnect
        {
            get
            {
                return m_reconnect;
            }


            set
            {
                m_reconnect = value;
            }
        }

        /// <summary>
        /// вектор перемещения воздуховода или трубы
        /// </summary>
        public XYZ moveVector
        {
            get
            {
                XYZ move;
                if (m_connCurveMove != null)
                    move = m_connCurveMove;
                else
                    move = XYZ.Zero;
                GC.KeepAlive(this);
                return move;
            }


            set
            {
                m_connCurveMove = value;
            }
        }

        /// <summary>
        /// проверка свойств на корректность
        /// </summary>
        /// <returns>флаг корректности</returns>
        public bool isValid()
        {
            bool isValid = true;


            return isValid;
        }
    }
}
