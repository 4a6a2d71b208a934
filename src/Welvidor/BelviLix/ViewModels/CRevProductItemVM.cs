/*
 * Wraps a product, or a product family plus its property object, as a list-item view model. The
 * constructors store the source objects, and init copies identity, code, description and flags
 * into named property values that most getters read back through PropertyValue. The static create
 * methods return the sprinkler subclass for sprinkler-classified parts. Family-based items also
 * expose the property object's data properties for text filtering and for two dataset commands.
 * Running either command selects the item and raises datasetPropertiesRequested with a
 * CRevProductListAction that describes the part.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using Welvidor.BelviLix.Interfaces;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using partClassId = global::CQpd.partClassId;


namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    public partial class CRevProductItemVM : CRevImageItemVM, IItemVM<IRevProductFamily>
    {
        /// <summary>
        /// Set only by the family constructor or through the Attachment setter.
        /// </summary>
        protected IRevProductFamily m_prFam;
        /// <summary>
        /// The family constructor stores the same object here as in m_prFam, so model and
        /// Attachment start out as one object.
        /// </summary>
        protected IRevProduct m_prItem;
        /// <summary>
        /// Stays null for items built from a plain product, which turns off dynamicProperties, the
        /// data-property text search and both commands.
        /// </summary>
        protected IRevPropertyObject m_propertyObject;

        /// <summary>
        /// The classification is read once to choose the class, and the chosen constructor then
        /// runs init with the same product.
        /// </summary>
        public static CRevProductItemVM create(IRevProduct prItem)
        {
            if (prItem.classification.partClassId == partClassId.pcpSprinkler)
            {
                return new CRevSprinklerProductItemVM(prItem);
            }
            return new CRevProductItemVM(prItem);
        }

        public static CRevProductItemVM create(IRevProductFamily prItem, IRevPropertyObject prObject)
        {
            if (prItem.classification.partClassId == partClassId.pcpSprinkler)
            {
                return new CRevSprinklerProductItemVM(prItem, prObject);
            }
            return new CRevProductItemVM(prItem, prObject);
        }

        /// <summary>
        /// The setter writes the field directly rather than through SetPropertyValue, unlike the
        /// image properties.
        /// </summary>
        public virtual IRevProductFamily Attachment
        {
            get
            {
                var val = m_prFam;
                return val;
            }
            set
            {
                m_prFam = value;
            }
        }

        public event Action<CRevProductListAction> datasetPropertiesRequested;

        protected void raise_datasetPropertiesRequested(CRevProductListAction action)
        {
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            var handler = datasetPropertiesRequested;
            if (handler != null)
            {
                handler(action);
            }
        }

        /// <summary>
        /// Returns null when there is no property object or it has no dictionary, so callers must
        /// check before indexing.
        /// </summary>
        public IDictionary<string, object> dynamicProperties
        {
            get
            {
                if (m_propertyObject != null && m_propertyObject.dataProperties.propertyDictionary != null)
                {
                    var val = m_propertyObject.dataProperties.propertyDictionary;
                    return val;
                }
                return null;
            }
        }


        /// <summary>
        /// The images are held as named property values and get no default, so they stay unset
        /// until someone assigns them.
        /// </summary>
        public virtual Image symbolImage
        {
            get
            {
                var val = PropertyValue<Image>("symbolImage");
                return val;
            }
            set
            {
                SetPropertyValue<Image>("symbolImage", value);
            }
        }

        public virtual Image additionalSymbolImage
        {
            get
            {
                var val = PropertyValue<Image>("additionalSymbolImage");
                return val;
            }
            set
            {
                SetPropertyValue<Image>("additionalSymbolImage", value);
            }
        }

        public virtual Image attachedProductImage
        {
            get
            {
                var val = PropertyValue<Image>("attachedProductImage");
                return val;
            }
            set
            {
                SetPropertyValue<Image>("attachedProductImage", value);
            }
        }

        public virtual string uniqueId
        {
            get
            {
                var val = PropertyValue<string>("uniqueId");
                return val;
            }
        }

        public virtual string productId
        {
            get
            {
                var val = PropertyValue<string>("productId");
                return val;
            }
        }

        public virtual string productCode
        {
            get
            {
                var val = PropertyValue<string>("productCode");
                return val;
            }
        }

        public virtual string description
        {
            get
            {
                var val = PropertyValue<string>("description");
                return val;
            }
        }

        public virtual bool isMC
        {
            get
            {
                var val = PropertyValue<bool>("isMC");
                return val;
            }
        }

        public virtual bool isSprinkler
        {
            get
            {
                var val = PropertyValue<bool>("isSprinkler");
                return val;
            }
        }

        /// <summary>
        /// Null for the empty instance, because the parameterless constructor never sets m_prItem.
        /// </summary>
        public IRevProduct model
        {
            get
            {
                var val = m_prItem;
                return val;
            }
        }

        public RelayCommand datasetPropertiesCmd { get; set; }

        public RelayCommand datasetPropertiesNewCopyCmd { get; set; }


        /// <summary>
        /// Each read builds a new, uninitialised instance, so two reads never return the same
        /// object.
        /// </summary>
        public static CRevProductItemVM empty
        {
            get
            {
                return new CRevProductItemVM();
            }
        }


        /// <summary>
        /// Matching is case-insensitive via ToLower, and the product code is checked before any
        /// data property. For example, filterText "Abc" matches code "xABCy" and returns at once.
        /// </summary>
        public bool containsText(string filterText)
        {
            bool flag;
            flag = this.productCode != null && this.productCode.ToLower().Contains(filterText.ToLower());
            if (flag)
            {
                GC.KeepAlive(this);
                return true;
            }
            // Without a property object or dictionary, the result is just the code match, which is
            // false at this point.
            if (this.m_propertyObject == null || this.m_propertyObject.dataProperties == null || this.m_propertyObject.dataProperties.propertyDictionary == null)
            {
                GC.KeepAlive(this);
                return flag;
            }
            // Walks propertyNames and compares each value's ToString, stopping at the first match;
            // null values never match.
            using (IEnumerator<string> enumerator = this.m_propertyObject.dataProperties.propertyNames.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    string name = enumerator.Current;
                    object value = this.m_propertyObject.dataProperties.propertyValue(name);
                    flag = value != null && value.ToString().ToLower().Contains(filterText.ToLower());
                    if (flag)
                    {
                        GC.KeepAlive(this);
                        return true;
                    }
                }
            }
            GC.KeepAlive(this);
            return false;
        }

        /// <summary>
        /// Copies one property into Text1, Text2 or Text3. For example, ("description", 2) copies
        /// the description into "Text2". A named property value is used first and the dynamic
        /// dictionary second. If neither holds the name, the TextN slot keeps its value.
        /// </summary>
        public void setTextValue(string propertyName, short textNmbr)
        {
            object val = null;
            string text = null;
            // Only 1 to 3 are accepted, and any other number throws before any read.
            if (textNmbr < 1 || textNmbr > 3)
            {
                throw new InvalidOperationException(string.Format("\"Text{0}\" property not supported", textNmbr));
            }
            val = PropertyValue<object>(propertyName);
            text = "Text" + textNmbr.ToString();
            if (val != null)
            {
                SetPropertyValue<object>(text, val);
            }
            else if (dynamicProperties != null && dynamicProperties.ContainsKey(propertyName))
            {
                val = dynamicProperties[propertyName];
                SetPropertyValue<object>(text, val);
            }
        }
        /// <summary>
        /// Leaves every field and property unset and runs no init. It is used only by empty.
        /// </summary>
        protected CRevProductItemVM()
        {
        }
        /// <summary>
        /// No commands are created on this path, so datasetPropertiesCmd and
        /// datasetPropertiesNewCopyCmd stay null.
        /// </summary>
        protected CRevProductItemVM(IRevProduct prItem)
        {
            m_prItem = prItem;

            init();
        }
        protected CRevProductItemVM(IRevProductFamily prItem, IRevPropertyObject prObject)
        {
            m_prFam = prItem;
            m_prItem = prItem;
            m_propertyObject = prObject;

            // init first sets Text1 to the code, so the following step can overwrite it.
            init();

            // A family without a code shows its "familyname" data property as Text1 instead.
            if (string.IsNullOrEmpty(m_prItem.code))
            {
                SetPropertyValue<object>("Text1", prObject.dataProperties.propertyValue("familyname"));
            }

            Action<object> dpca = datasetPropertiesCmdExecute;
            Predicate<object> canDpca = canDatasetPropertiesCmdExecute;

            datasetPropertiesCmd = new RelayCommand(dpca, canDpca);

            Action<object> dpcnca = datasetPropertiesCopyNewCmdExecute;
            Predicate<object> canDpcnca = canDatasetPropertiesCopyNewCmdExecute;

            datasetPropertiesNewCopyCmd = new RelayCommand(dpcnca, canDpcnca);
        }

        /// <summary>
        /// Requires m_prItem to be set first. Role receives the numeric part class, the same value
        /// that isSprinkler and create test.
        /// </summary>
        protected void init()
        {
            SetPropertyValue<string>("productId", m_prItem.id);
            SetPropertyValue<string>("uniqueId", m_prItem.headerId);
            SetPropertyValue<string>("productCode", m_prItem.code);
            SetPropertyValue<string>("description", m_prItem.description);
            SetPropertyValue<string>("Text1", m_prItem.code);


            SetPropertyValue<bool>("isMC", m_prItem.isMC);
            SetPropertyValue<bool>("isSprinkler", m_prItem.classification.partClassId == partClassId.pcpSprinkler);

            Role = (int)m_prItem.classification.partClassId;
            createSizeSelection();
        }


        protected bool canDatasetPropertiesCmdExecute(object param)
        {
            // The flag must equal the string "True". object.Equals compares it with
            // bool.TrueString, so a boxed bool true would not match.
            if (m_propertyObject != null && m_propertyObject.dataProperties != null
                && m_propertyObject.dataProperties.hasProperty("fromdataset")
                && object.Equals(m_propertyObject.dataProperties.propertyValue("fromdataset"), bool.TrueString))
            {
                GC.KeepAlive(this);
                return true;
            }
            GC.KeepAlive(this);
            return false;
        }

        /// <summary>
        /// Like the copy command, but asks for the properties of this item itself (createNew
        /// false).
        /// </summary>
        protected void datasetPropertiesCmdExecute(object param)
        {
            // The item is selected before the event fires, so handlers see it as the selected
            // item.
            if (!this.IsSelected)
            {
                this.IsSelected = true;
            }

            var action = new CRevProductListAction();
            action.createNew = false;
            action.partType = (int)this.model.classification.partClassId;
            action.deviceType = this.model.classification.deviceType;
            action.useActiveItem = true;

            raise_datasetPropertiesRequested(action);
        }

        /// <summary>
        /// Same as datasetPropertiesCmdExecute except that createNew is true.
        /// </summary>
        protected void datasetPropertiesCopyNewCmdExecute(object param)
        {

            if (!this.IsSelected)
            {
                this.IsSelected = true;
            }

            var action = new CRevProductListAction();
            action.createNew = true;
            action.partType = (int)this.model.classification.partClassId;
            action.deviceType = this.model.classification.deviceType;
            action.useActiveItem = true;

            raise_datasetPropertiesRequested(action);
        }
        /// <summary>
        /// Uses the same "fromdataset" test as canDatasetPropertiesCmdExecute, so both commands are
        /// enabled or disabled together.
        /// </summary>
        protected bool canDatasetPropertiesCopyNewCmdExecute(object param)
        {
            if (m_propertyObject != null && m_propertyObject.dataProperties != null
                    && m_propertyObject.dataProperties.hasProperty("fromdataset")
                    && object.Equals(m_propertyObject.dataProperties.propertyValue("fromdataset"), bool.TrueString))
            {
                GC.KeepAlive(this);
                return true;
            }
            GC.KeepAlive(this);
            return false;
        }
    }
}
