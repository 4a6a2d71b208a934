using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Linq;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// Base class for pv (plumbing and ventilation) curve dialog data.
  /// </summary>
  public abstract partial class CRevPvCurveDialogData : CRevCurveDialogData
  {
    #region member variables

    /// <summary>
    /// Each of these three pointers starts null and is only released by freeUnmanagedData, so a
    /// derived reader that fills one leaves this class owning it until disposal.
    /// </summary>
    protected unsafe CQpdInsuSeriesArray* m_insuSerieArray = null;
    protected unsafe CMrvSizingMethodArray* m_sizingMethodArray = null;
    protected unsafe CQpdVariableSet* m_dialogInstallationCodes = null;

    #endregion

    /// <summary>
    /// Read object's allowed insulations and store info in object references.
    /// </summary>
    public abstract void readInsulations();

    /// <summary>
    /// Read object's allowed sizing methods and store info in object references.
    /// </summary>
    public abstract void readSizingMethods();

    /// <summary>
    /// Read object's allowed installation codes and store info in object references.
    /// </summary>
    public abstract void readInstallationCodes();

    /// <summary>
    /// Free native object-specific dialog data.
    /// </summary>
    /// <remarks>
    /// If <see cref="m_insuSerieArray"/>, <see cref="m_sizingMethodArray"/> or <see cref="m_dialogInstallationCodes"/> are empty then their destructors just return.
    /// </remarks>
    private unsafe void freeUnmanagedData()
    {
      // A null pointer is skipped, so disposal is fine before the matching read method has run or
      // when it failed part way.
      if (m_insuSerieArray != null)
      {
        CQpdInsuSeriesArray* insuArr = m_insuSerieArray;
        if (insuArr != null) insuArr->Dispose();
      }

      if (m_sizingMethodArray != null)
      {
        CMrvSizingMethodArray* szMethodArr = m_sizingMethodArray;
        if (szMethodArr != null) szMethodArr->Dispose();
      }

      if (m_dialogInstallationCodes != null)
      {
        CQpdVariableSet* installationCodesArr = m_dialogInstallationCodes;
        if (installationCodesArr != null) installationCodesArr->Dispose();
      }
      // Keeps this object reachable until every native Dispose call has returned, so a finalizer
      // cannot run part way through the release.
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Pointer to object's allowed insulation series.
    /// </summary>
    public unsafe CQpdInsuSeriesArray* insuSeriesArray
    {
      get
      {
        return m_insuSerieArray;
      }
    }

    /// <summary>
    /// Pointer to object's allowed sizing methods.
    /// </summary>
    public unsafe CMrvSizingMethodArray* sizingMethodArray
    {
      get
      {
        return m_sizingMethodArray;
      }
    }

    /// <summary>
    /// Pointer to object's allowed installation codes.
    /// </summary>
    public unsafe CQpdVariableSet* dialogInstallationCodeArray
    {
      get
      {
        return m_dialogInstallationCodes;
      }
    }

    #region property accessors
    /// <summary>
    /// Property has sizing lock value for a circular object or "both sizes locked" for a rectangular object.
    /// </summary>
    public bool isDiameterSizeLock { get; set; } = false;

    /// <summary>
    /// Property has sizing lock value for rectangular object's width.
    /// </summary>
    public bool isWidthSizeLock { get; set; } = false;

    /// <summary>
    /// Property has sizing lock value for rectangular object's height.
    /// </summary>
    public bool isHeightSizeLock { get; set; } = false;

    /// <summary>
    /// Property has selected insulation value of object.
    /// </summary>
    public string selectedInsulation { get; set; } = "";

    /// <summary>
    /// Property has selected object sizing method.
    /// </summary>
    public string selectedSizingMethod { get; set; } = "";

    /// <summary>
    /// Property has selected object installation code.
    /// </summary>
    public string selectedInstallationCode { get; set; } = "";

    /// <summary>
    /// Property has selected object installation code description.
    /// </summary>
    public string selectedInstallationCodeDescription { get; set; } = "";
    #endregion


    /// <summary>
    /// Init <see cref="CRevPvCurveDialogData"/> properties from another <see cref="CRevPvCurveDialogData"/> (which should contain last used data).
    /// </summary>
    /// <param name="lastUsedData">Source for properties.</param>
    /// <remarks>This method does not init references of allowed installation codes, sizing methods and insulations.</remarks>
    public override void initSelectedProperties(CRevCurveDialogData lastUsedData)
    {
      // The cast throws InvalidCastException when the last used data is an electrical dialog data,
      // so callers must pass data from the same family of dialogs.
      CRevPvCurveDialogData lastUsedPipeData = (CRevPvCurveDialogData)lastUsedData;
      // The base copy runs first so the values set below override anything the base assigned to
      // the same members.
      base.initSelectedProperties(lastUsedData);
      // A remembered system type is copied only while its Revit object is still valid; otherwise
      // the current selection is kept.
      if (lastUsedData.selectedSystemType != null && lastUsedData.selectedSystemType.IsValidObject == true)
      {
        // invalid system types can't be used even if remembered in Revit
        selectedSystemType = lastUsedData.selectedSystemType;
      }
      selectedInsulation = lastUsedPipeData.selectedInsulation;
      selectedSizingMethod = lastUsedPipeData.selectedSizingMethod;
      isDiameterSizeLock = lastUsedPipeData.isDiameterSizeLock;
      isWidthSizeLock = lastUsedPipeData.isWidthSizeLock;
      isHeightSizeLock = lastUsedPipeData.isHeightSizeLock;
      selectedInstallationCode = lastUsedPipeData.selectedInstallationCode;
      selectedInstallationCodeDescription = lastUsedPipeData.selectedInstallationCodeDescription;
      GC.KeepAlive(this);
    }
    /// <summary>
    /// Init <see cref="CRevPvCurveDialogData"/> properties from a reference <see cref="CRevCurveElement"/>.
    /// </summary>
    /// <param name="referenceCurve">Source for properties.</param>
    /// <remarks>This method does not init references of allowed installation codes, sizing methods and insulations.</remarks>
    public override void initSelectedProperties(CRevCurveElement referenceCurve)
    {
      string installationCode = null;
      string installationCodeDescr = null;

      base.initSelectedProperties(referenceCurve);
      // A null or empty insulation series becomes an empty string, so the selection is never null
      // after this call.
      if (referenceCurve.iSerie != null && referenceCurve.iSerie.Length > 0)
      {
        selectedInsulation = referenceCurve.iSerie;
      }
      else
      {
        selectedInsulation = "";
      }
      if (!string.IsNullOrEmpty(referenceCurve.sizingMethod))
      {
        selectedSizingMethod = referenceCurve.sizingMethod;
      }
      else
      {
        selectedSizingMethod = "";
      }
      // Round curves carry a single lock flag and rectangular ones carry two; only the matching
      // flags are overwritten, and the others keep their earlier values.
      if (referenceCurve.isRound())
      {
        isDiameterSizeLock = referenceCurve.sizeLock != 0;
      }
      else
      {
        isWidthSizeLock = referenceCurve.sizeLockWidth != 0;
        isHeightSizeLock = referenceCurve.sizeLockHeight != 0;
      }
      // Both values are reset to empty before the lookups, so a parameter missing on the reference
      // curve leaves an empty selection and not an earlier one.
      installationCode = string.Empty;
      installationCodeDescr = string.Empty;
      referenceCurve.Parameters.tryGetValue(CSharedParamId.installationCodeParam, ref installationCode);
      referenceCurve.Parameters.tryGetValue(CSharedParamId.installationCodeDescParam, ref installationCodeDescr);
      selectedInstallationCode = installationCode;
      selectedInstallationCodeDescription = installationCodeDescr;
    }

    /// <summary>
    /// Dispose as a standard <see href="https://docs.microsoft.com/en-us/dotnet/standard/garbage-collection/implementing-dispose">C# disposable object</see>.
    /// </summary>
    /// <param name="disposing"><see langword="true"/> if disposing called by <see cref="Dispose()"/>, otherwise finalizer.</param>
    /// <remarks>Frees all used memory.</remarks>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
      // Native arrays are freed only on an explicit Dispose; the finalizer path goes straight to
      // the base.
      if (disposing)
      {
        try
        {
          // The base is disposed in the finally block, so base resources are released even when a
          // native Dispose throws.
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
