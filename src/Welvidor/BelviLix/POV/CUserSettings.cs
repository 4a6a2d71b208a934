/*
 * Process-wide settings object that holds provision tolerances in millimetres and two feature
 * flags. The instance stays null until refreshInstance is called. That call creates the object the
 * first time and re-reads values into the same object after that, so references that callers hold
 * stay current. readSettings assigns fixed values, so a refresh gives the same numbers each time.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.POV
{
    partial class CUserSettings
    {
        /// <summary>
        /// The instance getter never creates this, so refreshInstance must run before any caller
        /// reads instance.
        /// </summary>
        protected static CUserSettings sm_instance;

        protected int m_logicVersion;
        protected double m_axialToleranceCombine_mm;
        protected double m_meshThickness_mm;

        protected 
               double m_checkSolidInflate_mm;
        protected double m_boundSolidInflate_mm;
        protected double m_voidCheckPointOffset_mm;

        protected double m_interProjectTolerance_mm;

        protected double m_interExtendSolid_mm;

        protected double m_lengthWidthCheckExtend_mm;

        protected bool m_canUseDirectShapeMEP;
        protected bool m_canShowProgressBars;

        protected double m_collinearTolerance_mm;
        
        /// <summary>
        /// m_logicVersion is set only here, so refresh never changes it.
        /// </summary>
        protected CUserSettings()
        {
            m_logicVersion = 0;

            readSettings();
        }
        
        public static CUserSettings instance { get { return sm_instance; } }
        /// <summary>
        /// Later calls refresh the existing object instead of replacing it.
        /// </summary>
        public static void refreshInstance()
        {
            if (sm_instance == null)
                sm_instance = new CUserSettings();
            else
                sm_instance.refresh();
        }
        public void refresh()
        {
            readSettings();
        }

        /// <summary>
        /// Takes the provision tolerances and options (no settings store exists: the values are the
        /// program's standard ones).
        /// </summary>
        protected void readSettings()
        {
            // Every tolerance here is 1.0 mm, apart from the collinear tolerance, which is 0.1 mm.
            m_axialToleranceCombine_mm = 1.0;
            m_meshThickness_mm = 1.0;
            m_checkSolidInflate_mm = 1.0;
            m_boundSolidInflate_mm = 1.0;
            m_voidCheckPointOffset_mm = 1.0;
            m_interProjectTolerance_mm = 1.0;
            m_interExtendSolid_mm = 1.0;
            m_lengthWidthCheckExtend_mm = 1.0;
            m_canUseDirectShapeMEP = true;
            m_canShowProgressBars = true;
            m_collinearTolerance_mm = 0.1;
        }

        /// <summary>
        /// Always 0 in the code shown, because only the constructor assigns it.
        /// </summary>
        public int logicVersion { get { return m_logicVersion; } }

        public double axialToleranceCombine_mm { get { return m_axialToleranceCombine_mm; } }
        public double meshThickness_mm { get { return m_meshThickness_mm; } }

        public double checkSolidInflate_mm { get { return m_checkSolidInflate_mm; } }
        public double boundSolidInflate_mm { get { return m_boundSolidInflate_mm; } }
        public double voidCheckPointOffset_mm { get { return m_voidCheckPointOffset_mm; } }

        public double interProjectTolerance_mm { get { return m_interProjectTolerance_mm; } }

        public double interExtendSolid_mm { get { return m_interExtendSolid_mm; } }

        public double lengthWidthCheckExtend_mm { get { return m_lengthWidthCheckExtend_mm; } }

        public bool canUseDirectShapeMEP { get { return m_canUseDirectShapeMEP; } }
        public bool canShowProgressBars { get { return m_canShowProgressBars; } }

        public double collinearTolerance_mm { get { return m_collinearTolerance_mm; } }
    }
}
