/*
 * Specializes the sewer product for a well whose part class is set to 353 in the constructor, and
 * adds collar handling. Both loading paths finish by calling fetchQmodelCollarData with the
 * matching project: fetchMrvData reads from a native project, and fetchProjectData reads from a
 * Revit family symbol. setInstallationData copies the offset and, when one is present, the
 * sanitary system from the installation info. setInstanceParameters writes Collar_Length only when
 * it is positive. initInstanceData decides for each instance whether a smart collar is allowed,
 * and isSmartCollarAllowed reports that result.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using CQpd;
using Ionic.Zlib;
using Welvidor.RevitCommonUtils;
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
  public class CRevOutdoorWell : CRevSewer
  {
    private bool m_isSmartCollarAllowed;

    public CRevOutdoorWell()
    {
      bool flag = false;
      try
      {
        // CRevSewer.setInstanceParameters tests for this same class id and then skips its
        // discharge-unit, appliance-type and continuous-discharge parameters for wells.
        this.classification.partClassId = (partClassId) 353;
        this.m_isSmartCollarAllowed = false;
        flag = true;
      }
      finally
      {
        if (!flag)
          base.Dispose(true);
      }
    }

    private void releaseManaged()
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override unsafe bool fetchMrvData(CMrvProject* activePrj, partClassId pcId, string familyId, string prId, string familyName)
    {
      // Returns true whatever the base call reports, once the collar data has been fetched.
      base.fetchMrvData(activePrj, pcId, familyId, prId, familyName);
      this.fetchQmodelCollarData(activePrj);
      return true;
    }

    public override unsafe void fetchProjectData(FamilySymbol fs)
    {
      base.fetchProjectData(fs);
      CRevDocument crevDocument = CRevDocument.get(fs.Document);
      this.fetchQmodelCollarData(crevDocument.virtualData.project);
      GC.KeepAlive((object) this);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool setInstanceParameters(CRevElement productInstance)
    {
      base.setInstanceParameters(productInstance);
      // A length of 0 or less leaves the family's Collar_Length value as it is.
      if (this.collarLength > 0.0)
        productInstance.Parameters.setValue("Collar_Length", this.collarLength, UnitTypeId.Millimeters);
      GC.KeepAlive((object) this);
      return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override unsafe bool setInstallationData(CMrvDeviceInstallationInfo* iData)
    {
      if (!base.setInstallationData(iData))
        return false;
      this.offset = Module1.beyc(Module1.beyb(iData));
      // A null result keeps the current sanitarySystem. CRevSewer.setInstanceParameters later uses
      // that pointer to add piping connectors to a system.
      if (Module1.betf(Module1.beyd(iData)) != (CMrvSystem*) null)
        this.sanitarySystem = Module1.betf(Module1.beyd(iData));
      GC.KeepAlive((object) this);
      return true;
    }

    public override void initInstanceData(CRevElement instanceElement)
    {
      // A smart collar stays allowed only for isMC wells that have an adjustable collar, at least
      // two piping end connectors, and at least one connector that inlineConnector pairs with
      // another. For example, an isMC well with an adjustable collar but only one piping connector
      // ends up false.
      if (!this.isMC)
      {
        this.m_isSmartCollarAllowed = false;
      }
      else
      {
        this.m_isSmartCollarAllowed = this.hasAdjustableCollar;
        CRevConnectorSet connectorSet = instanceElement.endConnectors.connectorsByDomain(Domain.DomainPiping);
        if (connectorSet.size < 2)
        {
          this.m_isSmartCollarAllowed = false;
        }
        else
        {
          bool flag = false;
          foreach (CRevConnector connector in connectorSet)
          {
            if (connectorSet.inlineConnector(connector) != null)
            {
              flag = true;
              break;
            }
          }
          if (!flag)
            this.m_isSmartCollarAllowed = false;
        }
      }
    }

    public override bool isSmartCollarAllowed
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        return this.m_isSmartCollarAllowed;
      }
    }

    public override void getInfoProperties(CRevPropertyContainer propertyContainer, CRevDocument rdoc)
    {
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
    {
      if (A_0)
      {
        try
        {
          this.releaseManaged();
        }
        finally
        {
          base.Dispose(true);
        }
      }
      else
        base.Dispose(false);
    }
  }
}
