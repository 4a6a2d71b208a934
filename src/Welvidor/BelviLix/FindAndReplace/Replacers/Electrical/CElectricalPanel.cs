/*
 * Holds the inputs and result for placing an electrical panel. CConfig keeps the insertion point
 * and an optional host face. CNewPosition keeps the chosen insertion point. Each is valid only
 * once its point is present.
 */
using System;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.FindAndReplace.Replacers.Electrical
{
    class CConfig
    {
        protected CPosition m_inspt_mm;      //положение точки вставки, мм
        protected CHostFaceInfo m_hostFace;          //инфо по хост-поверхности

        /// <summary>
        /// Read-only here, so the insertion point comes only from the field itself.
        /// </summary>
        public CPosition insertionPoint_mm
        {
            get { return m_inspt_mm; }
        }

        public CHostFaceInfo hostFace
        {
            get { return m_hostFace; }
            set { m_hostFace = value; }
        }

        /// <summary>
        /// The insertion point is required. The host face is optional, but when it is present it
        /// must also pass its own isValid.
        /// </summary>
        public bool isValid()
        {
            if (m_inspt_mm == null)
                return false;
            if (hostFace != null)
                if (!hostFace.isValid())
                {
                    GC.KeepAlive(this);
                    return false;
                }
            return true;
        }
    }

    class CNewPosition
    {
        protected CPosition m_position_mm;      //точка вставки

        /// <summary>
        /// The position starts null, so isValid fails until the position setter assigns a point.
        /// </summary>
        public CNewPosition()
        {
            m_position_mm = null;
        }

        /// <summary>
        /// Проверка класса на корректность
        /// </summary>
        /// <returns>тру - если все ок</returns>
        public bool isValid()
        {
            if (m_position_mm == null)
                return false;
            return true;
        }

        /// <summary>
        /// точка вставки панели
        /// </summary>
        public CPosition position
        {
            get
            {
                return m_position_mm;
            }

            set
            {
                m_position_mm = value;
            }
        }
    }
}
