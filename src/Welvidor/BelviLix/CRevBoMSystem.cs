/*
 * Managed, XML-serializable copy of one bill-of-materials system entry. fromNative fills it by
 * calling each getter on a native MrvBOM.CSystem, and the properties only wrap fields mapped to
 * XML attributes.
 */
using System;
using System.Xml.Serialization;

namespace Welvidor.BelviLix
{
  public class CRevBoMSystem
  {
    private string m_Id;
    private string m_Name;
    private int m_Type;
    private string m_Code;
    private bool m_IsUndefined;

    public CRevBoMSystem()
    {
    }

    [XmlAttribute(AttributeName = "Id")]
    public string id
    {
      get => m_Id;
      set => m_Id = value;
    }

    [XmlAttribute(AttributeName = "Name")]
    public string name
    {
      get => m_Name;
      set => m_Name = value;
    }

    [XmlAttribute(AttributeName = "Type")]
    public int type
    {
      get => m_Type;
      set => m_Type = value;
    }

    [XmlAttribute(AttributeName = "Code")]
    public string code
    {
      get => m_Code;
      set => m_Code = value;
    }

    [XmlAttribute(AttributeName = "IsUndefined")]
    public bool isUndefined
    {
      get => m_IsUndefined;
      set => m_IsUndefined = value;
    }

    /// <summary>
    /// The pointer must be valid and non-null, since system[0] dereferences it without a check;
    /// text values become new managed strings and the native type is stored as its integer value.
    /// </summary>
    public static unsafe CRevBoMSystem fromNative(MrvBOM.CSystem* system)
    {
      CRevBoMSystem returnValue = null;

      returnValue = new CRevBoMSystem();
      returnValue.id = new string(system[0].get_id());
      returnValue.name = new string(system[0].get_name());
      returnValue.type = (int) system[0].get_type();
      returnValue.code = new string(system[0].get_code());
      returnValue.isUndefined = system[0].get_resourceSystemIsUndefined();

      return returnValue;
    }
  }
}
