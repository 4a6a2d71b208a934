/*
 * Plain data holders for three kinds of viewpoint markup: a line between two points, a clipping
 * plane given by a location and a direction, and a placed bitmap. The BCF reader fills them from
 * viewpoint XML and the writer turns them back into XML. Each class keeps its values in protected
 * fields behind get/set properties. Each also has an isValid check that reports whether the values
 * needed to place the shape are present. The reader leaves a point null when its XML element is
 * missing, so callers can use isValid to skip incomplete entries.
 */
using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.BCF
{
  public class CBcfvLine
  {
    protected XYZ m_startPoint = null;
    protected XYZ m_endPoint = null;
    public XYZ startPoint
    {
      get
      {
        return m_startPoint;
      }
      set
      {
        m_startPoint = value;
      }
    }

    public XYZ endPoint
    {
      get
      {
        return m_endPoint;
      }
      set
      {
        m_endPoint = value;
      }
    }

    /// <summary>
    /// Returns false if either end is null. The reader leaves an end null when the StartPoint or
    /// EndPoint element is missing, so a line read with only one end fails here.
    /// </summary>
    public bool isValid()
    {
      if (startPoint == null)
        return false;
      if (endPoint == null)
        return false;

      return true;
    }

  }

  public class CBcfvClippingPlane
  {
    protected XYZ m_location = null;
    protected XYZ m_direction = null;


    public XYZ location
    {
      get
      {
        return m_location;
      }
      set
      {
        m_location = value;
      }
    }

    public XYZ direction
    {
      get
      {
        return m_direction;
      }
      set
      {
        m_direction = value;
      }
    }

    /// <summary>
    /// Returns false if either vector is null. A Location or Direction element that exists but
    /// lacks X, Y or Z still passes, because the reader reads each missing coordinate as 0.0.
    /// </summary>
    public bool isValid()
    {
      if (location == null)
        return false;
      if (direction == null)
        return false;

      return true;
    }
  }

  public class CBcfvBitmap
  {
    public enum BitmapFormat
    {
      Unknown,
      Png,
      Jpg
    };

    /// <summary>
    /// The reader assigns Unknown to any Bitmap text other than JPG or PNG, for example "jpeg" or
    /// an empty string, and isValid rejects Unknown.
    /// </summary>
    protected BitmapFormat m_format = BitmapFormat.Unknown;
    protected string m_reference = null;
    protected XYZ m_location = null;
    protected XYZ m_normal = null;
    protected XYZ m_upVector = null;
    /// <summary>
    /// isValid does not check this, so a bitmap that keeps the default 0.0 (or whose Height element
    /// was missing when read) still counts as valid.
    /// </summary>
    protected double m_height = 0.0;

    public BitmapFormat format
    {
      get
      {
        return m_format;
      }
      set
      {
        m_format = value;
      }
    }
    public string reference
    {
      get
      {
        return m_reference;
      }
      set
      {
        m_reference = value;
      }
    }
    public XYZ location
    {
      get
      {
        return m_location;
      }
      set
      {
        m_location = value;
      }
    }

    public XYZ normal
    {
      get
      {
        return m_normal;
      }
      set
      {
        m_normal = value;
      }
    }
    public XYZ upVector
    {
      get
      {
        return m_upVector;
      }
      set
      {
        m_upVector = value;
      }
    }

    public double height
    {
      get
      {
        return m_height;
      }
      set
      {
        m_height = value;
      }
    }

    /// <summary>
    /// Checks run in this order: format, reference (null and empty both fail), location, normal and
    /// upVector. The first field that is not set makes the result false.
    /// </summary>
    public bool isValid()
    {
      if (format == BitmapFormat.Unknown)
        return false;
      if (String.IsNullOrEmpty(reference))
      {
        GC.KeepAlive(this);
        return false;
      }
      if (location == null)
        return false;
      if (normal == null)
        return false;
      if (upVector == null)
        return false;

      return true;
    }
  }
}
