/*
 * Abstract base for the places products come from: a document's project or its dataset. Subclasses
 * supply the native project pointer and whether the source is read-only, and they set name in
 * their constructors. isDatasetSource and isProjectSource identify the kind of source by comparing
 * that name with the localized labels, so a source renamed to anything else reports false for
 * both. hasProducts queries the subclass's project for a part class.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interfaces;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix;

public abstract partial class CRevProductSource : IRevProductSource
{
    /// <summary>
    /// Holds the product family currently chosen in this source. It is set and read only through
    /// activeProduct.
    /// </summary>
    private IRevProductFamily m_activeProduct;

    private string m_name;

    protected CRevDocument m_rdocument;

    public virtual IRevProductFamily activeProduct
    {
        get
        {
            IRevProductFamily result = m_activeProduct;
            return result;
        }

        set
        {
            m_activeProduct = value;
        }
    }

    public abstract bool @readonly
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get;
    }

    public abstract unsafe CMrvProject* mrv { get; }

    public virtual string name
    {
        get
        {
            string result = m_name;
            return result;
        }

        set
        {
            m_name = value;
        }
    }

    /// <summary>
    /// The label is localized, so the comparisons below work only while the name was taken from
    /// this same property.
    /// </summary>
    public static string datasetSourceName => CRevString.localStr(65002, "Dataset");

    public static string projectSourceName => CRevString.localStr(65004, "Project");

    public bool isDatasetSource
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            bool result;
            if (datasetSourceName == name)
            {
                GC.KeepAlive(this);
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }
    }

    public bool isProjectSource
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            bool result;
            if (projectSourceName == name)
            {
                GC.KeepAlive(this);
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual unsafe bool hasProducts(CQpd.partClassId partClassId)
    {
        bool result;
        // Uses whichever native project the subclass returns through mrv.
        bool flag = hasPartClassProducts(mrv, partClassId);
        GC.KeepAlive(this);
        result = flag;
        return result;
    }

    public CRevDocument document => m_rdocument;

    protected CRevProductSource(CRevDocument rDoc)
    {
        m_rdocument = rDoc;
        // The field is assigned before the check, but the constructor throws on null, so no
        // instance ever holds a null document.
        if (m_rdocument == null)
        {
            throw new ArgumentNullException("rDoc");
        }
    }
}
