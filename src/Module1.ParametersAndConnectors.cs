/*
 * Decides which Revit parameters the module can handle, and finds a named parameter for a detailed
 * element. The lookup tries an end connector first, then an MEP system, then the element itself.
 * IsParameterSupported filters in a fixed order: read-only state, built-in parameter overrides,
 * excluded names, a data-type whitelist, then shared-parameter ids. The connector path only yields
 * a value for "MC Port Number", which GetPortFlowNumber computes from connector data or, for
 * elements with at most two connectors, from flow direction.
 */
using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Native.BsDistribution;
using Welvidor.BelviLix;
using Welvidor.RevitAPI.Unit.ForgeSupport;
using Welvidor.RevitCommonUtils;

internal partial class Module1
{
    /// <summary>
    /// Built-in parameter ids checked in IsParameterSupported. The first two are accepted before
    /// the type whitelist is applied, and the third is rejected.
    /// </summary>
    private const BuiltInParameter AlwaysSupportedBuiltInParam1 = (BuiltInParameter)(-1114212);
    private const BuiltInParameter AlwaysSupportedBuiltInParam2 = (BuiltInParameter)(-1114211);
    private const BuiltInParameter UnsupportedBuiltInParam = (BuiltInParameter)(-1001364);

    internal static bool IsParameterSupported(Application app, Parameter p)
    {
        ForgeTypeId parameterType = ForgeCalls.Definition_ParameterType(p.Definition);
        // Read-only parameters are rejected unless their type is Angle or Length. This check runs
        // first, so a read-only parameter of another type is refused even if it is one of the
        // always-supported built-ins.
        if (p.IsReadOnly
            && parameterType != FParameterType.GetId("Angle")
            && parameterType != FParameterType.GetId("Length"))
        {
            return false;
        }

        InternalDefinition internalDefinition = p.Definition as InternalDefinition;
        if (internalDefinition != null)
        {
            BuiltInParameter builtInParameter = internalDefinition.BuiltInParameter;
            // These return before the name and type checks, so they pass whatever their data type.
            if (builtInParameter == AlwaysSupportedBuiltInParam1
                || builtInParameter == AlwaysSupportedBuiltInParam2)
            {
                return true;
            }
            if (builtInParameter == UnsupportedBuiltInParam)
                return false;
        }

        if (p.Definition.Name == "angARR" || p.Definition.Name == "dW_ARR" || p.Definition.Name == "dL_ARR")
            return false;

        // Only these data types get past this point, and any other type is rejected.
        if (parameterType != FParameterType.GetId("Angle")
            && parameterType != FParameterType.GetId("ElectricalCableTraySize")
            && parameterType != FParameterType.GetId("ElectricalConduitSize")
            && parameterType != FParameterType.GetId("HVACDuctSize")
            && parameterType != FParameterType.GetId("Integer")
            && parameterType != FParameterType.GetId("Length")
            && parameterType != FParameterType.GetId("PipeSize")
            && parameterType != FParameterType.GetId("YesNo"))
        {
            return false;
        }

        if (p.IsShared)
        {
            // A shared parameter with no definition here skips the id check and is accepted.
            CSharedParamDef sharedDefinition = CParamDefs.instance(app).definition(p.GUID);
            if (sharedDefinition != null)
            {
                switch ((int)((CParamDef)sharedDefinition).paramId)
                {
                    case 2338:
                    case 2336:
                    case 2321:
                    case 2322:
                    case 2237:
                    case 2238:
                    case 2319:
                    case 2318:
                    case 2320:
                    case 2347:
                    case 2258:
                    case 2257:
                    case 2069:
                        return false;
                }
            }
        }
        return true;
    }

    internal static CRevElement GetMepSystemElement(CRevDetailedElement revDetElem, int systemIndex)
    {
        // The bounds check turns a negative or out-of-range index, or a missing connector or
        // system list, into a null result instead of an exception.
        if (systemIndex >= 0
            && revDetElem.connectors != null
            && revDetElem.connectors.mepSystems != null
            && systemIndex < revDetElem.connectors.mepSystems.Count)
        {
            return new CRevElement((Element)revDetElem.connectors.mepSystems[systemIndex]);
        }
        return null;
    }

    internal static CRevConnector GetEndConnector(CRevDetailedElement revDetElem, int portIndex)
    {
        return revDetElem.endConnectors.connectorAt(portIndex);
    }

    internal static CBaseParameter GetParameter(CRevDetailedElement revDetElem, Guid guid, string name, int systemIndex, int portIndex)
    {
        // An end connector at portIndex wins outright, even when the connector path returns null
        // for this name. Only otherwise is the MEP system tried, then the element.
        CRevConnector connector = GetEndConnector(revDetElem, portIndex);
        if ((bool)connector)
            return GetConnectorParameter(revDetElem, connector, portIndex, guid, name);

        CRevElement system = GetMepSystemElement(revDetElem, systemIndex);
        if ((bool)(Welvidor.BelviLix.Common.Element.ElementBase)system)
            return system.GetParameter(guid, name);

        return revDetElem.GetParameter(guid, name);
    }

    internal static int GetPortFlowNumber(CRevDetailedElement revDetElem, Connector conn, int defValue)
    {
        string description = string.Empty;
        FlowDirectionType flowDirectionType = (FlowDirectionType)(-1);
        int portNumber = defValue;
        // A port number from bahb is used only when the call succeeds and the number is not
        // negative.
        if (bahb(conn, ref description, ref flowDirectionType, ref portNumber) && portNumber >= 0)
            return portNumber;

        // For elements with at most two connectors, flow in maps to 2, flow out to 1 and
        // bidirectional to 0. For example, an incoming connector on a two-connector element gives
        // 2.
        if (revDetElem.connectors.size <= 2)
        {
            enumFlowDirection flowDirection = bahc(conn);
            if (flowDirection == enumFlowDirection.FLOW_IN)
                return 2;
            if (flowDirection == enumFlowDirection.FLOW_OUT)
                return 1;
            if (flowDirection == enumFlowDirection.FLOW_BIDIR)
                return 0;
        }
        // Any other direction, or more than two connectors, returns defValue, which
        // GetConnectorParameter sets to the port index.
        return defValue;
    }

    internal static CBaseParameter GetConnectorParameter(CRevDetailedElement revDetElem, CRevConnector conn, int portIndex, Guid guid, string name)
    {
        CBaseParameter parameter = null;
        // Only this exact, case-sensitive name is answered. Any other name returns null.
        if (name.Equals("MC Port Number"))
        {
            parameter = new CSimpleParameter(name);
            parameter.@set(GetPortFlowNumber(revDetElem, conn.connector, portIndex));
        }
        return parameter;
    }
}
