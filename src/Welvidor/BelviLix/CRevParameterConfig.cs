/*
 * Defines an XML-serializable parameter configuration: a named entry with a string id, the id of
 * the parameter it computes, a list of items combined to compute it, and a list of category and
 * part-class targets it applies to. Identity rests on the id alone. Constructors assign a new GUID
 * unless given a non-empty id, the setter ignores empty values, and Equals and GetHashCode both
 * use the id. The constantItems and formulaItems views filter the item list by item kind on every
 * read. Clone copies the name, the target and both lists, but the copy gets a fresh id.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Xml.Serialization;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Class representing one configuration (used to calculate a target parameter value)
    /// </summary>
    public class CRevParameterConfig : IEquatable<CRevParameterConfig>, ICloneable
    {
        #region private members
        /// <summary>
        /// Never empty once constructed: every constructor either assigns a GUID or keeps a
        /// non-empty id, and the id setter drops empty input.
        /// </summary>
        protected string m_id;
        protected string m_name;
        protected string m_targetId;
        protected System.Collections.Generic.List<CRevParameterConfigItem> m_items;
        protected List<CRevParameterConfigTarget> m_targets;
        #endregion // private members

        #region public constructors
        public CRevParameterConfig(string name)
        {
            Guid g = Guid.NewGuid();
            m_id = g.ToString();
            this.name = name;

            // Set default empty collections
            items = new List<CRevParameterConfigItem>();
            targets = new List<CRevParameterConfigTarget>();
        }

        /// <summary>
        /// A null or empty id is replaced with a fresh GUID string; any other id is stored as
        /// given, with no format check.
        /// </summary>
        public CRevParameterConfig(string id, string name)
        {
            // if we didn't get an id
            // set a default 'unknown' value
            if (string.IsNullOrEmpty(id))
            {
                Guid g = Guid.NewGuid();
                m_id = g.ToString();
            }
            else
            {
                m_id = id;
            }

            this.name = name;


            // Set default empty collections
            items = new List<CRevParameterConfigItem>();
            targets = new List<CRevParameterConfigTarget>();
        }

        // For serialization
        public CRevParameterConfig()
	    { 
	        // Set a default string guid	    
       	    Guid g = Guid.NewGuid();
       	    // Assigned through the id setter, which accepts it because a GUID string is never
       	    // empty. The item and target lists are not created here and stay null until a
       	    // deserializer or caller sets them.
       	    id = g.ToString();
            GC.KeepAlive(this); // Nothing after this
        }
        #endregion // public constructors

        #region public interface
        /// <summary>
        /// Unique id of the parameter config
        /// </summary>
        [XmlAttribute(AttributeName = "Id")]
        public string id
        {
            get { return m_id; }
            // Null or empty values are ignored and the previous id is kept, so the id cannot be
            // cleared through this setter.
            set { if (!string.IsNullOrEmpty(value)) m_id = value; }
        }

        /// <summary>
        ///  Name used in UI
        /// </summary>
        [XmlAttribute(AttributeName = "Name")]
        public string name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        /// <summary>
        /// Target parameter
        /// </summary>
        [XmlAttribute(AttributeName = "TargetParameter")]
        public string targetId
        {
            get {
                return m_targetId; 
            }
            set {
                m_targetId = value; 
            }
        }
		
        /// <summary>
        /// List of items
        /// </summary>
        [XmlElement(ElementName = "Item", IsNullable = false)] //the items within the container are not nullable, but the container itself
        public List<CRevParameterConfigItem> items
        {
            get { return m_items; }
            set { m_items = value; }
        }

        /// <summary>
        /// Constant items only, read-only property
        /// </summary>
        public IList<CRevParameterConfigItem> constantItems
        {
            // Builds a new list on each read and returns null, not an empty list, when no item is
            // a constant; adding to the result does not change items.
            get
            {
                List<CRevParameterConfigItem> retval = null;
                foreach (CRevParameterConfigItem item in items)
                {
                    if (item.isConstant)
                    {
                        if (retval == null)
                            retval = new List<CRevParameterConfigItem>();
                        retval.Add(item);
                    }
                }
                GC.KeepAlive(this);
                return retval;
            }
        }
        /// <summary>
        /// Same filtering as constantItems but for formula items, and also null when none match.
        /// </summary>
        public IList<CRevParameterConfigItem> formulaItems
        {
            get
            {
                List<CRevParameterConfigItem> retval = null;
                foreach (CRevParameterConfigItem item in items)
                {
                    if (item.isFormula)
                    {
                        if (retval == null)
                            retval = new List<CRevParameterConfigItem>();
                        retval.Add(item);
                    }
                }
                GC.KeepAlive(this);
                return retval;
            }
        }

        /// <summary>
        /// List of targets
        /// </summary>
        [XmlElement(ElementName = "Target", IsNullable = false)]
        //the items within the container are not nullable, but the container itself
        public List<CRevParameterConfigTarget> targets
        {
            get { return m_targets; }
            set { m_targets = value; }
        }
       
        /// <summary>
        /// Equality operator override
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override bool Equals(Object other)
        {
            bool haveEqual = false;

            // If parameter is null return false.
            if (other == null)
                return false;

            // A non-config object is never equal; subclasses such as CRevParameterConfigItem pass
            // the cast and are also compared by id.
            CRevParameterConfig config = other as CRevParameterConfig;
            if (config == null)
                return false;
            else
                haveEqual = Equals(config);
            return haveEqual;
						
        }
        public virtual bool Equals(CRevParameterConfig other)
        {
            bool haveEqual = false;

            // If parameter is null return false.
            if (other == null)
                return false;

            try
            {
                // When both ids are empty this falls back to reference equality; otherwise the ids
                // must match ordinally, so "ab" and "AB" are different configs.
                if (string.IsNullOrEmpty(m_id) && string.IsNullOrEmpty(other.m_id))
                    return base.Equals(other);
                else
                    haveEqual = string.Equals(m_id, other.m_id, StringComparison.Ordinal);
            }
            finally
            {
                GC.KeepAlive(this);
            }
            return haveEqual;
        }

        /// <summary>
        /// Returns hashcode of the class
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            try
            {
                // Follows the same rule as Equals, so equal configs hash alike; changing the id of
                // a config that is held in a hash set or used as a dictionary key makes it
                // unreachable there.
                if(string.IsNullOrEmpty(m_id))
                    return base.GetHashCode();
                else
                    return m_id.GetHashCode();
            }
            finally
            {
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Clone operator
        /// </summary>
        /// <returns></returns>
        public virtual Object Clone()
        {
            CRevParameterConfig other = null;
            // The name-only constructor assigns a new GUID, so the clone does not compare Equal to
            // this config.
            other= new CRevParameterConfig(m_name);
            other.targetId = m_targetId;
            // The new lists hold the same item and target objects, so only adding or removing
            // entries is independent; editing an item affects both configs. A null list here makes
            // the List constructor throw.
            other.items = new List<CRevParameterConfigItem>(m_items);
            other.targets = new List<CRevParameterConfigTarget>(m_targets);

            try
            {
                return other;
            }
            finally
            {
                GC.KeepAlive(this);
            }

		}
        #endregion // public interface
    }

    /// <summary>
    /// Identifies the elements a configuration applies to by a category id, held as a 64-bit value,
    /// and a part class number.
    /// </summary>
    public class CRevParameterConfigTarget
    {
        #region private members
        protected Int64 m_category;
        protected Int32 m_partClass;
        #endregion // private members

        #region public constructors
        public CRevParameterConfigTarget(Int64 category, Int32 partClass)
        {
            this.category = category;
            this.partClass = partClass;
        }

        // For serialization
        public CRevParameterConfigTarget()
        {
            // Defaults used when deserialization supplies no Category or PartClass attribute.
            category = -1;
            partClass = 0;
        }
        #endregion // public constructors

        #region public interface
        /// <summary>
        /// Target element category
        /// </summary>
        [XmlAttribute(AttributeName = "Category")]
        public Int64 category
        {
            get { return m_category; }
            set { m_category = value; }
        }
       
        /// <summary>
        /// Target element part class
        /// </summary>
        [XmlAttribute(AttributeName = "PartClass")]
        public Int32 partClass
        {
            get { return m_partClass; }
            set { m_partClass = value; }
        }

		public CRevParameterConfigTarget asRfaCategoryTarget()
        {
			 // Casts the stored category to BuiltInCategory, maps it with
			 // CRevUtil.getRfaCategoryId, and returns a new target with the mapped id cast to
			 // Int32 and the same part class; this target is not modified.
			 CQpd.rfaCategoryId lCategory = CRevUtil.getRfaCategoryId((BuiltInCategory)category);
			 return new CRevParameterConfigTarget((Int32)lCategory, partClass);
		}

        public override string ToString()
        {
            try
            {
                // Category and part class joined by a bar, e.g. 42 and 3 give "42|3".
                return string.Format("{0}|{1}", category, partClass);
            }
            finally
            {
                GC.KeepAlive(this);
            }
        }

        #endregion // public interface
    }
}
