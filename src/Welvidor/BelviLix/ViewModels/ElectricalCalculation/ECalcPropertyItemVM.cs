using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Welvidor.BelviLix.Electrical.Ecodial;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels.ElectricalCalculation
{
    /// <summary>
    /// ViewModel of one Ecodial parameter of a network element or of the project: the stored value,
    /// the pending (edited or calculated) value and the list of values it can take.
    /// </summary>
    class ECalcPropertyItemVM : VMBase
    {
        private ECalcPropertyItemVM(IEcodialParameterApplicable host, EcodialParameter attachment, int groupId)
        {
            Host = host;
            Attachment = attachment;
            GroupId = groupId;
            InitEdit();
            InitValue();
            InitNewValue();
        }

        public static ECalcPropertyItemVM Create(IEcodialParameterApplicable host, EcodialParameter attachment, int groupId)
        {
            return new ECalcPropertyItemVM(host, attachment, groupId);
        }

        public IEcodialParameterApplicable Host { get; private set; }

        /// <summary>The encapsulated parameter.</summary>
        public EcodialParameter Attachment { get; private set; }

        public int GroupId { get; private set; }

        /// <summary>The stored value of the parameter.</summary>
        public string Value { get { return PropertyValue<string>(); } private set { SetPropertyValue(value); } }

        /// <summary>The pending value as shown.</summary>
        public string NewValue { get { return PropertyValue<string>(); } set { SetPropertyValue(value); NewInternalValue = value; } }

        /// <summary>The pending value as stored.</summary>
        public string NewInternalValue { get; private set; }

        /// <summary>True while the pending value differs from the stored one.</summary>
        public bool Update
        {
            get { return !string.Equals(NewInternalValue, Attachment.Value); }
        }

        public string StatusNotification { get { return PropertyValue<string>(); } set { SetPropertyValue(value); } }

        /// <summary>When set, only these of the parameter's values are offered.</summary>
        public List<string> ValueListFilter { get; set; }

        /// <summary>The offered values: stored form and shown form.</summary>
        public List<Tuple<string, string>> ValueList { get; private set; }

        public ListCollectionView ListItemsView { get { return PropertyValue<ListCollectionView>(); } private set { SetPropertyValue(value); } }

        /// <summary>Builds the offered values from the parameter's values and the filter.</summary>
        public void InitEdit()
        {
            IEnumerable<string> values = Attachment.Values ?? ValueListFilter ?? new List<string>();
            if (ValueListFilter != null)
            {
                values = values.Where(v => ValueListFilter.Contains(v));
            }

            ValueList = values.Select(v => Tuple.Create(v, v)).ToList();
            ListItemsView = new ListCollectionView(ValueList.Select(v => new SimpleItemVM(v.Item2)).ToList());
        }

        public void InitValue()
        {
            Value = Attachment.Value;
        }

        public void InitNewValue()
        {
            NewValue = Value;
        }

        public void SetNewValue(string value)
        {
            NewValue = value;
        }

        /// <summary>Drops the pending value (always when forced, else only a changed one) and shows the last operation's status.</summary>
        public void Reset(bool force)
        {
            if (!force && !Update)
            {
                return;
            }

            InitValue();
            InitNewValue();
            StatusNotification = Attachment.OperationStatus == ParameterOperationStatus.Success
                ? string.Empty
                : EcodialParameterManager.ParameterOperationFailureText(Attachment.OperationStatus);
        }
    }
}
