using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix.FindAndReplace.Replacers.AirTerminal
{
    /// <summary>
    /// Перегрузка классов-конвертеров для воздухораспределителей
    /// </summary>
    abstract class CAirTerminalReplacer : CReplacer
    {
        /// <summary>
        /// Held as boxed ValueType so that null can mean the parameter was not read; callers must
        /// unbox to the exact stored type.
        /// </summary>
        protected System.ValueType m_param_diffuserRotation;
        protected System.ValueType m_param_dW_ARR;
        protected System.ValueType m_param_dL_ARR;
        protected System.ValueType m_param_angARR;

        /// <summary>
        /// Возвращает объект класса CRevAirTerminal по объекту CRevProductElement
        /// либо NULL, если тип элемента не CRevAirTerminal.
        /// </summary>
        /// <param name="elem"></param>
        /// <returns></returns>
        protected static CRevAirTerminal getProduct(CRevProductElement elem)
        {
            if (elem == null)
                return null;
            if (elem.product == null)
                return null;
            CRevAirTerminal prod = elem.product as CRevAirTerminal;
            if (prod == null)
                return null;

            return prod;
        }

        /// <summary>
        /// возвращает BelviLix изделие воздухораспределителя, либо NULL, если произошла ошибка 
        /// </summary> 
        /// <returns></returns>
        protected CRevAirTerminal getProduct()
        {
            return m_product as CRevAirTerminal;
        }
    }

    /// <summary>
    /// Конфигурация воздухораспределителя, включающая координаты присоединительных патрубков и значения коллара
    /// </summary>
    class CConfig
    {
        protected CPosition m_inlet;
        protected CPosition m_outlet;
        protected double m_cl_mm;
        protected double m_clmin_mm;
        protected double m_clmax_mm;

        /// <summary>
        /// Конструктор объектов этого типа.
        /// </summary>
        /// <param name="inlet">Позиция присоединительного патрубка 1.</param>
        /// <param name="outlet">Позиция присоединительного патрубка 2.</param>
        public CConfig(CPosition inlet, CPosition outlet)
        {
            m_inlet = inlet;
            m_outlet = outlet;
            m_cl_mm = 0.0;
            m_clmin_mm = 0.0;
            m_clmax_mm = 0.0;
        }

        /// <summary>
        /// Конструктор объектов этого типа.
        /// </summary>
        public CConfig()
        {
            m_inlet = null;
            m_outlet = null;
            m_cl_mm = 0.0;
            m_clmin_mm = 0.0;
            m_clmax_mm = 0.0;
        }

        /// <summary>
        /// Позиция присоединительного патрубка 1.
        /// </summary>
        public CPosition inlet
        {
            get
            {
                return m_inlet;
            }

            set
            {
                m_inlet = value;
            }
        }

        /// <summary>
        /// Позиция присоединительного патрубка 2.
        /// </summary>
        public CPosition outlet
        {
            get
            {
                return m_outlet;
            }

            set
            {
                m_outlet = value;
            }
        }

        /// <summary>
        /// Длина коллара.
        /// </summary>
        public double collarLength_mm
        {
            get
            {
                return m_cl_mm;
            }

            set
            {
                m_cl_mm = value;
            }
        }

        /// <summary>
        /// Минимальная длина коллара.
        /// </summary>
        public double collarLengthMin_mm
        {
            get
            {
                return m_clmin_mm;
            }


            set
            {
                m_clmin_mm = value;
            }
        }

        /// <summary>
        /// Максимальная длина коллара.
        /// </summary>
        public double collarLengthMax_mm
        {
            get
            {
                return m_clmax_mm;
            }


            set
            {
                m_clmax_mm = value;
            }
        }
    }

    /// <summary>
    /// Позиция элемента.
    /// </summary>
    class CNewPosition
    {
        protected CPosition m_position;
        protected double m_collarLength_mm;
        protected double m_ductLengthChange_mm;
        protected Autodesk.Revit.DB.XYZ m_moveElementsBy_mm;
        protected bool m_exactMatch;

        /// <summary>
        /// Конструктор объектов.
        /// </summary>
        public CNewPosition()
        {
            m_position = new CPosition();
            m_collarLength_mm = 0.0;
            m_ductLengthChange_mm = 0.0;
            m_moveElementsBy_mm = Autodesk.Revit.DB.XYZ.Zero;
            m_exactMatch = false;
        }

        /// <summary>
        /// Проверка объекта на корректность.
        /// </summary>
        /// <returns>Результат проверки.</returns>
        public bool isValid()
        {
            if (m_position == null)
                return false;

            if (!m_position.isValid())
                return false;

            // A zero collar passes; only a negative length fails.
            if (m_collarLength_mm < 0.0)
                return false;

            // The setter never stores null, so this only fails if a subclass writes the field
            // directly.
            if (m_moveElementsBy_mm == null)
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
        /// Длина коллара.
        /// </summary>
        public double collarLength_mm
        {
            get
            {
                return m_collarLength_mm;
            }


            set
            {
                m_collarLength_mm = value;
            }
        }

        /// <summary>
        /// Изменения длины круглого воздуховода.
        /// </summary>
        public double ductLengthChange_mm
        {
            get
            {
                return m_ductLengthChange_mm;
            }


            set
            {
                m_ductLengthChange_mm = value;
            }
        }

        /// <summary>
        /// Смещение круглых воздуховодов.
        /// </summary>
        public Autodesk.Revit.DB.XYZ moveElementsBy_mm
        {
            get
            {
                return m_moveElementsBy_mm;
            }


            // A null value is stored as a zero vector, so readers never get null.
            set
            {
                if (value != null)
                    m_moveElementsBy_mm = value;
                else
                    m_moveElementsBy_mm = Autodesk.Revit.DB.XYZ.Zero;
            }
        }

        /// <summary>
        /// точное совпадение позиций присоединительных патрубков
        /// </summary>
        public bool exactMatch
        {
            get
            {
                return m_exactMatch;
            }


            set
            {
                m_exactMatch = value;
            }
        }
    }
}
