/*
 * A tool window view model that holds a project family tree, a CSV file browse field and option
 * flags for sizes and angles and for three LOD levels, each kept by name in the base property
 * store. onFamilySelected takes tree item events and caches the chosen family item, and
 * selectedItem returns that cache. canOkCmdExecute decides whether the OK action may run. It looks
 * at whether the window is in use, at the sizes-and-angles flag and at the CSV field's validation
 * result.
 */
using BelviLix.Plugins.Features1.UI.ViewModels;
using System;
using System.Reflection;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    [System.Reflection.DefaultMember("Item")]
    public class CRevInstanceToolVM : WindowVM
    {
		#region Properties

        /// <summary>
        /// Property project family tree
        /// </summary>
        public virtual CRevProjectFamilyTreeVM familyTree
        {
            get
            {
                // This class never assigns the tree itself; it must be set from outside.
                CRevProjectFamilyTreeVM __ret = PropertyValue<CRevProjectFamilyTreeVM>("familyTree");
                return __ret;
            }
            set
            {
                SetPropertyValue<CRevProjectFamilyTreeVM>("familyTree", value);
            }
        }
        
        
        /// <summary>
        /// Property create sizes and angles
        /// </summary>
        [RestorableProperty]
        public bool createSizesAndAngles
        {
            get
            {
                // This flag also gates the OK check: when it is true, the csvFileLoad field must
                // validate.
                bool __ret = PropertyValue<bool>("createSizesAndAngles");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("createSizesAndAngles", value);
            }
        }
        
        
        /// <summary>
        /// Property enable LOD 350
        /// </summary>
        [RestorableProperty]
        public virtual bool enableLOD350
        {
            get
            {
                // The three LOD flags are independent. Nothing here keeps only one of them set.
                bool __ret = PropertyValue<bool>("enableLOD350");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("enableLOD350", value);
            }
        }
        
        
        /// <summary>
        /// Property enable LOD 200
        /// </summary>
        [RestorableProperty]
        public virtual bool enableLOD200
        {
            get
            {
                bool __ret = PropertyValue<bool>("enableLOD200");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("enableLOD200", value);
            }
        }
        
        
        /// <summary>
        /// Property enable LOD 300
        /// </summary>
        [RestorableProperty]
        public virtual bool enableLOD300
        {
            get
            {
                bool __ret = PropertyValue<bool>("enableLOD300");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("enableLOD300", value);
            }
        }


        /// <summary>
        /// Property CSV file load
        /// </summary>
        public virtual CRevBrowseEditAndButtonVM csvFileLoad
        {
            get
            {
                // canOkCmdExecute validates this field through OnValidate("csvFileLoad"), so that
                // key string must stay equal to this property's name.
                CRevBrowseEditAndButtonVM __ret = PropertyValue<CRevBrowseEditAndButtonVM>("csvFileLoad");
                return __ret;
            }
            set
            {
                SetPropertyValue<CRevBrowseEditAndButtonVM>("csvFileLoad", value);
            }
        }
        #endregion //Properties
        
		#region Relay commands 
		/// <summary>
		/// Ok button clixked.
		/// </summary>
		public RelayCommand okButtonClickedCmd
		{
			get
			{
				// Reads and writes only the backing field. No command is built anywhere in this
				// class.
				RelayCommand ____ret = m_okButtonClickedCmd;
				return ____ret;
			}
			set
			{
				m_okButtonClickedCmd = value;
			}
		}
		#endregion //Relay commands

		
		#region public methods

        /// <summary>
        /// Get current selection.
        /// </summary>
        /// <returns></returns>
        public CRevProjectFamilyItem selectedItem()
        {
            // Returns the value cached by onFamilySelected. It stays null until a selection event
            // carrying a family item arrives, and it goes back to null on deselection.
            CRevProjectFamilyItem ____ret = m_selectedItem;
            return ____ret;
        }
        #endregion //public methods
		
		
		#region handlers 
		
		/// <summary>
		/// Ok button clicked, handler.
        /// </summary>
        /// <param name="dmy"></param>
        protected void setOkCmdExecute (object dmy) 
        {

        } // EoM setOkCmdExecute
        
        /// <summary>
        /// Can  setOk button clicked, handler.
        /// </summary>
        /// <param name="dmy"></param>
        /// <returns></returns>
        protected bool canOkCmdExecute (object dmy) 
        {
            bool __ret = false;
            // The checks run in order. A window that is not in use always rejects. Then, only when
            // createSizesAndAngles is set, any non-empty message from OnValidate for csvFileLoad
            // rejects. Example: InUse true and createSizesAndAngles false give true, even with an
            // empty CSV path.
            if (InUse == false)
                __ret = false;
            else if (createSizesAndAngles && !string.IsNullOrEmpty(OnValidate("csvFileLoad")))
            {
                GC.KeepAlive(this);
                __ret = false;
            }
            else
            {
                __ret = true;
            }
            return __ret;
        } // EoM canOkCmdExecute

        /// <summary>
        /// Family has been changed, handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void onFamilySelected(Object sender, TreeItemVMEventArgs args)
        {
            CRevProjectFamilyTreeItemVM item = null;
            
            // The cache is cleared by an item of another type, by a deselected item, or by a
            // selected item whose productItem is not a CRevProjectFamilyItem, where the as cast
            // gives null. Only a selected family item is kept.
            item = args.Item as CRevProjectFamilyTreeItemVM;
            if (item == null)
                m_selectedItem = null;
            else if (item.IsSelected)
                m_selectedItem =  item.productItem as CRevProjectFamilyItem ;
            else
                m_selectedItem = null;
        } // EoM onFamilySelected
		#endregion //handlers

        #region privates
		// Ok button command
		private RelayCommand m_okButtonClickedCmd;
		// Model root item
		private CRevProjectItem m_model;
		// Selected family item
		CRevProjectFamilyItem m_selectedItem = null;

        #endregion //privates
    }
}
