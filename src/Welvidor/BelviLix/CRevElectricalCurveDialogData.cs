using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// Base class for electrical curve dialog data.
  /// </summary>
  public partial class CRevElectricalCurveDialogData : CRevCurveDialogData
  {
    #region member variables

    /// <summary>
    /// Both pointers start null and are released only in freeUnmanagedData; this class owns
    /// whatever gets stored in them.
    /// </summary>
    private unsafe CMrvSystemArray* m_systemArray = null;
    private unsafe CMrvVariableData* m_instCodes = null;

    #endregion

    /// <summary>
    /// Class constructor
    /// </summary>
    /// <param name="categories">Required categories</param>
    /// <param name="document">Revit document.</param>
    public CRevElectricalCurveDialogData(List<BuiltInCategory> categories, Document document) : base(categories, document)
    {
      try
      {
        // The classification data is created before any other reading, because both
        // initSelectedProperties overloads dereference it.
        sysClassifData = new CRevSystemClassificationData();
        readInstallationCodes();
      }
      catch
      {
        // On failure the base is disposed before the exception is passed on, since the half-built
        // object never reaches a caller.
        base.Dispose(true);
        throw;
      }
    }

    /// <summary>
    /// Free native object-specific dialog data.
    /// </summary>
    /// <remarks>
    /// If <see cref="m_systemArray"/> or <see cref="m_instCodes"/> are empty then their destructors just return.
    /// </remarks>
    private unsafe void freeUnmanagedData()
    {
      // A null pointer is skipped, so disposal is fine even when reading stopped before the arrays
      // were filled.
      if (m_systemArray != null)
      {
        CMrvSystemArray* sysArr = m_systemArray;
        if (sysArr != null) sysArr->Dispose();
      }

      if (m_instCodes != null)
      {
        CMrvVariableData* installationCodesArr = m_instCodes;
        if (installationCodesArr != null) installationCodesArr->Dispose();
      }
      GC.KeepAlive(this);
    }

    #region property accessors

    /// <summary>
    /// Pointer to array that contains electrical systems fetched.
    /// </summary>
    /// <returns>Pointer to array that contains electrical systems fetched.</returns>
    public unsafe CMrvSystemArray* systems()
    {
      return m_systemArray;
    }

    /// <summary>
    /// Selected electricity system.
    /// </summary>
    public string selectedSystem { get; set; } = "";

    /// <summary>
    /// Selected electricity system code.
    /// </summary>
    public string selectedSystemCode { get; set; } = "";

    /// <summary>
    /// Selected installation code.
    /// </summary>
    public string selectedInstallationCode { get; set; } = "";

    /// <summary>
    /// Selected installation code description.
    /// </summary>
    public string selectedInstallationCodeDescription { get; set; } = "";

    /// <summary>
    /// Group of system classification data.
    /// </summary>
    public CRevSystemClassificationData sysClassifData { get; set; } = null;

    #endregion

    /// <summary>
    /// Init <see cref="CRevElectricalCurveDialogData"/> properties from another <see cref="CRevElectricalCurveDialogData"/> (which should contain last used data).
    /// </summary>
    /// <param name="lastUsedData">Source for properties.</param>
    /// <remarks><para>This method does not init references of allowed installation codes, system types and offsets.</para><para>This method also inits <see cref="CRevCurveDialogData.initSelectedProperties(CRevCurveDialogData)"/>.</para></remarks>
    public override void initSelectedProperties(CRevCurveDialogData lastUsedData)
    {
      // Unlike the pv version, the base runs before the cast, so a wrong source type throws only
      // after the base values have already been copied.
      CRevElectricalCurveDialogData lastUsedCableData = null;
      base.initSelectedProperties(lastUsedData);
      lastUsedCableData = (CRevElectricalCurveDialogData)lastUsedData;

      selectedSystem = lastUsedCableData.selectedSystem;
      selectedSystemCode = lastUsedCableData.selectedSystemCode;
      selectedInstallationCode = lastUsedCableData.selectedInstallationCode;
      selectedInstallationCodeDescription = lastUsedCableData.selectedInstallationCodeDescription;

      // copyFrom fills the existing classification object and does not share the source's
      // instance.
      sysClassifData.copyFrom(lastUsedCableData.sysClassifData);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Init <see cref="CRevElectricalCurveDialogData"/> properties from a reference <see cref="CRevCurveElement"/>.
    /// </summary>
    /// <param name="referenceCurve">Source for properties.</param>
    /// <remarks><para>This method does not init references of allowed installation codes, system types and offsets.</para><para>This method also inits <see cref="CRevCurveDialogData.initSelectedProperties(CRevCurveElement)"/> </para></remarks>
    public override void initSelectedProperties(CRevCurveElement referenceCurve)
    {
      string curveSystem = null;
      string curveSystemCode = null;
      string installationCode = null;
      string installationCodeDescr = null;

      base.initSelectedProperties(referenceCurve);
      // Every value is reset to empty first, so a parameter missing on the reference curve gives
      // an empty selection.
      curveSystem = "";
      curveSystemCode = "";
      installationCode = "";
      installationCodeDescr = "";
      referenceCurve.Parameters.tryGetValue(CSharedParamId.curveSystemParam, ref curveSystem);
      referenceCurve.Parameters.tryGetValue(CSharedParamId.systemCodeParam, ref curveSystemCode);
      referenceCurve.Parameters.tryGetValue(CSharedParamId.installationCodeParam, ref installationCode);
      referenceCurve.Parameters.tryGetValue(CSharedParamId.installationCodeDescParam, ref installationCodeDescr);
      selectedSystem = curveSystem;
      selectedSystemCode = curveSystemCode;
      selectedInstallationCode = installationCode;
      selectedInstallationCodeDescription = installationCodeDescr;
      sysClassifData.getParamValues(referenceCurve);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Dispose as a standard <see href="https://docs.microsoft.com/en-us/dotnet/standard/garbage-collection/implementing-dispose">C# disposable object</see>.
    /// </summary>
    /// <param name="disposing"><see langword="true"/> if disposing called by <see cref="Dispose()"/>, otherwise finalizer.</param>
    /// <remarks>Frees all used memory.</remarks>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        try
        {
          // The base is disposed in the finally block, so base resources are released even when
          // freeing the native data throws.
          freeUnmanagedData();
        }
        finally
        {
          base.Dispose(disposing);
        }
      }
      else
      {
        base.Dispose(false);
      }
    }
  }
}
