/*
 * Holds the state recorded for a product element whose type is being changed: the element object,
 * its 64-bit id taken at construction, the connector neighbour pairs to disconnect, and an
 * ObjectId.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Interop.Calculation
{
  public class CRevChangeComponentTypeData
  {
    private CRevProductElement m_oldElem;
    private CRevConnectorsNeighboursMapping m_disconnectPairs;
    private long m_oldId;
    /// <summary>
    /// The constructor does not set this field, so it holds the default ObjectId value until
    /// assigned.
    /// </summary>
    private ObjectId m_oldObjId;

    public CRevChangeComponentTypeData(CRevProductElement changedElem)
    {
      this.oldElem = changedElem;
      this.oldId = changedElem.Id64;
      // Stays null until a caller fills in the connector pairs, so readers must check for null.
      this.disconnectPairs = (CRevConnectorsNeighboursMapping) null;
    }

    public CRevProductElement oldElem
    {
      get => this.m_oldElem;
      set => this.m_oldElem = value;
    }

    public CRevConnectorsNeighboursMapping disconnectPairs
    {
      get => this.m_disconnectPairs;
      set => this.m_disconnectPairs = value;
    }

    public long oldId
    {
      get => this.m_oldId;
      set => this.m_oldId = value;
    }

    public ObjectId oldObjId
    {
      get => this.m_oldObjId;
      set => this.m_oldObjId = value;
    }
  }
}
