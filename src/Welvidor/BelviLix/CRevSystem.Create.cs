/*
 * Wraps Revit duct and pipe systems in CRevSystem objects, and creates or extends such systems
 * from connectors. Every public create overload that takes connectors or system data ends in the
 * private create with a ConnectorSet. That method finds the system by id, or makes a new
 * mechanical or piping system chosen by the type's category. It then adds the connectors, wraps
 * the result through create(MEPSystem) and stores the code and the BelviLix type number. add joins
 * one connector to the system of an existing wrapper.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevSystem
    {
        /// <summary>
        /// The wrapper of a Revit duct or pipe system (a CRevPipeSystem for piping systems); null
        /// for no system.
        /// </summary>
        public static CRevSystem create(MEPSystem mepSystem)
        {
            // A null system gives null, so a failed lookup can be passed straight in.
            if (mepSystem == null)
                return null;
            // Piping systems are handed to CRevPipeSystem.create, so the fields below are filled
            // here only for the other systems.
            if (mepSystem is PipingSystem pipingSystem)
                return CRevPipeSystem.create(pipingSystem);
            CRevSystem system = new CRevSystem();
            system.m_mepSystem = mepSystem;
            system.ApiElement = mepSystem;
            system.m_name = mepSystem.Name;
            system.m_systemId = mepSystem.Id;
            // The as-cast gives null when the type element is no MEPSystemType; getSystemTypeQpd
            // then returns 0.
            system.m_mepSystemType = mepSystem.Document.GetElement(mepSystem.GetTypeId()) as MEPSystemType;
            system.setSystems(mepSystem, system.m_mepSystemType);
            // The Code shared parameter is read into m_code through the ref argument.
            system.Parameters.tryGetValue(CSharedParamId.Code, ref system.m_code);
            return system;
        }

        /// <summary>
        /// Adds the connector to the system existing with the id, or to a new system of the type
        /// with the name, and sets the system code.
        /// </summary>
        public static CRevSystem create(MEPSystemType systemType, string name, string code, ElementId systemId, CRevConnector connector, int systemTypeQpd)
        {
            // A null connector leaves the set empty, so the private create still finds or makes
            // the system but adds nothing to it.
            ConnectorSet connectors = new ConnectorSet();
            if (connector != null)
                connectors.Insert(connector.connector);
            return create(systemType, name, code, systemId, connectors, systemTypeQpd);
        }

        /// <summary>
        /// Joins the element's free connectors of the system's domain to the system the data
        /// names (an existing one, or a new one of its type).
        /// </summary>
        public static CRevSystem create(CRevSystemData systemData, CRevElement element)
        {
            return create(systemData, element.endConnectors);
        }

        /// <summary>
        /// The document comes from the connector's owner, and the stored numeric ids become
        /// ElementIds through ElemId.Create.
        /// </summary>
        public static CRevSystem create(CRevSystemData systemData, CRevConnector connector)
        {
            Document doc = connector.owner.Document;
            MEPSystemType systemType = doc.GetElement(ElemId.Create(systemData.systemTypeId)) as MEPSystemType;
            return create(systemType, systemData.name, systemData.code, ElemId.Create(systemData.systemId), connector, systemData.systemTypeQpd);
        }

        /// <summary>
        /// Keeps only connectors whose domain matches the type's category and that belong to no
        /// system yet. For example, with a piping type, a duct connector is skipped, and so is a
        /// pipe connector already in a system.
        /// </summary>
        public static CRevSystem create(CRevSystemData systemData, CRevConnectorSet endConnectors)
        {
            // Checked first, because the document is taken from the first connector's owner.
            if (endConnectors == null || endConnectors.size == 0)
                return null;
            Document doc = endConnectors.connectorAt(0).owner.Document;
            MEPSystemType systemType = doc.GetElement(ElemId.Create(systemData.systemTypeId)) as MEPSystemType;
            if (systemType == null)
                return null;
            Domain domain = domainOf(systemType);
            ConnectorSet connectors = new ConnectorSet();
            foreach (CRevConnector revConnector in endConnectors)
            {
                Connector connector = revConnector.connector;
                if (connector.Domain == domain && connector.MEPSystem == null)
                    connectors.Insert(connector);
            }
            return create(systemType, systemData.name, systemData.code, ElemId.Create(systemData.systemId), connectors, systemData.systemTypeQpd);
        }

        private static CRevSystem create(MEPSystemType systemType, string name, string code, ElementId systemId, ConnectorSet connectors, int systemTypeQpd)
        {
            if (systemType == null)
                return null;
            Document doc = systemType.Document;
            // A null or invalid id, or an id that does not resolve to an MEPSystem, leads to a new
            // system named name.
            MEPSystem mepSystem = systemId != null && systemId != ElementId.InvalidElementId ? doc.GetElement(systemId) as MEPSystem : null;
            if (mepSystem == null)
            {
                Domain domain = domainOf(systemType);
                // The domain taken from the type's category picks the Revit class to create; any
                // other category returns null before anything is created.
                if (domain == Domain.DomainHvac)
                    mepSystem = MechanicalSystem.Create(doc, systemType.Id, name);
                else if (domain == Domain.DomainPiping)
                    mepSystem = PipingSystem.Create(doc, systemType.Id, name);
                else
                    return null;
            }
            // Add is called only when there is at least one connector.
            if (connectors.Size > 0)
            {
                if (mepSystem is MechanicalSystem mechanicalSystem)
                    mechanicalSystem.Add(connectors);
                else if (mepSystem is PipingSystem pipingSystem)
                    pipingSystem.Add(connectors);
            }
            // The system is wrapped again through create(MEPSystem), so a piping system comes back
            // as a CRevPipeSystem and its name, type and code are read from Revit.
            CRevSystem system = create(mepSystem);
            // A non-empty code overwrites both the Code parameter and m_code; an empty one keeps
            // the value read from the system.
            if (!string.IsNullOrEmpty(code))
            {
                system.Parameters.setValue(CSharedParamId.Code, code);
                system.m_code = code;
            }
            // Zero means no number was given, so m_systemTypeQpd keeps what the wrapping set.
            if (systemTypeQpd != 0)
                system.m_systemTypeQpd = systemTypeQpd;
            return system;
        }

        private static Domain domainOf(MEPSystemType systemType)
        {
            // OST_DuctSystem maps to HVAC and OST_PipingSystem to piping; every other category
            // gives DomainUndefined, which makes callers return null.
            BuiltInCategory category = ElemId.GetCategoryValue(systemType.Category.Id);
            if (category == BuiltInCategory.OST_DuctSystem)
                return Domain.DomainHvac;
            if (category == BuiltInCategory.OST_PipingSystem)
                return Domain.DomainPiping;
            return Domain.DomainUndefined;
        }

        /// <summary>
        /// Adds the connector's element to the system; false for an electrical or no system.
        /// </summary>
        public bool add(CRevConnector connector)
        {
            if (m_mepSystem == null || connector == null)
                return false;
            ConnectorSet connectors = new ConnectorSet();
            connectors.Insert(connector.connector);
            // Only mechanical and piping systems take connectors here; any other kind returns
            // false, after the set has been built.
            if (m_mepSystem is MechanicalSystem mechanicalSystem)
                mechanicalSystem.Add(connectors);
            else if (m_mepSystem is PipingSystem pipingSystem)
                pipingSystem.Add(connectors);
            else
                return false;
            // m_elements is reset because the membership of the system has changed.
            m_elements = null;
            return true;
        }

        /// <summary>
        /// The BelviLix system type of the system's classification; 0 when it has none.
        /// </summary>
        public int getSystemTypeQpd(bool getValuesForCalculation)
        {
            // Without a system type the result is 0; otherwise systemTypeQpdOfClassification maps
            // the classification to the number.
            return m_mepSystemType != null ? systemTypeQpdOfClassification(mepSystemClassification) : 0;
        }

        /// <summary>
        /// Same as calling getSystemTypeQpd(false).
        /// </summary>
        public int getSystemTypeQpd()
        {
            return getSystemTypeQpd(false);
        }
    }
}
