/*
 * Defines plain data objects that carry the choices made in external UI actions, such as a product
 * pick, a radiator size or valve selection, or a new system, from one part of the program to
 * another. CRevExternalUIAction is the common abstract base. CRevProductAction adds a part type
 * and a device type, and CRevProductListAction and CRevRadiatorSizeSelectionAction build on it,
 * while the valve and add-system actions derive from the base directly. Every property is a bare
 * get/set over its backing field, with no checks, defaults or events, so each value is exactly
 * what the last writer set.
 */
namespace Welvidor.BelviLix
{
  /// <summary>
  /// Abstract only so that it cannot be created on its own; it holds no state and its constructor
  /// does nothing.
  /// </summary>
  public abstract class CRevExternalUIAction
  {
    public CRevExternalUIAction()
    {
      return;
    }
  }
  
  /// <summary>
  /// Part type and device type are shared by the list and radiator size actions that derive from
  /// this class; they start as 0 and null until set.
  /// </summary>
  public class CRevProductAction : CRevExternalUIAction
  {
    int m_partType;
    string m_deviceType;
    
    public int partType
    {
      get { return this.m_partType; }
      set { this.m_partType = value; }
    }
    
    public string deviceType
    {
      get { return this.m_deviceType; }
      set { this.m_deviceType = value; }
    }
    
    public CRevProductAction()
    {
      return;
    }
  }
  
  /// <summary>
  /// The two flags and the id are independent; nothing here stops createNew and useActiveItem from
  /// both being true, so the code reading the action decides which one wins.
  /// </summary>
  public class CRevProductListAction : CRevProductAction
  {
    bool m_createNew;
    bool m_useActiveItem;
    string m_newId;
    
    public bool createNew
    {
      get { return this.m_createNew; }
      set { this.m_createNew = value; }
    }
    
    public bool useActiveItem
    {
      get { return this.m_useActiveItem; }
      set { this.m_useActiveItem = value; }
    }
    
    public string newId
    {
      get { return this.m_newId; }
      set { this.m_newId = value; }
    }
    
    public CRevProductListAction()
    {
      return;
    }
  }
  /// <summary>
  /// Has no constructor of its own and keeps no relation between its values: length may exceed
  /// max_length, and percent or numberOfRadiators may be zero or negative unless the code that
  /// fills it checks them.
  /// </summary>
  public class CRevRadiatorSizeSelectionAction : CRevProductAction
  {
    string m_productId;
    string m_productCode;
    string m_userCode;
    short m_length;
    short m_height;
    short m_maxLength;
    short m_maxHeight;
    double m_liquidInletT_C;
    double m_liquidOutletT_C;
    double m_designHeatingLoad_W;
    double m_requiredPower_W;
    short m_numberOfRadiators;
    double m_roomT_C;
    double m_heatCapacity_W;
    double m_percent;
    
    public string productId
    {
      get { return this.m_productId; }
      set { this.m_productId = value; }
    }

    public string productCode
    {
      get { return this.m_productCode; }
      set { this.m_productCode = value; }
    }
    
    public string userCode
    {
      get { return this.m_userCode; }
      set { this.m_userCode = value; }
    }

    public short length
    {
      get { return this.m_length; }
      set { this.m_length = value; }
    }

    public short height
    {
      get { return this.m_height; }
      set { this.m_height = value; }
    }

    public short max_length
    {
      get { return this.m_maxLength; }
      set { this.m_maxLength = value; }
    }
    
    public short max_height
    {
      get { return this.m_maxHeight; }
      set { this.m_maxHeight = value; }
    }

    public double liquidInletT_C
    {
      get { return this.m_liquidInletT_C; }
      set { this.m_liquidInletT_C = value; }
    }

    public double liquidOutletT_C
    {
      get { return this.m_liquidOutletT_C; }
      set { this.m_liquidOutletT_C = value; }
    }

    public double designHeatingLoad_W
    {
      get { return this.m_designHeatingLoad_W; }
      set { this.m_designHeatingLoad_W = value; }
    }

    public double requiredPower_W
    {
      get { return this.m_requiredPower_W; }
      set { this.m_requiredPower_W = value; }
    }

    public short numberOfRadiators
    {
      get { return this.m_numberOfRadiators; }
      set { this.m_numberOfRadiators = value; }
    }

    public double roomT_C
    {
      get { return this.m_roomT_C; }
      set { this.m_roomT_C = value; }
    }

    public double heatCapacity_W
    {
      get { return this.m_heatCapacity_W; }
      set { this.m_heatCapacity_W = value; }
    }

    public double percent
    {
      get { return this.m_percent; }
      set { this.m_percent = value; }
    }
  }
  /// <summary>
  /// Derives from the base class, not from CRevProductAction, so it carries no part or device type.
  /// The class is not IDisposable, so it only passes image references along and never disposes
  /// them.
  /// </summary>
  public class CRevRadiatorValveSelectionAction : CRevExternalUIAction
  {
    string m_supplyValveCode;
    System.Drawing.Image m_supplyValveImage;
    string m_returnValveCode;
    System.Drawing.Image m_returnValveImage;
    string m_supplyValveInstallationCode;
    string m_returnValveInstallationCode;
    
    public string supplyValveCode
    {
      get { return this.m_supplyValveCode; }
      set { this.m_supplyValveCode = value; }
    }

    public System.Drawing.Image supplyValveImage
    {
      get { return this.m_supplyValveImage; }
      set { this.m_supplyValveImage = value; }
    }

    public string returnValveCode
    {
      get { return this.m_returnValveCode; }
      set { this.m_returnValveCode = value; }
    }

    public System.Drawing.Image returnValveImage
    {
      get { return this.m_returnValveImage; }
      set { this.m_returnValveImage = value; }
    }

    public string supplyValveInstallationCode
    {
      get { return this.m_supplyValveInstallationCode; }
      set { this.m_supplyValveInstallationCode = value; }
    }
    
    public string returnValveInstallationCode
    {
      get { return this.m_returnValveInstallationCode; }
      set { this.m_returnValveInstallationCode = value; }
    }
  }
  /// <summary>
  /// Also derives straight from the base; the numbers default to 0 and the strings to null until
  /// set.
  /// </summary>
  public class CRevAddSystemAction : CRevExternalUIAction
  {
    long m_systemTypeId;
    string m_newSystemCode;
    string m_newSystemName;
    int m_systemTypeQpd;

    public long systemTypeId
    {
      get { return this.m_systemTypeId; }
      set { this.m_systemTypeId = value; }
    }

    public string newSystemCode
    {
      get { return this.m_newSystemCode; }
      set { this.m_newSystemCode = value; }
    }

    public string newSystemName
    {
      get { return this.m_newSystemName; }
      set { this.m_newSystemName = value; }
    }
    
    public int systemTypeQpd
    {
      get { return this.m_systemTypeQpd; }
      set { this.m_systemTypeQpd = value; }
    }
  }
}
