/*
 * Checks the description data attached to Revit product items against a tree of descriptions, and
 * writes descriptions into element parameters. The type-level and instance-level item classes each
 * hold missing and conflict flags. Their validate override hands off to the shared static
 * validateTree, which walks children first and then looks up the item's own code in the tree with
 * findByCode. CRevDescription is an XML-serializable node holding a code, a short text, a long
 * text and child nodes. Equality is decided by CompareTo on the trimmed text fields. The protected
 * validate checks the tree for duplicate child codes and for child codes that do not start with
 * their parent's code.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using System.Xml;
using RevitDB = Autodesk.Revit.DB;
using RevitAPIUI = Autodesk.Revit.UI;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Electrical;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Project item for a Revit element type whose BIM data is a CRevDescription; validateTree sets
    /// its two flags.
    /// </summary>
    public class CRevDescProjectProductItem : CRevProjectProductItem, IRevDescProjectItem
    {
        bool m_desriptionMissing = false;
        bool m_desriptionConflict = false;

        /// <summary>
        /// The name becomes family name + "/" + symbol name only when the type is a FamilySymbol;
        /// other element types keep the name the base constructor gave them. If the try block
        /// throws, endThisProc stays false and the finally disposes the base before the exception
        /// propagates.
        /// </summary>
        public CRevDescProjectProductItem(RevitDB.ElementType type) : base(type)
        {
            RevitDB.FamilySymbol elem = null;
            bool endThisProc = false;

            try 
            { 
                elem = (type as RevitDB.FamilySymbol);
                if (elem != null)
                    m_name = elem.Family.Name + "/" + elem.Name;
                GC.KeepAlive(this);
                endThisProc = true;
            }
            finally
            {
                if (!endThisProc)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// validateTree sets this when the database has at least one child entry but none with this
        /// item's code; it resets the flag to false at the start of every check.
        /// </summary>
        public virtual bool desriptionMissing
        {
            get
            {
                bool t;
                t = m_desriptionMissing;
                return t;
            }
            set
            {
                m_desriptionMissing = value;
            }
        }
        /// <summary>
        /// validateTree sets this when the database holds an entry with exactly this item's code
        /// but CompareTo finds a difference in the trimmed short or long text.
        /// </summary>
        public virtual bool desriptionConflict
        {
            get
            {
                bool t;
                t = m_desriptionConflict;
                return t;
            }
            set
            {
                m_desriptionConflict = value;
            }
        }
        /// <summary>
        /// Returns null, not an empty list, when param is not a CRevDescription; otherwise returns
        /// the flagged items of this subtree.
        /// </summary>
        public override List<IRevBimItem> validate(Object param)
        {
            CRevDescription dbDesription = null;

            dbDesription = param as CRevDescription;
            if (dbDesription != null)
                return CRevDescProjectProductItem.validateTree(this, dbDesription);
            else
                return null;
        }
        /// <summary>
        /// Walks depth-first: each child runs its own validate override with the same dbRoot, so
        /// children's errors come before the parent's in the returned list.
        /// </summary>
        public static List<IRevBimItem> validateTree(CRevProjectItem pi, CRevDescription dbRoot)
        {
            List<IRevBimItem> error = null;
            IRevDescProjectItem item = null;
            CRevDescription prjDescription = null;
            CRevDescription dbDescription = null;
            CRevProjectItem iPrj = null;

            item = null;
            prjDescription = null;
            dbDescription = null;
            error = new List<IRevBimItem>();
            foreach (CRevProjectItem iPrj_loopVariable in pi.children)
            {
                iPrj = iPrj_loopVariable;
                error.AddRange(iPrj.validate(dbRoot));
            }
            // Only product items that carry BIM data are checked themselves; other items only pass
            // on their children's errors. The casts below need pi to implement IRevDescProjectItem
            // and bimData to be a CRevDescription, or an InvalidCastException is thrown.
            if (pi.isProduct && pi.hasBimData)
            {
                item = (IRevDescProjectItem)pi;
                item.desriptionMissing = false;
                item.desriptionConflict = false;
                prjDescription = (CRevDescription)pi.bimData;
                // findByCode matches on exact code equality and searches the root itself as well
                // as every nested child.
                dbDescription = dbRoot.findByCode(prjDescription.m_code);
                if (dbDescription != null)
                {
                    // The codes already match exactly, so a conflict can only come from the
                    // trimmed short or long text. For example, project ("A1", "Door ", "") against
                    // database ("A1", "Door", "") compares equal and is no conflict.
                    item.desriptionConflict = (prjDescription.op_Inequality(dbDescription));
                }
                else if (dbRoot.m_descriptions.Count > 0)
                    item.desriptionMissing = true;
                if (item.desriptionConflict || item.desriptionMissing)
                    error.Add(pi);
            }
            return error;
        }
    }

    /// <summary>
    /// Instance-level counterpart of CRevDescProjectProductItem; it validates through the same
    /// validateTree.
    /// </summary>
    public class CRevDescProjectProductInstanceItem : CRevProjectProductInstanceItem, IRevDescProjectItem
    {
        bool m_desriptionMissing = false;
        bool m_desriptionConflict = false;

        public CRevDescProjectProductInstanceItem(RevitDB.ElementType type, CRevDetailedElement instance, string name)
            : base(type, instance, name)
        {
        }

        public virtual bool desriptionMissing
        {
            get
            {
                bool t;
                t = m_desriptionMissing;
                return t;
            }
            set
            {
                m_desriptionMissing = value;
            }
        }
        public virtual bool desriptionConflict
        {
            get
            {
                bool t;
                t = m_desriptionConflict;
                return t;
            }
            set
            {
                m_desriptionConflict = value;
            }
        }
        public override List<IRevBimItem> validate(Object param)
        {
            CRevDescription dbDescription = null;

            dbDescription = param as CRevDescription;
            if (dbDescription != null)
                return CRevDescProjectProductItem.validateTree(this, dbDescription);
            else
                return null;
        }
        /// <summary>
        /// Lists the conduit, cable tray, pipe and duct categories, including their fittings and
        /// flex curves. applyToElement writes descriptions of elements in these categories into the
        /// instance parameters instead of the type parameters.
        /// </summary>
        public static bool isInstanceCategory(RevitDB.BuiltInCategory categoryId)
        {
            switch (categoryId)
            {
                case RevitDB.BuiltInCategory.OST_Conduit:
                case RevitDB.BuiltInCategory.OST_CableTray:
                case RevitDB.BuiltInCategory.OST_ConduitFitting:
                case RevitDB.BuiltInCategory.OST_CableTrayFitting:
                case RevitDB.BuiltInCategory.OST_FlexPipeCurves:
                case RevitDB.BuiltInCategory.OST_PipeFitting:
                case RevitDB.BuiltInCategory.OST_PipeCurves:
                case RevitDB.BuiltInCategory.OST_FlexDuctCurves:
                case RevitDB.BuiltInCategory.OST_DuctFitting:
                case RevitDB.BuiltInCategory.OST_DuctCurves:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Serialized as a DescriptionTool element with Code as an attribute; child nodes appear as
    /// repeated Description elements.
    /// </summary>
    [XmlRoot(ElementName = "DescriptionTool")]
    public class CRevDescription : IRevBimData
    {
        [XmlAttribute(AttributeName = "Code")]
        public string m_code;

        [XmlElement(ElementName = "ShortText")]
        public string m_shortText;

        [XmlElement("LongText")]
        public string m_longText;

        /// <summary>
        /// Child nodes form a tree in which each child's code is expected to begin with its
        /// parent's code; see validate.
        /// </summary>
        [XmlElement("Description", IsNullable = false)]
        public List<CRevDescription> m_descriptions;

        public CRevDescription(string code, string shortText, string longText)
        {
            m_code = code;
            m_shortText = shortText;
            m_longText = longText;
            m_descriptions = new List<CRevDescription>();
        }
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; this one sets all texts to empty
        /// and starts an empty child list.
        /// </summary>
        public CRevDescription()
        {
            reset();
        }
        /// <summary>
        /// These are plain methods, not operators. A null argument makes op_Equality false and
        /// op_Inequality true. Child lists are ignored, and null compares equal to empty.
        /// </summary>
        public bool op_Equality(CRevDescription otherDsc)
        {
            bool t;
            if ((Object)otherDsc == null)
                t = false;
            else
                t = (CompareTo(otherDsc) == 0);
            return t;
        }
        public bool op_Inequality(CRevDescription otherDsc)
        {
            return !op_Equality(otherDsc);
        }
        public string code
        {
            get
            {
                string t = m_code;
                return t;
            }
        }
        public string shortText
        {
            get
            {
                string t;
                t = m_shortText;
                return t;
            }
        }
        public string longText
        {
            get
            {
                string t = m_longText;
                return t;
            }
        }
        public List<CRevDescription> descriptions
        {
            get
            {
                List<CRevDescription> t;
                t = m_descriptions;
                return t;
            }
            set
            {
                m_descriptions = value;
            }
        }
        /// <summary>
        /// Reads a field by its name string; any other id returns null.
        /// </summary>
        public virtual Object get_Item(string id)
        {
            Object t;
            if (id == "code")
            {
                GC.KeepAlive(this);
                t = code;
            }
            else if (id == "shortText")
            {
                GC.KeepAlive(this);
                t = shortText;
            }
            else if (id == "longText")
            {
                GC.KeepAlive(this);
                t = longText;
            }
            else
            {
                t = null;
            }
            return t;
        }
        /// <summary>
        /// Unknown ids are ignored. For a known id a null val throws NullReferenceException,
        /// because ToString is called on it.
        /// </summary>
        public virtual void set_Item(string id, Object val)
        {
            if (id == "code")
                m_code = val.ToString();
            if (id == "shortText")
                m_shortText = val.ToString();
            if (id == "longText")
                m_longText = val.ToString();
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Read-only indexer that appears under the name valueByString in metadata and delegates to
        /// get_Item.
        /// </summary>
        [IndexerName("valueByString")]
        public virtual System.Object this[string value]
        {
            get
            {
                object t;
                t = get_Item(value);
                return t;
            }
        }
        /// <summary>
        /// True only when the named field is neither null nor empty; unknown ids give false.
        /// </summary>
        public virtual bool get_hasValue(string id)
        {
            bool t;
            if (id == "code")
            {
                bool hasValue = (!string.IsNullOrEmpty(m_code)); 
                GC.KeepAlive(this);
                t = hasValue;
            }
            else if (id == "shortText")
            {
                bool hasValue = (!string.IsNullOrEmpty(m_shortText));
                GC.KeepAlive(this);
                t = hasValue;
            }
            else if (id == "longText")
            {
                bool hasValue = (!string.IsNullOrEmpty(m_longText));
                GC.KeepAlive(this);
                t = hasValue;
            }
            else
            {
                GC.KeepAlive(this);
                t = false;
            }
            return t;
        }
        /// <summary>
        /// Only the code decides emptiness; a node with texts but no code still counts as empty.
        /// </summary>
        public virtual bool isEmpty
        {
            get
            {
                bool t;
                bool isEmpty = (string.IsNullOrEmpty(this.code));
                GC.KeepAlive(this);
                t = isEmpty;
                return t;
            }
        }
        /// <summary>
        /// Writes code, short text and long text into three shared parameters of elem. result is
        /// true only if all three setValue calls succeed; the non-short-circuit &amp;= still runs
        /// the later calls after a failure. elem.Category must not be null.
        /// </summary>
        public virtual bool applyToElement(RevitDB.Element elem)
        {
            bool result;
            CElementParameters elemParams = null;
            result = false;
            bool endThisProc = false;

            elemParams = new CElementParameters(elem);
            try
            { 
                // Chooses the parameter set from the element's category through
                // isInstanceCategory.
                if (!CRevDescProjectProductInstanceItem.isInstanceCategory(Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(elem.Category.Id)))
                {
                    result = elemParams.setValue<String>(CSharedParamId.SharedParamDescriptionCode, code);
                    result &= elemParams.setValue<String>(CSharedParamId.SharedParamDescriptionShortText, shortText);
                    result &= elemParams.setValue<String>(CSharedParamId.SharedParamDescriptionLongText, longText);
                }
                else
                {
                    result = elemParams.setValue<String>(CSharedParamId.SharedParamInstanceDescriptionCode, code);
                    result &= elemParams.setValue<String>(CSharedParamId.SharedParamInstanceDescriptionShortText, shortText);
                    result &= elemParams.setValue<String>(CSharedParamId.SharedParamInstanceDescriptionLongText, longText);
                }
                GC.KeepAlive(this);
                endThisProc = true;
            }
            finally
            {
                // On an exception the finally disposes elemParams; on the normal path the finally
                // skips disposal and the line after the block disposes it, so each path disposes
                // it once.
                if (!endThisProc)
                {
                    elemParams.Dispose();
                }
            }
            elemParams.Dispose();
            return result;
        }
        public virtual void setValue(string id, Object val)
        {
            set_Item(id, val);
        }
        /// <summary>
        /// Compares code, then short text, then long text, each trimmed with null treated as empty,
        /// and returns the first non-zero result. String.Compare here is culture-sensitive and
        /// case-sensitive. For example, "A1" against " A1 " gives 0, so the short texts decide. obj
        /// must be a CRevDescription, or the cast throws.
        /// </summary>
        public virtual int CompareTo(Object obj)
        {
            int retVal = 0;
            CRevDescription otherDsc = null;

            string thisString;
            string otherString = null;
            otherString = null;

            otherDsc = (CRevDescription)obj;
            retVal = 0;
            thisString = (string.IsNullOrEmpty(code) ? "" : code.Trim());
            otherString = (string.IsNullOrEmpty(otherDsc.m_code) ? "" : otherDsc.m_code.Trim());
            retVal = String.Compare(thisString, otherString);
            if (retVal != 0)
            {
                GC.KeepAlive(this);
                return retVal;
            }
            thisString = (string.IsNullOrEmpty(shortText) ? "" : shortText.Trim());
            otherString = (string.IsNullOrEmpty(otherDsc.m_shortText) ? "" : otherDsc.m_shortText.Trim());
            retVal = String.Compare(thisString, otherString);
            if (retVal != 0)
            {
                GC.KeepAlive(this);
                return retVal;
            }
            thisString = (string.IsNullOrEmpty(longText) ? "" : longText.Trim());
            otherString = (string.IsNullOrEmpty(otherDsc.m_longText) ? "" : otherDsc.m_longText.Trim());
            retVal = String.Compare(thisString, otherString);
            GC.KeepAlive(this);
            return retVal;
        }
        /// <summary>
        /// Pre-order depth-first search using exact, untrimmed, case-sensitive comparison; the
        /// first match in list order wins.
        /// </summary>
        public CRevDescription findByCode(string code)
        {
            CRevDescription retVal = null;
            CRevDescription dsc = null;

            retVal = null;
            if (this.m_code == code)
            {
                GC.KeepAlive(this);
                return this;
            }
            foreach (CRevDescription dsc_loopVariable in descriptions)
            {
                dsc = dsc_loopVariable;
                retVal = dsc.findByCode(code);
                if (retVal != null)
                {
                    GC.KeepAlive(this);
                    return retVal;
                }
            }
            return null;
        }
        public void reset()
        {
            m_code = string.Empty;
            m_shortText = string.Empty;
            m_longText = string.Empty;
            m_descriptions = new List<CRevDescription>();
        }
        /// <summary>
        /// Counts matching descendants at every depth, not this node itself.
        /// </summary>
        protected int descriptionCountByCode(string code)
        {
            int retVal;
            CRevDescription desc = null;

            desc = null;
            retVal = 0;
            foreach (CRevDescription desc_loopVariable in m_descriptions)
            {
                desc = desc_loopVariable;
                if (((Object)desc.descriptions != null) && (desc.descriptions.Count > 0))
                    retVal += desc.descriptionCountByCode(code);
                if (desc.m_code == code)
                    retVal++;
            }
            GC.KeepAlive(this);
            return retVal;
        }
        /// <summary>
        /// Checks each child code once, using the shared validated list. A code fails if it appears
        /// more than once anywhere under root, or if it does not begin with this node's code. For
        /// example, parent "A1" accepts child "A12", since IndexOf returns 0, and rejects "B1".
        /// </summary>
        protected bool validate(CRevDescription root, ref string error, List<string> validated)
        {
            CRevDescription dsc = null;
            
            dsc = null;
            foreach (CRevDescription dsc_loopVariable in m_descriptions)
            {
                dsc = dsc_loopVariable;
                if (!validated.Contains(dsc.m_code))
                {
                    if (root.descriptionCountByCode(dsc.m_code) > 1)
                    {
                        error = CRevString.localStr(32038, "Duplicated occurrences of the code found") + "\n\n";
                        error = error + "\"" + dsc.m_code + "\"";
                        GC.KeepAlive(this);
                        return false;
                    }
                    // A null parent code skips the prefix check, so top-level codes are only
                    // checked for duplicates.
                    if (this.m_code != null)
                    {
                        if (dsc.m_code.IndexOf(m_code) != 0)
                        {
                            error = CRevString.localStr(32040, "Database has code in invalid format") + "\n\n";
                            error = error + "\"" + dsc.m_code + "\"";
                            GC.KeepAlive(this);
                            return false;
                        }
                    }
                    validated.Add(dsc.m_code);
                }
                // Recursion into grandchildren happens even when the child's own code was
                // validated earlier; the first failure stops the whole walk and keeps its message
                // in error.
                if (((Object)dsc.m_descriptions != null) && (dsc.m_descriptions.Count > 0))
                {
                    if (!dsc.validate(root, ref error, validated))
                    {
                        GC.KeepAlive(this);
                        return false;
                    }
                }
            }
            // On success error is cleared; every nested call that succeeds also clears it.
            error = "";
            GC.KeepAlive(this);
            return true;
        }
    }
}
