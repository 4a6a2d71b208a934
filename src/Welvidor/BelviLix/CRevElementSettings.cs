/*
 * Keeps a per-element set of string name/value settings and stores it on the Revit element as an
 * extensible-storage entity whose schema has one string-to-string map field. Construction requires
 * an element and immediately loads whatever map that element already carries into an in-memory
 * dictionary. Reads and writes then change only that dictionary, and nothing reaches the element
 * until a save overload is called. The schema is looked up or created once and cached in a static
 * field shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.ExtensibleStorage;
using Welvidor;

namespace Welvidor.BelviLix
{
    public partial class CRevElementSettings
    {
	    protected Element m_elem;
	    /// <summary>
	    /// In-memory copy of the stored map that the getters and setters work on; most of them
	    /// treat a null name as the empty-string key.
	    /// </summary>
	    protected Dictionary<string, string> m_values;
        /// <summary>
        /// Transaction name used by the parameterless save; it is empty when the single-argument
        /// constructor was used.
        /// </summary>
        protected string m_transName;
        /// <summary>
        /// Shared by all instances and filled lazily by createSchema.
        /// </summary>
        protected static Schema sm_schema;

        public CRevElementSettings(Element elem, string transName)
        {
            init(elem, transName);
        }

        public CRevElementSettings(Element elem) 
        {
            init(elem, string.Empty);
        }

        public Element element 
        {
            get { return m_elem; }
        }

        public string transName
        {
            get { return m_transName; }
            set { m_transName = value; }
        }

        public string value(string name)
        {
            string str = null;

            if (name == null)
            {
                name = string.Empty;
            }
            
            str = null;
            // A missing key and a stored null both come back as an empty string, so callers cannot
            // tell them apart from an empty value.
            if (!m_values.TryGetValue(name, out str) || (str == null))
            {
	            GC.KeepAlive(this);
                return string.Empty;   
            }

	        return str;
        }

        /// <summary>
        /// On a missing key the ref argument keeps its old value; when the text is present but is
        /// not a number, double.TryParse sets it to 0 and false is returned.
        /// </summary>
        public bool tryGetValue(string name, ref double value)
        {
            string str = null;

            if (name == null)
            {
                name = string.Empty;
            }

            str = null;
            if (!m_values.TryGetValue(name, out str) || (str == null))
            {
	            GC.KeepAlive(this);
                return false;   
            }

            // Parsing uses the invariant culture, which matches the dot decimal separator that
            // setValue(string, double) writes.
            bool bRet = double.TryParse(str, System.Globalization.NumberStyles.Float, 
				                        System.Globalization.CultureInfo.InvariantCulture, out value);
	        GC.KeepAlive(this);
            return bRet;
        }

        /// <summary>
        /// Copies the source's text for this name; if the source lacks the name, the key is still
        /// created here with an empty value.
        /// </summary>
        public void setValue(string name, CRevElementSettings source)
        {
	        setValue(name, source.value(name));
	        GC.KeepAlive(this);
        }

        public void setValue(string name, double value)
        {
            string str = null; 

            if (name == null)
            {
                name = string.Empty;
            }

            str = null;
            // ToString uses the current culture, so under a comma-decimal culture 1.5 gives "1,5";
            // replacing the comma gives "1.5", which tryGetValue can read back.
            str = value.ToString();
            str = str.Replace(',', '.');
            m_values[name] = str;
	        GC.KeepAlive(this);
        }

        public void setValue(string name, string value)
        {
            if (name == null)
            {
                name = string.Empty;
            }
            if (value == null)
            {
                value = string.Empty;
            }
            m_values[name] = value;
	        GC.KeepAlive(this);
        }

        /// <summary>
        /// Each name is copied through setValue(name, source), so names missing from the source end
        /// up here as empty strings.
        /// </summary>
        public void setValues(List<string> names, CRevElementSettings source)
        {
            string name = null;

	        foreach (var s in names)
            {
                name = s;
    	        setValue(name, source);
	        }
        }

        /// <summary>
        /// Unlike the other accessors, this passes the name straight to ContainsKey, so a null name
        /// throws ArgumentNullException.
        /// </summary>
        public bool hasSetting(string name)
        {
	        bool bRet = m_values.ContainsKey(name);
	        GC.KeepAlive(this);
            return bRet;
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so changes made through it alter these
        /// settings and are written by the next save.
        /// </summary>
        public IDictionary<string, string> values()
        {
            IDictionary<string, string> ret = m_values;
            return ret;
        }
        
        public void load()
        {
            loadElementData();
        }

        public void save(string transName, ref TransactionStatus status) 
        {
            saveElementData(transName, ref status);
        }

        public void save(string transName) 
        {
            saveElementData(transName);
        }

        /// <summary>
        /// Uses the stored transaction name, which may be empty.
        /// </summary>
        public void save()
        {
            save(m_transName);
        }

        /// <summary>
        /// The same fixed id is used both to look up an existing schema and to build a new one, so
        /// entities written earlier are found again.
        /// </summary>
        public static Guid schemaId()
        {
            Guid ret = new Guid("4142A05D-4095-4108-A86A-27180E33A2C8");
            return ret;
        }

        /// <summary>
        /// A null element throws ArgumentException; loading here means a new instance already holds
        /// the element's saved values.
        /// </summary>
        protected void init(Element elem, string transName) 
        {
            if (elem == null)
            {
                throw new ArgumentException("elem is null");
            }

            m_elem = elem;
            m_values = new Dictionary<string,string>();
			m_transName = transName;

	        load();
        }

        protected void loadElementData() 
        {
            Entity entity = null;
            IDictionary<string, string> mapData = null;
            IEnumerator<KeyValuePair<string, string>> mapIterator = null;

            // GetEntity needs the schema, so it is made available first.
            createSchema();
            
            // Clearing first makes a reload discard unsaved edits, and it leaves the dictionary
            // empty when the element has no valid entity or map.
            m_values.Clear();
            entity = m_elem.GetEntity(sm_schema);
            if (entity == null)
            {
                return;
            }
    
            if (!entity.IsValid())
            {
                return;        
            }

            mapData = entity.Get<IDictionary<string,string>>("values");
            if (mapData == null)
            {
                return;
            }

            // The keys come from a dictionary and are unique, so Add cannot hit a duplicate; the
            // finally block disposes the enumerator even if copying throws.
            mapIterator = mapData.GetEnumerator();

            try
            {
                while (mapIterator.MoveNext())
                {
	                m_values.Add(mapIterator.Current.Key, mapIterator.Current.Value);
                }
            }
            finally
            {
                if (mapIterator != null)
                {
                    mapIterator.Dispose();
                }
            }
            
	        GC.KeepAlive(this);
        }

        protected void saveElementData(string transName)
        {
            TransactionStatus status = new TransactionStatus();
            saveElementData(transName, ref status);
        }
        
        static protected void createSchema()
        {
            string schName = null;
            string schVendorId = null;
            string schDocumentation = null;
            SchemaBuilder builder = null;
            FieldBuilder fieldBuilder = null;
            Guid schemaId = Guid.Empty;
            Schema schema = null;

            schVendorId = null;
            schDocumentation = null;

            builder = null;
            fieldBuilder = null;
            schemaId = CRevElementSettings.schemaId();
            schName = "BelviLix_ElementSettings";
            schVendorId = "MAGI";
            schDocumentation = "BelviLix element settings";

            // A schema already cached by an earlier call is reused.
            if (sm_schema != null)
            {
                return;
            }
    
            // The schema may already be registered from earlier use, in which case it is taken
            // instead of being built again.
            sm_schema = Schema.Lookup(schemaId);
            if (sm_schema != null)
            {
                return;
            }

            // Builds a schema that anyone can read and write, with a single map field named
            // "values", the field name that loadElementData reads.
            builder = new SchemaBuilder(schemaId);
            builder.SetSchemaName(schName);
            builder.SetVendorId(schVendorId);
            builder.SetReadAccessLevel(AccessLevel.Public);
            builder.SetWriteAccessLevel(AccessLevel.Public);
            builder.SetDocumentation(schDocumentation);

            fieldBuilder = builder.AddMapField("values", typeof(string), typeof(string));

            try
            {
                sm_schema = builder.Finish();
            }
            catch (Exception)
            {
                sm_schema = null;
            }

            // Any failure in Finish ends here as InvalidOperationException, so callers of load see
            // an error instead of a null schema.
            if (sm_schema == null) 
            {
                throw new InvalidOperationException("Schema could not be created (main).");
            }
        }
    }

}
