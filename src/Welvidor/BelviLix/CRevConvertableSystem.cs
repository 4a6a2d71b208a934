using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

using Welvidor.RevitAPI.Document;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    //! Class to hold system specific fields information.
    /*!
     *  Subclasses CRevSystem
     */
    public class CRevConvertableSystem : CRevSystem
    {
        private List<CRevElement> m_ductParts;
        private List<CRevElement> m_terminals;
        private CRevElement m_baseEquipment;
        private CRevConnector m_baseConnector;
        private bool m_needsConversion;
        private bool m_hasConflicts;

        public List<CRevElement> originalDuctParts => m_ductParts;

        public List<CRevElement> originalTerminals => m_terminals;

        public CRevElement originalBaseEquipment => m_baseEquipment;

        public CRevConnector originalBaseConnector => m_baseConnector;

        public bool needsConversion => m_needsConversion;

        public bool hasConflicts => m_hasConflicts;

        //! Default constructor.
        protected CRevConvertableSystem()
            : base()
        {
            m_needsConversion = false;
            m_hasConflicts = false;
        }

        //! Returns MagiQPD connector type for conversion.
        /*!
        * AHU supports M Coupler, Rect and Round, so it is scaped and just pureRect, pureRound and pureMCoupler
        * is left.
        */
        protected int ahuConnectorTypeQpd(CRevConnector revConnector)
        {
            //AHU connector is round.<qpdShape> This is used in the MagiQpd .txt files exported eariler.
            const int AHU_ROUND_QPD_VENTAIR_TYPE = 51;
            //AHU connector is rect.<qpdShape> This is used in the MagiQpd >= 2014 txt files exported eariler.
            const int AHU_RECT_QPD_VENTAIR_TYPE = 53;
            //<qpdShape> and <magiXML> attributes CCOUPLING_XML_PORT_TYPE definition. The XML string is exported from the flow system.
            const int AHU_MCOUPLING_QPD_VENTAIR_TYPE = 52;
            //<qpdShape> and <magiXML> attributes CCOUPLING_XML_PORT_TYPE definition. The XML string is exported from the flow system.
            const int AHU_UNKwOWN_QPD_VENTAIR_TYPE = 54;
            //
            string xml = "";
            CElementParameters.typeParameters(revConnector.owner).tryGetValue<string>("magiXML", ref xml);
            if (xml.Length > 0)
            {
                int ventaUnknwTypeOnlyConnector = 0;
                string qpdElementConnectorType = "";
                double revitX = 0, revitY = 0;
                CAhuFamilyCreatorBase.getConnectorData(revConnector.connector, ref qpdElementConnectorType, ref revitX, ref revitY, ref ventaUnknwTypeOnlyConnector);
                return ventaUnknwTypeOnlyConnector;
            }
            
            // Maps shapes to the fixed codes 51 round, 52 M coupling, 53 rect, 54 invalid. Any
            // other shape gives 0.
            switch (revConnector.connectorTypeQpd())
            {
                case EQpdConnectorTypes.ROUND:
                    return AHU_ROUND_QPD_VENTAIR_TYPE;
                case EQpdConnectorTypes.M_COUPLING:
                    return AHU_MCOUPLING_QPD_VENTAIR_TYPE;
                case EQpdConnectorTypes.RECT:
                    return AHU_RECT_QPD_VENTAIR_TYPE;
                case EQpdConnectorTypes.INVALID:
                    return AHU_UNKwOWN_QPD_VENTAIR_TYPE;
            }
            return 0;
        }
    };
}
