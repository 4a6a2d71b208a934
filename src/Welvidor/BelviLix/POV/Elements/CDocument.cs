/*
 * Pairs a Revit document with a name and an optional transform; all three are set once at
 * construction and then exposed read-only.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.POV.Elements
{
  // Document and transform into coordinates of GUI document.
  internal class CDocument
  {
    protected Document m_document;
    protected string m_name;
    protected Transform m_transform;    // null if not used

    public CDocument(Document doc, string name, Transform transform)
    {
      m_document = doc;
      m_name = name;
      m_transform = transform;
    }

    /// <summary>
    /// Leaves the transform null, so CElement.getGeometry uses the element geometry without moving
    /// it.
    /// </summary>
    public CDocument(Document doc, string name)
    {
      m_document = doc;
      m_name = name;
      m_transform = null;
    }

    public Document document
    {
      get
      {
        Document returnValue = m_document;
        return returnValue;
      }
    }

    public string name
    {
      get
      {
        string returnValue = m_name;
        return returnValue;
      }
    }

    public Transform transform
    {
      get
      {
        Transform returnValue = m_transform;
        return returnValue;
      }
    }

  }  // class CDocument

}  // namespace Welvidor.BelviLix.POV.Elements
