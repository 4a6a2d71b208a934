/*
 * Bundles the inputs and results for creating one reducer between two connectors. It holds the
 * connector pair and a caller-supplied long id, all three set by the constructor. It also offers
 * settable slots for Revit family-instance creation data, a position, and the id of the created
 * reducer. Those slots stay null until assigned, and no property validates its value.
 */
namespace Welvidor.BelviLix
{
  using Autodesk.Revit.Creation;
  using Autodesk.Revit.DB;

  public class CRevReducerCreationData
  {
    private CRevConnector m_conn1;

    private CRevConnector m_conn2;

    /// <summary>
    /// Null until a caller records the element created from this data.
    /// </summary>
    private ElementId m_createdReducerId;

    private FamilyInstanceCreationData m_creationData;

    private XYZ m_pos;

    private long m_uniqueId;

    public CRevReducerCreationData(CRevConnector c1, CRevConnector c2, long uniqId)
    {
      this.conn1 = c1;
      this.conn2 = c2;
      this.uniqueId = uniqId;
    }

    public CRevConnector conn1
    {
      get
      {
        CRevConnector conn = this.m_conn1;
        return conn;
      }
      set
      {
        this.m_conn1 = value;
      }
    }

    public CRevConnector conn2
    {
      get
      {
        CRevConnector conn = this.m_conn2;
        return conn;
      }
      set
      {
        this.m_conn2 = value;
      }
    }

    public ElementId createdReducerId
    {
      get
      {
        ElementId reducerId = this.m_createdReducerId;
        return reducerId;
      }
      set
      {
        this.m_createdReducerId = value;
      }
    }

    public FamilyInstanceCreationData creationData
    {
      get
      {
        FamilyInstanceCreationData data = this.m_creationData;
        return data;
      }
      set
      {
        this.m_creationData = value;
      }
    }

    public XYZ pos
    {
      get
      {
        XYZ position = this.m_pos;
        return position;
      }
      set
      {
        this.m_pos = value;
      }
    }

    public long uniqueId
    {
      get
      {
        long id = this.m_uniqueId;
        return id;
      }
      set
      {
        this.m_uniqueId = value;
      }
    }
  }
}
