using Microsoft.Win32;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Given comparer.
    /// </summary>
    public class CRevIfcStatsItemComparer : IComparer
    {
        // Sort column name.
        private string m_sortBy;
        // Sort direction.
        private ListSortDirection m_dir;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sortBy"></param>
        /// <param name="dir"></param>
        public CRevIfcStatsItemComparer(string sortBy, ListSortDirection dir)
        {
            m_dir = dir;
            m_sortBy = sortBy;
        }

        /// <summary>
        /// Orders two stats rows by the column set in the constructor. Both arguments must be
        /// CRevIfcStatsItemVM, or the cast throws.
        /// </summary>
        public virtual int Compare(object a, object b)
        {
            int __ret = 0;
            CRevIfcStatsItemVM item1 = null;
    		CRevIfcStatsItemVM item2 = null;
 
    		item1 = (CRevIfcStatsItemVM)a;
    		item2 = (CRevIfcStatsItemVM)b;
 
    		__ret = 0;
 
    		// Column keys are matched exactly. An unknown key leaves the result at 0, so every
    		// pair counts as equal and the view order is not defined.
    		if (m_sortBy == "ifcClass")
    			__ret = NaturalStringOrderComparer.CompareNatural(item1.Name, item2.Name);
    		else if (m_sortBy == "successCount")
    			__ret = Math.Sign(item1.SuccessCount - item2.SuccessCount);
    		else if (m_sortBy == "failureCount")
    			__ret = Math.Sign(item1.FailureCount - item2.FailureCount);
 
    		// Any direction other than Ascending flips the sign, so the same comparer serves both
    		// directions.
    		if (m_dir != ListSortDirection.Ascending)
    			__ret = __ret * (-1);
            return __ret;
        } // EoM Compare
    } // EoC CRevIfcStatsItemComparer

    /// <summary>
    /// One row of export statistics for an element class: how many exports succeeded and how many
    /// failed.
    /// </summary>
    [System.Reflection.DefaultMember("Item")]
    public class CRevIfcStatsItemVM : SimpleItemVM
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="successCount"></param>
        /// <param name="failureCount"></param>
        public CRevIfcStatsItemVM(string name, int successCount, int failureCount)
        {
            // Set name and such
            Name = name;
            SuccessCount = successCount;
            FailureCount = failureCount;
        }

        /// <summary>
        /// Property name
        /// </summary>
        public virtual string Name
        {
            get
            {
                string __ret = PropertyValue<string>("Name");
                return __ret;
            }
            set
            {
                SetPropertyValue<string>("Name", value);
            }
        }
        
        
        /// <summary>
        /// Property Export success count
        /// </summary>
        public virtual int SuccessCount
        {
            get
            {
                int __ret = PropertyValue<int>("SuccessCount");
                return __ret;
            }
            set
            {
                SetPropertyValue<int>("SuccessCount", value);
            }
        }
        
        
        /// <summary>
        /// Property Fail count
        /// </summary>
        public virtual int FailureCount
        {
            get
            {
                int __ret = PropertyValue<int>("FailureCount");
                return __ret;
            }
            set
            {
                SetPropertyValue<int>("FailureCount", value);
            }
        }
        
        
        /// <summary>
        /// Property boolean will tell if
        /// there is failed export.
        /// </summary>
        public virtual bool HasFailure
        {
            // Computed from FailureCount, so it has no stored value and no change notice of its
            // own.
            get
            {
                bool __ret = (FailureCount > 0);
                return __ret;
            }
        }

    } // EoC CRevIfcStatsItemVM

    /// <summary>
    /// Window view model for the export report: per-class statistics that can be sorted, and a log
    /// that can be copied.
    /// </summary>
    [System.Reflection.DefaultMember("Item")]
    public class CRevIfcReportVM : CRevReportWindowVM, IRevSortable
    {
        // Copy to clipboard command storage.
        private RelayCommand m_copyToClipboardCommand;
        // Zoom to element action.
        private Action<long, long> m_zoomElementAct;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="zoomElementAct"></param>
        public CRevIfcReportVM(Action<System.Int64, System.Int64> zoomElementAct)
        {
            // The zoom action is stored but never called in this class.
            m_zoomElementAct = zoomElementAct;
            CopyToClipboardCommand = new RelayCommand (
                new Action<object>(
                    this.copyToClipboardButton
                )
            );
        }


        /// <summary>
        /// IFC Stats items
        /// </summary>
        public virtual CRevMultiSelListCollectionView<CRevIfcStatsItemVM> IfcStatsItems
        {
            get
            {
                CRevMultiSelListCollectionView<CRevIfcStatsItemVM> __ret = PropertyValue<CRevMultiSelListCollectionView<CRevIfcStatsItemVM>>("IfcStatsItems");
                return __ret;
            }
            set
            {
                SetPropertyValue<CRevMultiSelListCollectionView<CRevIfcStatsItemVM>>("IfcStatsItems", value);
            }
        }
        
        
        /// <summary>
        /// Report vm
        /// </summary>
        public virtual CRevReportVM ReportVM
        {
            get
            {
                CRevReportVM __ret = PropertyValue<CRevReportVM>("ReportVM");
                return __ret;
            }
            set
            {
                SetPropertyValue<CRevReportVM>("ReportVM", value);
            }
        }
        
        
        /// <summary>
        /// Property log string
        /// </summary>
        public virtual string IfcLogString
        {
            get
            {
                string __ret = PropertyValue<string>("IfcLogString");
                return __ret;
            }
            set
            {
                SetPropertyValue<string>("IfcLogString", value);
            }
        }


        /// <summary>
        /// Copy to clipboard command
        /// </summary>
        public RelayCommand CopyToClipboardCommand {
            get { return m_copyToClipboardCommand; }
            set { m_copyToClipboardCommand = value; }
        }


        #region IRevSortable
        
        /// Sort
        /// <summary>
        /// Sort collection
        /// </summary>
        /// <param name="sortBy"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public virtual void Sort(string sortBy, ListSortDirection direction)
        {
            // Sorting before the items are set does nothing, and the chosen sort is not remembered
            // for a later collection.
            if (IfcStatsItems != null)
                IfcStatsItems.CustomSort = new CRevIfcStatsItemComparer(sortBy, direction);
            GC.KeepAlive(this);
        } // EoM Sort
 
        #endregion IRevSortable


        #region privates

        /// <summary>
        /// Copy to clipboard button clicked
        /// </summary>
        /// <param name="dmy"></param>
        private void copyToClipboardButton(object dmy)
        {
            // The log goes in as Unicode text, and the data may be converted to other formats. A
            // null log is placed on the clipboard as empty text.
            var dataObj = new System.Windows.DataObject(DataFormats.UnicodeText, IfcLogString ?? string.Empty, true);
            // Passing false means the data does not stay on the clipboard after the application
            // exits.
            Clipboard.SetDataObject(dataObj, false);
            GC.KeepAlive(this);
        }


        #endregion privates

    } // EoC CRevIfcReportVM
}
