using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Welvidor
{
  namespace BelviLix
  {

/// Specializations of Revits MEPCurveType encapsulated in CRevDuctType and CRevPipeType

/// @brief Encapsulates methods and properties of Revit DuctType
///
/// @ingroup RVT_COMMON

    public class CRevDuctType : CRevCurveType
    {

      #region Public interface

      public CRevDuctType(MEPCurveType curveType)
          : base(curveType)
      {
      }

      /// @brief Returns the profile shape of the MEPCurveType
      ///
      /// @retval Profile shape of curveType

      public override ConnectorProfileType shape()
      {
        ConnectorProfileType s_t = shape(curveType);

        // Keeps this wrapper reachable until the Revit call has returned, so it cannot be
        // finalized while curveType is still in use.
        GC.KeepAlive(this);

        return s_t;
      }

      /// @brief Reads all Revit-predefined internal sizes as BelviLixs predefined sizes

      public override void readBelviLixSizes()
      {
        List<DimensionData> dimensionList = null;

        dimensionList = seriesInternalSizes(curveType);

        // A null series leaves m_internalSizes unchanged; otherwise the new sizes are appended to
        // any sizes already there, then the whole list is sorted.
        if (dimensionList != null)
        {
          m_internalSizes.AddRange(dimensionList);

          m_internalSizes.Sort(new DimensionDataComparer());
        }

        GC.KeepAlive(this);
      }

      /// @brief Utility method for finding CRevDuctType matching parameters
      /// @param doc Current document.
      /// @param category Revits CategoryType
      /// @param shape Round or rectangular
      /// @retval The first CRevDuctType found or null if not found

      public static CRevDuctType firstDuctType(Document doc, BuiltInCategory category, ConnectorProfileType shape)
      {
        List<CRevCurveType> curveTypes = null;

        CRevDuctType duct_type;

        curveTypes = CRevCurveType.curveTypes(doc, category);

        // Returns the first type in collector order that has the requested shape, so with several
        // matches the result depends on document order.
        foreach (CRevCurveType curve_type in curveTypes)
        {
          if (curve_type.shape() == shape)
          {
            duct_type = new CRevDuctType(curve_type.curveType);

            return duct_type;
          }
        }

        // Null means no type of the category has the requested shape, and also covers an empty
        // category.
        return null;
      }

      /// @brief Utility method for finding CRevDuctType matching parameters
      /// @param doc Current document.
      /// @param category Revits CategoryType
      /// @param shape Round or rectangular
      /// @retval All found CRevDuctTypes
      
      public static List<CRevDuctType> ductTypes(Document doc, BuiltInCategory category, ConnectorProfileType shape)
      {
        List<CRevCurveType> curveTypes = null;
        List<CRevDuctType> dudtypes = null;

        curveTypes = CRevCurveType.curveTypes(doc, category);

        dudtypes = new List<CRevDuctType>();

        foreach (CRevCurveType curve_type in curveTypes)
        {
          if (curve_type.shape() == shape)
          {
            CRevDuctType duct_type = new CRevDuctType(curve_type.curveType);

            // Elements are returned undisposed; callers own the returned wrappers.
            dudtypes.Add(duct_type);

          }
        }

        return dudtypes;
      }


      #endregion
    }

    public partial class CRevPipeType : CRevCurveType
    {
      #region Public interface

      public CRevPipeType(MEPCurveType curveType)
          : base(curveType)
      {
      }

      /// @brief Inner diameters in mm of the sizes of the segments the pipe type's routing
      /// preferences name; null when it names none.

      private static new List<double> seriesInternalSizes(MEPCurveType curveType)
      {
        var diameters = new List<double>();
        RoutingPreferenceManager manager = curveType.RoutingPreferenceManager;
        int count = manager.GetNumberOfRules(RoutingPreferenceRuleGroupType.Segments);
        for (int i = 0; i < count; i++)
        {
          if (curveType.Document.GetElement(manager.GetRule(RoutingPreferenceRuleGroupType.Segments, i).MEPPartId) is Segment segment)
          {
            foreach (MEPSize size in segment.GetSizes())
            {
              double diam = UnitUtils.ConvertFromInternalUnits(size.InnerDiameter, UnitTypeId.Millimeters);
              if (!diameters.Contains(diam))
                diameters.Add(diam);
            }
          }
        }
        return diameters.Count == 0 ? null : diameters;
      }

      /// @brief Always returns Round because a pipe type is always round

      /// @retval Always Round

      public override ConnectorProfileType shape()
      {
        // Pipe types are treated as round regardless of curveType, so no Revit call is made here.
        ConnectorProfileType s_t = ConnectorProfileType.Round;
         
        return s_t;
      }
      
      /// @brief Reads all Revit-predefined internal sizes as BelviLixs predefined sizes

      public override void readBelviLixSizes()
      {
        List<double> dimensionList = null;

        dimensionList = seriesInternalSizes(curveType);

        if (dimensionList != null)
        {
          // Each diameter is wrapped as a one-value DimensionData so that pipe sizes share the
          // same sorted list type as duct sizes.
          foreach (double diam in dimensionList)
          {
            m_internalSizes.Add(new DimensionData(diam));
          }

          m_internalSizes.Sort(new DimensionDataComparer());
        }

        GC.KeepAlive(this);
      }

      public static Dictionary<DimensionData, MEPSize> allPipeSizes(Document doc)
      {
        Dictionary<DimensionData, MEPSize> sizes = null;
        DimensionData dimData;

        sizes = new Dictionary<DimensionData, MEPSize>();

        FilteredElementCollector collector = new FilteredElementCollector(doc);

        collector.OfCategory(BuiltInCategory.OST_PipeSegments).OfClass(typeof(Autodesk.Revit.DB.Plumbing.PipeSegment));

        IEnumerable<Element> collectedElements = collector.ToElements();

        foreach (Element element in collectedElements)
        {
          Segment segment = (Segment)element;

          // Only sizes flagged UsedInSizeLists are collected; the key is the nominal diameter in
          // millimetres, so equal diameters from different segments keep the first MEPSize found.
          foreach (MEPSize size in segment.GetSizes())
          {
            if (size.UsedInSizeLists)
            {
              double dim = UnitUtils.ConvertFromInternalUnits(size.NominalDiameter, UnitTypeId.Millimeters);

              dimData = new DimensionData(dim);

              // The ContainsKey check keeps Add from throwing on a diameter that repeats across
              // segments; the later duplicate is dropped.
              if (!sizes.ContainsKey(dimData))
              {
                sizes.Add(dimData, size);
              }
            }
          }
        }

        return sizes;
      }
      #endregion
    }

    public partial class CRevConduitType : CRevCurveType
    {
      #region Public interface
      
      public CRevConduitType(MEPCurveType curveType)
      : base(curveType)
      {
        m_conduitSizes = new List<ConduitSize>();
      }

      public override ConnectorProfileType shape()
      {
        ConnectorProfileType s_t = ConnectorProfileType.Round;

        return s_t;
      }

      /// @brief Reset all fittings as they are not available for Conduits

      public override void resetFittings()
      {
        // Clearing all five routing fittings leaves the conduit type with no fitting preference
        // assigned.
        curveType.Elbow = null;
        curveType.Tee = null;
        curveType.Cross = null;
        curveType.Transition = null;
        curveType.Union = null;

        GC.KeepAlive(this);
      }

      public override void readBelviLixSizes()
      {
        List<DimensionData> dimensionList = null;

        dimensionList = seriesInternalSizes(curveType);

        if (dimensionList != null)
        {
          m_internalSizes.AddRange(dimensionList);

          m_internalSizes.Sort(new DimensionDataComparer());
        }

        GC.KeepAlive(this);
      }

      #endregion

      #region Data members

      /// @brief All possible sizes for conduits

      private List<ConduitSize> m_conduitSizes;

      #endregion
    }

    public class CRevCableTrayType : CRevCurveType
    {

      #region Public interface
      
      public CRevCableTrayType(MEPCurveType curveType)
      : base(curveType)
      {
        m_cableTraySizes = new List<MEPSize>();
      }

      public override ConnectorProfileType shape()
      {
        ConnectorProfileType s_t = ConnectorProfileType.Rectangular;

        return s_t;
      }

      /// @brief Reset all fittings as they are not available for CableTrays

      public override void resetFittings()
      {
        curveType.Elbow = null;
        curveType.Tee = null;
        curveType.Cross = null;
        curveType.Transition = null;
        curveType.Union = null;

        // Besides the fitting properties, the elbow and tee parameters are also set to
        // InvalidElementId so that no elbow or tee fitting stays assigned to the tray type.
        using (CElementParameters element = new CElementParameters(curveType))
        {
          element.setValue(BuiltInParameter.RBS_CABLETRAY_ELBOW_PARAM, ElementId.InvalidElementId);
        }

        // A fresh wrapper is created for each parameter, and each is disposed as soon as its
        // single value has been set.
        using (CElementParameters element = new CElementParameters(curveType))
        {
          element.setValue(BuiltInParameter.RBS_CABLETRAY_TEE_PARAM, ElementId.InvalidElementId);
        }

        GC.KeepAlive(this);
      }

      /// @brief read Revit specific sizes

      public override void readSizes()
      {
        MEPSize size = null;
        DimensionData dimData;

        IEnumerator<MEPSize> enumerator = null;

        CableTraySizes cableTraySizes = CableTraySizes.GetCableTraySizes(curveType.Document);

        enumerator = cableTraySizes.GetEnumerator();

        using (enumerator)
        {
          while (enumerator.MoveNext())
          {
            size = enumerator.Current;

            m_cableTraySizes.Add(size);

            // Every size is stored in m_cableTraySizes, but only sizes used in size lists go into
            // m_sizes, so the two collections can differ in length.
            if (size.UsedInSizeLists)
            {
              // The nominal diameter comes back in Revit internal units (feet) and is converted to
              // millimetres, so a value of 0.5 becomes 152.4.
              dimData = new DimensionData(UnitUtils.ConvertFromInternalUnits(size.NominalDiameter, UnitTypeId.Millimeters));

              // Calling readSizes twice appends a second copy of every size to m_cableTraySizes,
              // while m_sizes stays free of duplicates through this check.
              if (!m_sizes.ContainsKey(dimData))
              {
                m_sizes.Add(dimData, size);
              }
            }
          }
        }

        GC.KeepAlive(this);
      }

      public override void readBelviLixSizes()
      {
        List<DimensionData> dimensionList = null;

        dimensionList = seriesInternalSizes(curveType);

        if (dimensionList != null)
        {
          m_internalSizes.AddRange(dimensionList);

          m_internalSizes.Sort(new DimensionDataComparer());
        }

        GC.KeepAlive(this);
      }

      #endregion

      #region Data members
      /// @brief All available CableTraySizes

      private List<MEPSize> m_cableTraySizes;

      #endregion
    }

    public partial class CRevBendFamily : IDisposable
    {
      #region Public interface

      #region Protected utility functions

      /// @brief Dispose function for base classes
      ///
      /// @param disposing If true, ::IDisposable::Dispose() has been called

      protected virtual void Dispose(bool disposing)
      {
        // Managed resources are released only on an explicit Dispose; the finalizer path
        // (disposing false) does nothing here.
        if (disposing)
        {
          releaseResources();
        }
      }

      #endregion
      
      /// @brief Releases the resources held by this object

      public void Dispose()
      {
        Dispose(true);
        // With resources already released, the finalizer would have nothing left to do.
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
      }

      #endregion
      #region Data members

      /// @brief The family

      private Autodesk.Revit.DB.Family m_famimy;

      /// @brief The family document

      private Document m_famDoc;

      /// @brief First bend connector

      private ConnectorElement m_ce1;

      /// @brief Second bend connector

      private ConnectorElement m_ce2;

      #endregion
    }

    /// @brief Encapsulation of Revit exception ::DB.Exceptions.ExFittingNotAvailable
    ///
    /// Thrown when a valid fitting cannot be obtained for the system because of family loading problems.

    public class ERevFittingNotAvailableException : Exception
    {
      #region Public interface

      public ERevFittingNotAvailableException(string message, Exception inner)
        : base(message, inner)
      {
        // The message is stored separately because Message is overridden to return this field.
        m_message = message;
      }

      public ERevFittingNotAvailableException(string message)
        : base(message)
      {
        m_message = message;
      }

      /// @brief Constructs an exception without a message

      public ERevFittingNotAvailableException()
      {
      }

      #endregion

      #region Public properties

      /// @brief Current exception message
      ///
      /// @return Current exception message

      public override string Message
      {
        // For an exception built with the parameterless constructor, m_message is never set, so
        // this returns null instead of the base class default text.
        get
        {
          string message = m_message;

          return message;
        }
      }
      #endregion

      #region Data members
      // Exception message
      private string m_message;
      #endregion
    }
  }
}
