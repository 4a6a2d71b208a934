/*
 * Wraps one CRevCircuit for display: the constructor keeps the circuit and calls refresh, which
 * copies each circuit field into a named property value with SetPropertyValue, and the property
 * getters read them back with PropertyValue. Items whose Role is top-level act as sheet rows: they
 * never report selection and they compare and hash by sheet number, while other items compare and
 * hash by circuit id. Items can point at a partner item through linkedCircuitItem, and removeLink
 * clears the pointer on both sides before refreshing each. The displayed values change only when
 * refresh runs, not when circuitData is replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    [System.Reflection.DefaultMember("Item")]
    public partial class CRevCircuitItemVM : SimpleItemVM, IEquatable<CRevCircuitItemVM>
    {
        #region STATIC MEMBER DATA
        /// <summary>
        /// Static, so one dictionary per image size is shared by every instance.
        /// </summary>
        static readonly Dictionary<string, System.Drawing.Image> sm_largeImageCache = new Dictionary<string, System.Drawing.Image>();
        static readonly Dictionary<string, System.Drawing.Image> sm_mediumImageCache = new Dictionary<string, System.Drawing.Image>();
        static readonly Dictionary<string, System.Drawing.Image> sm_smallImageCache = new Dictionary<string, System.Drawing.Image>();
        #endregion

		public CRevCircuitItemVM(CRevCircuit circuitData)
		{
			this.circuitData = circuitData;
			// circuitData must be non-null here, because refresh reads its fields immediately and
			// would throw a NullReferenceException.
			this.refresh();
		}

        public override Boolean IsSelected
        {
            get
            {
                Boolean retVal = false;

                // A top-level item reads false whatever is stored, so sheet rows never appear
                // selected.
                if (Role != (int)CRole.TopLevel) retVal = PropertyValue<bool>("IsSelected");

                return retVal;
            }

            set
            {
                // Forcing false before storing keeps the stored value consistent with the getter
                // for top-level items.
                if (Role == (int)CRole.TopLevel) value = false;

                SetPropertyValue<bool>("IsSelected", value);
            }
        }
        
        /// <summary>
        /// Plain field with no change notification; removeLink is the only shown code that clears
        /// it on both sides.
        /// </summary>
        private CRevCircuitItemVM linkedItem;

        public CRevCircuitItemVM linkedCircuitItem
        {
            get { return linkedItem; }
            set { linkedItem = value; }
        }

        public Boolean isLinked
        {
            get 
            {
                // The answer depends on circuitData.linkedCircuit, not on linkedCircuitItem, so an
                // item can have a partner item and still report false.
                if (circuitData != null && circuitData.linkedCircuit != null)
                {
                    GC.KeepAlive(this);
                    return true;
                }

                else return false;
            }

            // Stores the value under "isLinked", but the getter above never reads it back; refresh
            // uses this setter to push the computed state into the store.
            set { this.SetPropertyValue<Boolean>("isLinked", value); }
        }


        public virtual string  CircuitNo 
		{
			get { return PropertyValue<string>("CircuitNo"); }
			set { SetPropertyValue<string>("CircuitNo", value); }
		}

        /// <summary>
        /// No setter, and refresh does not assign any of the three images, so they hold only what
        /// the property store already has under these names.
        /// </summary>
        public virtual System.Drawing.Image largeSymbolImage
        {
            get { return PropertyValue<System.Drawing.Image>("largeSymbolImage"); }
        }
        public virtual System.Drawing.Image mediumSymbolImage
        {
            get { return PropertyValue<System.Drawing.Image>("mediumSymbolImage"); }
        }
        public virtual System.Drawing.Image smallSymbolImage
        {
            get { return PropertyValue<System.Drawing.Image>("smallSymbolImage"); }
        }


        public virtual string  Description1 
		{
			get { return PropertyValue<string>("Description1"); }
			set { SetPropertyValue<string>("Description1", value); }
		}

        public virtual string  Description2 
		{
			get { return PropertyValue<string>("Description2"); }
			set { SetPropertyValue<string>("Description2", value); }
		}

        public virtual string  Description3 
		{
			get { return PropertyValue<string>("Description3"); }
			set { SetPropertyValue<string>("Description3", value); }
		}

        public virtual string  Overload 
		{
			get { return PropertyValue<string>("Overload"); }
			set { SetPropertyValue<string>("Overload", value); }
		}

        public virtual string  FaultCurrent 
		{
			get { return PropertyValue<string>("FaultCurrent"); }
			set { SetPropertyValue<string>("FaultCurrent", value); }
		}

        public virtual string  WireTypeName 
		{
			get { return PropertyValue<string>("WireTypeName"); }
			set { SetPropertyValue<string>("WireTypeName", value); }
		}

        public virtual string  InstallationCode 
		{
			get { return PropertyValue<string>("InstallationCode"); }
			set { SetPropertyValue<string>("InstallationCode", value); }
		}

        public virtual string  SystemCode 
		{
			get { return PropertyValue<string>("SystemCode"); }
			set { SetPropertyValue<string>("SystemCode", value); }
		}

        public virtual string  SystemName 
		{
			get { return PropertyValue<string>("SystemName"); }
			set { SetPropertyValue<string>("SystemName", value); }
		}

        public virtual double  Rating 
		{
			get { return PropertyValue<double>("Rating"); }
			set { SetPropertyValue<double>("Rating", value); }
		}

        public virtual string  sheetNumber
		{
			get { return PropertyValue<string>("sheetNumber"); }
			set { SetPropertyValue<string>("sheetNumber", value); }
		}

        public virtual string LoadName
        {
            get { return PropertyValue<string>("LoadName"); }
            set { SetPropertyValue<string>("LoadName", value); }
        }

        public virtual string Comments
        {
            get { return PropertyValue<string>("Comments"); }
            set { SetPropertyValue<string>("Comments", value); }
        }

        public virtual string Notes
        {
            get { return PropertyValue<string>("Notes"); }
            set { SetPropertyValue<string>("Notes", value); }
        }

        #region OV properties

        public virtual string OV1
        {
            get { return PropertyValue<string>("OV1"); }
            set { SetPropertyValue<string>("OV1", value); }
        }

        public virtual string OV2
        {
            get { return PropertyValue<string>("OV2"); }
            set { SetPropertyValue<string>("OV2", value); }
        }

        public virtual string OV3
        {
            get { return PropertyValue<string>("OV3"); }
            set { SetPropertyValue<string>("OV3", value); }
        }

        public virtual string OV4
        {
            get { return PropertyValue<string>("OV4"); }
            set { SetPropertyValue<string>("OV4", value); }
        }

        #endregion

        /// <summary>
        /// Shows the circuit's current values; Text1 is the circuit's row on its panel.
        /// </summary>
        public void refresh()
        {
            // Text1 comes from SimpleItemVM and holds the circuit's order number, its row on the
            // panel.
            Text1 = circuitData.circuitOrderNo;
            CircuitNo = circuitData.number;
            Description1 = circuitData.description1;
            Description2 = circuitData.description2;
            Description3 = circuitData.description3;
            Overload = circuitData.overload;
            FaultCurrent = circuitData.faultCurrent;
            WireTypeName = circuitData.wireType;
            InstallationCode = circuitData.installationCode;
            SystemCode = circuitData.SystemCode;
            SystemName = circuitData.SystemName;
            Rating = circuitData.rating;
            sheetNumber = circuitData.sheetNumber;
            LoadName = circuitData.loadName;
            Comments = circuitData.comments;
            Notes = circuitData.notes;
            OV1 = circuitData.OV1;
            OV2 = circuitData.OV2;
            OV3 = circuitData.OV3;
            OV4 = circuitData.OV4;
            // Reads the computed getter and writes the result through the setter, so the stored
            // "isLinked" value matches circuitData.linkedCircuit at the time of the refresh.
            isLinked = isLinked;
        }

        /// <summary>
        /// Replacing circuitData does not update any displayed property; call refresh afterwards.
        /// </summary>
        private CRevCircuit circuitDataField;
        public CRevCircuit circuitData
		{
			get { return circuitDataField; }
			set { circuitDataField = value; }
		}


        public override bool Equals(object o)
        {
            if (o == null) return false;

            // The as-cast yields null for any other type, so an object of a different class is
            // never equal.
            CRevCircuitItemVM tryit = o as CRevCircuitItemVM;

            // The cast to object makes this a plain reference check.
            if ((object)tryit == null)
                return false;

            return Equals(tryit);
        }

        /// <summary>
        /// Two top-level items match on sheet number alone. Any other pairing, including one
        /// top-level item with one circuit item, is compared through circuitData, and an item
        /// without circuitData then never matches.
        /// </summary>
        public virtual bool Equals(CRevCircuitItemVM o)
        {
            if ((object)o == null) return false;

            bool retVal;

            //if both are top level nodes, compare the sheet numbers
            if (Role == (int)CRole.TopLevel && o.Role == (int)CRole.TopLevel)
            {
                // This side's sheetNumber must be non-null or Equals throws; for example, two
                // sheet rows with "E1" are equal whatever their circuitData holds.
                retVal = this.sheetNumber.Equals(o.sheetNumber);

                GC.KeepAlive(this);
                return retVal;
            }
            else
            {
                //a project circuit never equals a system circuit
                if (circuitData == null || o.circuitData == null ||
                    circuitData.isProjectCircuit != o.circuitData.isProjectCircuit)
                {
                    GC.KeepAlive(this);
                    return false;
                }
            }

            //compare the circuitId
            retVal = circuitData.circuitId.Equals(o.circuitData.circuitId);
            GC.KeepAlive(this);
            return retVal;
        }

        /// <summary>
        /// Generate hash code used with the dictionary container class.
        /// </summary>
        /// <returns>int</returns>
        public override int GetHashCode()
        {
            int retVal;

            // The role is checked before circuitData. A top-level item hashes on its sheet number;
            // any other item without circuit data falls back to the base hash.
            if (Role == (int)CRole.TopLevel)
            {
                // This matches Equals for top-level items: equal sheet numbers give equal hashes,
                // and a null sheet number hashes to 0 instead of throwing.
                retVal = sheetNumber == null ? 0 : sheetNumber.GetHashCode();
                GC.KeepAlive(this);
                return retVal;
            }
            else if (circuitData == null)
            {
                GC.KeepAlive(this);
                // Such an item never equals anything under Equals, so the base hash cannot break
                // the rule that equal items share a hash code.
                return base.GetHashCode();
            }

            //hash on the circuit id
            retVal = circuitData.circuitId.GetHashCode();
            GC.KeepAlive(this);
            return retVal;
        }

        public void removeLink()
        {
            CRevCircuitItemVM tempCircuitItem = null;

            //Set the linked item to null
            tempCircuitItem = linkedCircuitItem;
            // Clearing the partner's back-pointer first leaves neither item referring to the other
            // once this method ends.
            if (tempCircuitItem != null)
            {
                tempCircuitItem.linkedCircuitItem = null;
                // refresh re-reads only circuitData, so the partner's isLinked still follows its
                // circuitData.linkedCircuit, which this method does not change.
                tempCircuitItem.refresh();
            }

            //Set the item we're removing the link from to null
            linkedCircuitItem = null;
            // Refreshes this item the same way as the partner, so both rows show their current
            // circuit values.
            this.refresh();
        }

  
    }
}
