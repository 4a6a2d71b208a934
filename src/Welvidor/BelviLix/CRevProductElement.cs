/*
 * Extends the detailed element wrapper with behaviour for family instances such as fittings. It
 * reports a bend angle, product code and series name, and lazily loads product data. Changing type
 * keeps insulation, connector angles and sizes across the swap, and the element is then
 * re-initialised. Flange types are copied from neighbouring elements into per-connector shared
 * parameters by setFlangeTypes and read back by getFlangeType with the same index-to-parameter
 * mapping. Static helpers walk chains of fittings, derive a conversion format from a family
 * symbol, and exchange the connections of two connectors.
 */
namespace Welvidor.BelviLix
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Runtime.ExceptionServices;
  using System.Runtime.InteropServices;
  using Autodesk.Revit.DB;
  using Welvidor.RevitAPI.Unit.ForgeSupport;
  using Welvidor.RevitCommonUtils;

  public partial class CRevProductElement : CRevDetailedElement
  {
    /// <summary>
    /// Reset to false by every init call.
    /// </summary>
    protected bool m_unknownFamily;
    protected bool m_isFirehydrant;
    /// <summary>
    /// Null until the product getter first loads it through initProduct.
    /// </summary>
    protected CRevProduct m_product;

    /// <summary>
    /// If anything in the body throws before constructed is set, the finally block disposes the
    /// base so a half-built wrapper releases its resources.
    /// </summary>
    public CRevProductElement(Document doc, ElementId eId) : base(doc, eId)
    {
      bool constructed = false;
      try
      {
        this.m_product = null;
        constructed = true;
      }
      finally
      {
        if (!constructed)
        {
          base.Dispose(true);
        }
      }
    }

    public CRevProductElement(Element elem) : base(elem)
    {
      bool constructed = false;
      try
      {
        this.m_product = null;
        constructed = true;
      }
      finally
      {
        if (!constructed)
        {
          base.Dispose(true);
        }
      }
    }

    /// <summary>
    /// Needs exactly two end connectors and throws InvalidOperationException otherwise. For
    /// partType 12 it reads the first parameter whose Forge parameter type is Angle. If that
    /// parameter is absent or reads exactly zero, it falls back to 90 degrees in radians. Other
    /// parts measure the angle between the reversed first connector direction and the second
    /// direction, so a straight pass-through gives 0 and a right-angle bend gives π/2.
    /// </summary>
    public double angle
    {
      get
      {
        double result;
        IEnumerator enumerator = null;
        Parameter parameter = null;
        IDisposable disposable;
        ForgeTypeId parameterID = null;
        result = 0d;
        if (this.endConnectors == null || this.endConnectors.size <= 0)
        {
          throw new InvalidOperationException("No connectors available.");
        }
        if (this.endConnectors.size != 2)
        {
          throw new InvalidOperationException("Unexpected number of connectors");
        }

        if (this.partType == 12)
        {
          enumerator = this.ApiElement.Parameters.GetEnumerator();
          try
          {
            while (enumerator.MoveNext())
            {
              parameter = (Parameter) enumerator.Current;
              parameterID = ForgeCalls.Definition_ParameterType(parameter.Definition);
              if (parameterID == FParameterType.GetId("Angle"))
              {
                result = parameter.AsDouble();
                break;
              }
            }
          }
          finally
          {
            disposable = enumerator as IDisposable;
            if (disposable != null)
            {
              disposable.Dispose();
            }
          }

          if (result == 0d)
          {
            // The fallback is in radians because the conversion below applies to every branch.
            result = Module1.degreesToRadians(90d);
          }
        }
        else
        {
          // Negating the first direction makes two collinear connectors facing opposite ways give
          // 0 rather than π.
          result = this.endConnectors.connectorAt(0).direction.Negate().AngleTo(this.endConnectors.connectorAt(1).direction);
        }

        // Multiplying by 180/π converts radians to degrees, for example 1.5708 becomes 90.
        result = result * 57.29577951308232;
        GC.KeepAlive(this);
        return result;
      }
    }

    public bool isFirehydrant
    {
      [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
      get
      {
        bool flag = this.m_isFirehydrant;
        return flag;
      }
      [param: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
      set
      {
        this.m_isFirehydrant = value;
      }
    }

    /// <summary>
    /// On first read the product is built via initProduct using the element's category. If
    /// initProduct leaves m_product null, every later read tries again. Setting null forces a
    /// reload on the next read.
    /// </summary>
    public CRevProduct product
    {
      get
      {
        CRevProduct cRevProduct;
        if (this.m_product == null)
        {
          this.initProduct(this.category64);
          cRevProduct = this.m_product;
          return cRevProduct;
        }

        cRevProduct = this.m_product;
        return cRevProduct;
      }
      set
      {
        this.m_product = value;
      }
    }

    /// <summary>
    /// Fittings whose PartTypeQpd is not 130 take their code from shared parameter 2005, which
    /// setInstanceParameters writes, and get an empty string when it is missing. All other elements
    /// use the base implementation.
    /// </summary>
    public override string productCode
    {
      get
      {
        string str = null;
        string code;
        if (this.isFitting() && base.PartTypeQpd != 130)
        {
          str = "";
          if (!base.Parameters.tryGetValue2((CSharedParamId)2005, ref str))
          {
            str = string.Empty;
          }

          GC.KeepAlive(this);
          code = str;
        }
        else
        {
          code = base.productCode;
        }

        string str1 = code;
        return str1;
      }
    }

    /// <summary>
    /// Reads the type parameter serieId first. Only when that gives null or empty and the category
    /// is -2008010 does it look for a name elsewhere. In that case it takes the element name of the
    /// first end neighbour whose owner category is -2008000, and stops at that match.
    /// </summary>
    public override string serieName
    {
      get
      {
        IEnumerator enumerator;
        string str = null;
        enumerator = null;
        CRevConnector cRevConnector = null;
        str = "";
        base.TypeParameters.tryGetValue("serieId", ref str);
        if (string.IsNullOrEmpty(str) && this.category64 == (long) -2008010)
        {
          enumerator = this.endNeighbours.GetEnumerator();
          try
          {
            while (enumerator.MoveNext())
            {
              cRevConnector = (CRevConnector) enumerator.Current;
              if (cRevConnector.ownerCategory64 != (long) -2008000)
              {
                continue;
              }

              str = cRevConnector.owner.Name;
              break;
            }
          }
          finally
          {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
              disposable.Dispose();
            }
          }
        }

        GC.KeepAlive(this);
        string str1 = str;
        return str1;
      }
    }

    public bool unknownFamily
    {
      [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
      get
      {
        bool flag = this.m_unknownFamily;
        return flag;
      }
      [param: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
      set
      {
        this.m_unknownFamily = value;
      }
    }

    /// <summary>
    /// Without stored connector info this only swaps the type. Otherwise the insulation type,
    /// insulation thickness and shared parameter 2015 are captured before the swap so they can be
    /// written back afterwards. The insulation type comes from shared 2017, or from built-in
    /// -1150430 only when 2017 is empty. The method returns early whenever the element is no longer
    /// valid after a regeneration.
    /// </summary>
    public void changeType(CRevElement typeElem, CRevConnectorsPropertiesStorage oldConnInfo, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool setConnectorSizes)
    {
      bool flag = true;
      List<double> nonZeroAngles;
      string insulationType = null;
      string builtInInsulationType = null;
      double insulationThickness;
      string str2 = null;
      nonZeroAngles = null;
      if (oldConnInfo == null)
      {
        this.changeType(typeElem);
      }
      else
      {
        insulationType = "";
        base.Parameters.tryGetValue((CSharedParamId)2017, ref insulationType);
        builtInInsulationType = string.Empty;
        if (insulationType.Equals(""))
        {
          base.Parameters.tryGetValue((BuiltInParameter)(-1150430), ref builtInInsulationType);
        }

        insulationThickness = 0d;
        base.Parameters.tryGetValue((BuiltInParameter)(-1150431), ref insulationThickness);
        str2 = "";
        base.Parameters.tryGetValue((CSharedParamId)2015, ref str2);
        this.changeType(typeElem.element);
        // Regenerate so the new type's geometry and connectors exist before validity is checked
        // and angles are restored.
        base.OwnerDocument.Regenerate();
        if (!this.isValid)
        {
          return;
        }

        nonZeroAngles = oldConnInfo.differentNonZeroAngles;
        // One distinct angle is applied to the connectors as a single value, several go through
        // the per-connector overload, and an empty list changes nothing.
        if (nonZeroAngles.Count == 1)
        {
          if (nonZeroAngles[0] != 0d)
          {
            this.setConnectorAngle(nonZeroAngles[0]);
          }
        }
        else if (nonZeroAngles.Count > 1)
        {
          this.setConnectorAngle(oldConnInfo);
        }

        // A second regeneration and refresh are needed so sizes are set against the connectors as
        // they stand after the angle change.
        base.OwnerDocument.Regenerate();
        this.refresh();
        if (!this.isValid)
        {
          return;
        }

        if (setConnectorSizes == flag)
        {
          this.setConnectorSize(oldConnInfo, true);
        }

        base.Parameters.setValue((CSharedParamId)2015, str2);
        // The shared insulation type wins and is also written back to 2017. The built-in type is
        // used only when no shared type was found.
        if (!insulationType.Equals(""))
        {
          base.Parameters.setValue((CSharedParamId)2017, insulationType);
          this.insulate(insulationType, insulationThickness, this.objectStatus, this.objectStatusDescription);
        }
        else if (!builtInInsulationType.Equals(""))
        {
          this.insulate(builtInInsulationType, insulationThickness, this.objectStatus, this.objectStatusDescription);
        }

        // Clearing initOk and resetting cached parameters before init makes init rebuild its state
        // from the element's new type rather than cached values.
        this.initOk = false;
        base.ResetParameters();
        this.init();
      }
    }

    /// <summary>
    /// After the base copy, four categories also inherit insulation. Shared 2017 is copied only
    /// when the old element has it. If the result is empty, the old element's built-in -1150430
    /// value is used for insulating but is not written to 2017. Shared 2069 and the old thickness
    /// are then carried over.
    /// </summary>
    public override void inheritParameters(CRevElement oldElemParams)
    {
      string str = null;
      base.inheritParameters(oldElemParams);
      if (this.category64 == (long) -2008049 || this.category64 == (long) -2008010 || this.category64 == (long) -2008016 || this.category64 == (long) -2008055)
      {
        str = "";
        if (oldElemParams.Parameters.tryGetValue((CSharedParamId)2017, ref str))
        {
          base.Parameters.setValue((CSharedParamId)2017, str);
        }

        if (string.IsNullOrEmpty(str))
        {
          oldElemParams.Parameters.tryGetValue((BuiltInParameter)(-1150430), ref str);
        }

        base.Parameters.copyValueFrom((CSharedParamId)2069, oldElemParams.element);
        double thickness = 0d;
        oldElemParams.Parameters.tryGetValue((BuiltInParameter)(-1150431), ref thickness);
        CRevUtil.insulate(this.element, thickness, str, this.objectStatus, this.objectStatusDescription);
      }

      GC.KeepAlive(this);
    }

    /// <summary>
    /// Returns true only when the system has base equipment whose id equals this element's id. A
    /// null system or a system without base equipment gives false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
    public bool isBaseEquipment(MEPSystem system)
    {
      bool flag;
      if (system != null && system.BaseEquipment != null && base.ElemID == system.BaseEquipment.Id)
      {
        GC.KeepAlive(this);
        flag = true;
        return flag;
      }

      flag = false;
      return flag;
    }

    [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
    public bool isBaseEquipment(CRevSystem system)
    {
      bool flag;
      // The bool conversions of the wrappers serve as the null and validity checks.
      // baseEquipment() is called a second time to get the id.
      if ((bool)system && (bool)system.baseEquipment() && base.ElemID == system.baseEquipment().ElemID)
      {
        GC.KeepAlive(this);
        flag = true;
        return flag;
      }

      flag = false;
      return flag;
    }

    /// <summary>
    /// Starting at the element on the other side of conn, collects consecutive fittings whose
    /// partType is in partTypes, in walk order. The walk stops at the first element that is not a
    /// matching fitting, has no neighbours, or when the 100-step cap is reached. Only the first
    /// element returned by neighbourElements is followed, so at a branching fitting just one path
    /// is taken.
    /// </summary>
    public static List<CRevProductElement> neighbourFittingsByPartType(CRevConnector conn, List<PartType> partTypes)
    {
      CRevProductElement cRevProductElement;
      List<Element> elements;
      int steps;
      CRevConnector cRevConnector;
      List<CRevProductElement> fittings = null;
      cRevProductElement = null;
      cRevConnector = null;
      elements = null;
      byte hasNeighbours;
      List<CRevProductElement> result;
      // id64 always holds the id of the element the walk came from, and is passed to
      // neighbourElements at each step.
      long id64 = conn.ownerId64;
      Element element = null;
      fittings = new List<CRevProductElement>();
      id64 = conn.ownerId64;
      cRevProductElement = null;
      cRevConnector = conn.neighbour();
      if ((bool)cRevConnector)
      {
        cRevProductElement = new CRevProductElement(cRevConnector.owner);
      }

      steps = 0;
      while ((bool)cRevProductElement && cRevProductElement.isFitting() && partTypes.Contains((PartType)cRevProductElement.partType) && steps < 100)
      {
        fittings.Add(cRevProductElement);
        elements = cRevProductElement.neighbourElements(id64);
        if (elements != null)
        {
          hasNeighbours = 1;
        }
        else
        {
          hasNeighbours = 0;
        }

        if (hasNeighbours == 0 || elements.Count == 0)
        {
          cRevProductElement = null;
        }
        else
        {
          id64 = cRevProductElement.Id64;
          using (List<Element>.Enumerator enumerator = elements.GetEnumerator())
          {
            if (enumerator.MoveNext())
            {
              element = enumerator.Current;
              cRevProductElement = new CRevProductElement(element);
            }
          }
        }

        steps = steps + 1;
      }

      result = fittings;
      return result;
    }

    /// <summary>
    /// Returns 0 at once when the symbol has an nSize parameter. Otherwise parameter 1002 is read;
    /// when its first dot sits at index 1, the single character before it is parsed. For example,
    /// "3.x" gives 3, "12.0" is ignored because the dot is at index 2, and "0.5" is rejected
    /// because only 1 to 8 are accepted. A non-digit before the dot makes int.Parse throw. With no
    /// format found, a concLocTheta or concLocTheta1 parameter gives 0, else the result is -1.
    /// </summary>
    public static int onDemandConversionFormat(FamilySymbol fSym)
    {
      string str = null;
      int format;
      int index;
      int digit;
      using (CElementParameters cElementParameter = new CElementParameters(fSym))
      {
        if (cElementParameter.paramExists("nSize"))
        {
          return 0;
        }

        str = null;
        format = -1;
        if (cElementParameter.tryGetValue2((CParamId)1002, ref str))
        {
          index = str.IndexOf(".", 0);
          if (index == 1)
          {
            str = str.Remove(index);
            digit = int.Parse(str);
            if (digit > 0 && digit < 9)
            {
              format = digit;
            }
          }
        }

        if (format == -1 && (cElementParameter.paramExists("concLocTheta") || cElementParameter.paramExists("concLocTheta1")))
        {
          format = 0;
        }

        return format;
      }
    }

    /// <summary>
    /// Writes no symbol parameters and always reports success.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
    public override bool setSymbolParameters()
    {
      this.isFitting();
      bool flag = true;
      return flag;
    }

    /// <summary>
    /// For fittings other than PartTypeQpd 130, stores the calculation data's new product id in
    /// 1007 and its code in shared 2005. Shared 2005 is the parameter productCode reads. Always
    /// returns true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
    public override bool setInstanceParameters()
    {
      if (this.isFitting() && base.PartTypeQpd != 130)
      {
        base.Parameters.setValue((CParamId)1007, this.calculationData.newProductId);
        base.Parameters.setValue((CSharedParamId)2005, this.calculationData.newProductCode);
      }

      GC.KeepAlive(this);
      bool flag = true;
      return flag;
    }

    /// <summary>
    /// Runs only for duct fittings. It iterates main connectors in primary sorting order, followed
    /// by branch connectors, and writes each neighbour's flange type to shared 2339 plus the
    /// connector index; taps always use 2339. With two main and two branch connectors, the second
    /// branch connector (index 3) gets 2342, which matches the parameters getFlangeType reads.
    /// </summary>
    public override void setFlangeTypes()
    {
      bool flag = true;
      CRevElement neighbourElement;
      int connectorIndex;
      CRevConnector neighbourConnector;
      CRevConnectorSet cRevConnectorSet = null;
      neighbourConnector = null;
      neighbourElement = null;
      CSharedParamId paramId;
      string flangeType;
      List<Element> elements = null;
      flangeType = null;
      if (!this.isFitting() || !this.isDuctPart())
      {
        return;
      }

      cRevConnectorSet = this.mainConnectorsAndPrimarySorting();
      cRevConnectorSet.addConnectors(this.branchConnectors());
      for (connectorIndex = 0; connectorIndex < cRevConnectorSet.size; connectorIndex = connectorIndex + 1)
      {
        neighbourConnector = cRevConnectorSet.connectorAt(connectorIndex).neighbour();
        if ((bool)neighbourConnector)
        {
          // Unconnected connectors and neighbours whose connector type is Curve leave their
          // parameter untouched.
          if (neighbourConnector.connector.ConnectorType == ConnectorType.Curve)
          {
            continue;
          }

          paramId = (CSharedParamId)2339;
          if (!this.isTap())
          {
            paramId = (CSharedParamId)((int)paramId + connectorIndex);
          }

          neighbourElement = new CRevElement(neighbourConnector.owner);
          // A reducer neighbour with exactly one other neighbour is looked through, so the flange
          // type comes from the element beyond it.
          if (neighbourElement.isReducer() == flag)
          {
            elements = neighbourElement.neighbourElements(base.Id64);
            if (elements.Count == 1)
            {
              neighbourElement = new CRevElement(elements[0]);
            }
          }

          flangeType = string.Empty;
          neighbourElement.Parameters.tryGetValue((CSharedParamId)2339, ref flangeType);
          // The neighbour's instance value 2339 is preferred, with its type parameter 2343 as a
          // fallback. An empty string is still written when neither has a value.
          if (string.IsNullOrEmpty(flangeType))
          {
            neighbourElement.TypeParameters.tryGetValue((CSharedParamId)2343, ref flangeType);
          }

          base.Parameters.setValue(paramId, flangeType);
        }
      }

      GC.KeepAlive(this);
    }

    /// <summary>
    /// Throws ArgumentNullException for a null connector and returns false when either connector is
    /// unconnected. Otherwise conn1's owner is disconnected and rotated, and conn2 is moved to
    /// neighbour1's position. If both neighbours are curves, conn1 is projected onto neighbour2's
    /// axis and both neighbours' ends are moved to meet the connectors. Otherwise neighbour2 moves
    /// onto conn1, and a curve neighbour2 has its far end projected onto conn1's axis. Finally
    /// conn1 joins neighbour2, conn2 joins neighbour1, and true is returned.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
    public static bool swapConnectors(CRevConnector conn1, CRevConnector conn2)
    {
      CRevConnector neighbour2;
      CRevConnector neighbour1 = null;
      neighbour2 = null;
      CRevConnector farConnector;
      bool swapped;
      IntersectionResult intersectionResult;
      Autodesk.Revit.DB.Line line;
      IntersectionResult intersectionResult1;
      Autodesk.Revit.DB.Line line1;
      CRevElement ownerElement = null;
      line1 = null;
      intersectionResult1 = null;
      farConnector = null;
      line = null;
      intersectionResult = null;
      if (conn1 == null)
      {
        throw new ArgumentNullException("Conn1 is null");
      }

      if (conn2 == null)
      {
        throw new ArgumentNullException("Conn2 is null");
      }

      neighbour1 = conn1.neighbour();
      if (neighbour1 == null)
      {
        swapped = false;
      }
      else
      {
        neighbour2 = conn2.neighbour();
        if (neighbour2 == null)
        {
          swapped = false;
        }
        else
        {
          ownerElement = new CRevElement(conn1.owner);
          ownerElement.disconnect();
          ownerElement.rotate(conn2, neighbour1, conn1, neighbour2);
          using (CRevElement neighbourElement1 = new CRevElement(neighbour1.owner))
          {
            using (CRevElement neighbourElement2 = new CRevElement(neighbour2.owner))
            {
              if (neighbourElement1.isCurve() && neighbourElement2.isCurve())
              {
                conn2.moveTo(neighbour1.connector.Origin);
                line1 = Autodesk.Revit.DB.Line.CreateUnbound(neighbour2.connector.Origin, neighbour2.direction);
                if (line1 != null)
                {
                  intersectionResult1 = line1.Project(conn1.connector.Origin);
                  if (intersectionResult1 != null)
                  {
                    conn1.moveTo(intersectionResult1.XYZPoint);
                  }
                }

                neighbour1.moveNextTo(conn2.connector.Origin);
                neighbour2.moveNextTo(conn1.connector.Origin);
              }
              else
              {
                conn2.moveTo(neighbour1.connector.Origin);
                neighbour2.moveTo(conn1.connector.Origin);
                if (neighbourElement2.isCurve())
                {
                  farConnector = neighbourElement2.endConnectors.farthestConnector(neighbour1.connector.Origin);
                  if ((bool)farConnector)
                  {
                    line = Autodesk.Revit.DB.Line.CreateUnbound(conn1.connector.Origin, conn1.direction);
                    if (line != null)
                    {
                      intersectionResult = line.Project(farConnector.connector.Origin);
                      if (intersectionResult != null)
                      {
                        farConnector.moveTo(intersectionResult.XYZPoint);
                      }
                    }
                  }
                }
              }

              conn1.connector.ConnectTo(neighbour2.connector);
              conn2.connector.ConnectTo(neighbour1.connector);
              swapped = true;
            }
          }
        }
      }

      return swapped;
    }

    /// <summary>
    /// Returns false with an empty flangeType unless this is a duct fitting. Null connector sets
    /// are computed here. The first main connector, or any main connector of a tap, reads 2339, and
    /// other main connectors read 2340. The first branch connector reads 2341, and other branch
    /// connectors read 2342. A connector in neither set, or an empty value, gives false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
    public override bool getFlangeType(CRevConnectorSet mainConns, CRevConnectorSet branchConns, CRevConnector connector, ref string flangeType)
    {
      flangeType = string.Empty;
      bool found;
      if (!this.isFitting() || !this.isDuctPart())
      {
        found = false;
        return found;
      }

      if (mainConns == null)
      {
        mainConns = this.mainConnectorsAndPrimarySorting();
      }

      if (branchConns == null)
      {
        branchConns = this.branchConnectors();
      }

      if (mainConns.contains(connector))
      {
        if (mainConns.connectorAt(0).equals(connector) || this.isTap())
        {
          base.Parameters.tryGetValue((CSharedParamId)2339, ref flangeType);
        }
        else
        {
          base.Parameters.tryGetValue((CSharedParamId)2340, ref flangeType);
        }
      }
      else if (branchConns.contains(connector))
      {
        if (branchConns.connectorAt(0).equals(connector))
        {
          base.Parameters.tryGetValue((CSharedParamId)2341, ref flangeType);
        }
        else
        {
          base.Parameters.tryGetValue((CSharedParamId)2342, ref flangeType);
        }
      }

      if (string.IsNullOrEmpty(flangeType))
      {
        GC.KeepAlive(this);
        found = false;
      }
      else
      {
        found = true;
      }

      return found;
    }

    private void destruct()
    {
    }

    /// <summary>
    /// Always returns true after the base initialisation. m_unknownFamily is cleared on every call.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
    protected override bool init()
    {
      base.init();
      this.m_unknownFamily = false;
      this.initOk = true;
      bool flag = this.initOk;
      return flag;
    }

    /// <summary>
    /// On the disposing path, destruct runs first and base disposal sits in finally, so the base is
    /// disposed even if destruct throws.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool A_0)
    {
      if (!A_0)
      {
        base.Dispose(false);
      }
      else
      {
        try
        {
          this.destruct();
        }
        finally
        {
          base.Dispose(true);
        }
      }
    }
  }
}
