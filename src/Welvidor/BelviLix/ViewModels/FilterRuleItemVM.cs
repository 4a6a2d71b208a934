/*
 * View model for one node in a tree of filter rules. Each node wraps its logic-rule, category,
 * parameter, operator and value choices in ListCollectionViews, and a selection in one list
 * updates the lists after it. Choosing a parameter marks which operators apply to it and refills
 * the value list from a dictionary keyed by parameter id. Choosing an operator can clear and
 * disable the value field. The add commands build a child node from cloned copies of this node's
 * lists and append it to SubFilterRules or SubFilterSets. The remove commands take the item out of
 * the parent node's collections. Optional delegates passed to the constructor can gate the add
 * commands.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Mail;
using System.Windows.Controls;
using System.Windows.Data;
using static Welvidor.BelviLix.ViewModels.FilterRuleItemVM;
using System.Linq;
using PmResources;

namespace Welvidor.BelviLix.ViewModels
{
    public class FilterRuleItemVM : SimpleItemVM
    {
        /// <summary>
        /// Callback with no arguments that decides whether an add command may run.
        /// </summary>
        public delegate bool CanAddRulesOrSetsDelegate();

        /// <summary>
        /// The five raw inputs are kept alongside their views so that AddNewItem can clone them for
        /// each child node.
        /// </summary>
        public List<SimpleItemVM> AvailLogicFilterRuleSimpleItem;
        public List<SimpleItemVM> AvailCategorySimpleItem;
        public List<SimpleItemVM> AvailParameterSimpleItem;
        public List<SimpleItemVM> AvailOperatorSimpleItem;
        /// <summary>
        /// Maps a parameter Id to the values offered for that parameter. A parameter with no entry
        /// gets an empty value list.
        /// </summary>
        public Dictionary<long, HashSet<string>> AllParameterValueItem;
        /// <summary>
        /// Backing list of AvailParameterValueList. It is refilled in place, because assigning a
        /// new list would leave the view bound to the old one.
        /// </summary>
        public List<string> AvailParameterValueItem;
        /// <summary>
        /// Node whose SubFilterRules and SubFilterSets hold this node. It is null for a root node,
        /// and for a root RemoveRule and RemoveSet do nothing.
        /// </summary>
        private FilterRuleItemVM m_parentItemVM;

        public FilterRuleItemVM(FilterRuleItemVM parentItem, List<SimpleItemVM> logicFilterRuleList, List<SimpleItemVM> availCategoryList, 
            List<SimpleItemVM> availParameterList, 
            List<SimpleItemVM> availOperatorList, 
            Dictionary<long, HashSet<string>> allParameterValueList) 
        {
            m_parentItemVM = parentItem;
            InitAllLists(logicFilterRuleList, availCategoryList, availParameterList, availOperatorList, allParameterValueList);
            // These commands have no can-execute check. The second constructor replaces the add
            // commands when gating delegates are given.
            RemoveRuleCmd = new RelayCommand(param => this.RemoveRule(param));
            RemoveSetCmd = new RelayCommand(param => this.RemoveSet(param));
            SubFilterRules = new ObservableCollection<FilterRuleItemVM>();
            SubFilterSets = new ObservableCollection<FilterRuleItemVM>();
            AddRuleCmd = new RelayCommand(param => this.AddRule(param));
            AddRulesEnabled = true;
            AddSetCmd = new RelayCommand(param => this.AddSet(param));
            AddSetsEnabled = true;
            // Operator ids for which ChangeValueField clears SelectedValue and disables the value
            // text box.
            m_nonValueOperators = new List<long>()
            {
                74780L,
                74793L,
                74794L
            };


        }
        /// <summary>
        /// A null delegate keeps the ungated add command built by the chained constructor. A
        /// non-null delegate is stored and used as the command's can-execute check.
        /// </summary>
        public FilterRuleItemVM(FilterRuleItemVM parentItem, List<SimpleItemVM> logicFilterRuleList, List<SimpleItemVM> availCategoryList, 
            List<SimpleItemVM> availParameterList, 
            List<SimpleItemVM> availOperatorList, 
            Dictionary<long, HashSet<string>> allParameterValueList, 
            CanAddRulesOrSetsDelegate canAddRules, 
            CanAddRulesOrSetsDelegate canAddSets ) : this(parentItem, logicFilterRuleList, availCategoryList, availParameterList, availOperatorList, allParameterValueList) 
        {
            if (canAddRules != null)
            {
                this.CanAddRuleExecuteDelegate = canAddRules;
                AddRuleCmd = new RelayCommand(
                param => this.AddRule(param),

                param => this.CanAddRulesExecute(param)
                );
            }
            if (canAddSets != null)
            {
                this.CanAddSetExecuteDelegate = canAddSets;
                AddSetCmd = new RelayCommand(
                param => this.AddSet(param),
                
                param => this.CanAddSetsExecute(param)
                );
            }
        }
        public CanAddRulesOrSetsDelegate CanAddRuleExecuteDelegate { get; set; }
        public CanAddRulesOrSetsDelegate CanAddSetExecuteDelegate { get; set; }

        #region Init
        /// <summary>
        /// Stores the raw lists before building the views, so later clones start from the same
        /// inputs. A null list becomes an empty view with its list disabled.
        /// </summary>
        private void InitAllLists(List<SimpleItemVM> logicFilterRuleList, List<SimpleItemVM> availCategoryList, 
            List<SimpleItemVM> availParameterList, List<SimpleItemVM> availOperatorList, Dictionary<long, HashSet<string>> availParameterValueList)
        {
            AvailLogicFilterRuleSimpleItem = logicFilterRuleList;
            AvailCategorySimpleItem = availCategoryList;
            AvailParameterSimpleItem = availParameterList;
            AvailOperatorSimpleItem = availOperatorList;
            AllParameterValueItem = availParameterValueList;
            InitLogicRuleList(logicFilterRuleList);
            InitCategoryList(availCategoryList);
            InitParameterList(availParameterList);
            InitOperatorList(availOperatorList);
            InitParameterValueList(availParameterValueList);
        }
        private void InitLogicRuleList(List<SimpleItemVM> logicFilterRuleList)
        {
            AvailLogicFilterRuleList = (logicFilterRuleList == null) ? new ListCollectionView(new List<object>()) :
                                                                    new ListCollectionView(logicFilterRuleList);
            AvailLogicFilterRuleList.CurrentChanged += AvailLogicFilterRuleList_CurrentChanged;
            LogicListEnabled = !AvailLogicFilterRuleList.IsEmpty;
        }
        private void InitCategoryList(List<SimpleItemVM> availCategoryList)
        {
            AvailCategoryList = (availCategoryList == null) ? new ListCollectionView(new List<object>()) : new ListCollectionView(availCategoryList);
            AvailCategoryList.CurrentChanged += AvailCategoryList_CurrentChanged;
            CategoryListEnabled = !AvailCategoryList.IsEmpty;
        }
        private void InitParameterList(List<SimpleItemVM> availParameterList)
        {
            AvailParameterList = (availParameterList == null) ? new ListCollectionView(new List<object>()) : 
                                                                new ListCollectionView(availParameterList);
            // Parameter selection does not come from the view's CurrentChanged event. It arrives
            // through the SelectedParameter setter, which raises this event.
            SelectedParameterChanged += OnSelectedParameterChanged;
            ParameterListEnabled = !AvailParameterList.IsEmpty;
        }
        private void InitOperatorList(List<SimpleItemVM> availOperatorList)
        {
            AvailOperatorList = (availOperatorList == null) ? new ListCollectionView(new List<object>()) : new ListCollectionView(availOperatorList);
            AvailOperatorList.CurrentChanged += AvailOperatorList_CurrentChanged;
            OperatorListEnabled = !AvailOperatorList.IsEmpty;
        }
        private void InitParameterValueList(Dictionary<long, HashSet<string>> availParameterValueList)
        {
            AvailParameterValueItem = new List<string>();
            AvailParameterValueList = new ListCollectionView(AvailParameterValueItem);
            AvailParameterValueList.CurrentChanged += AvailParameterValueList_CurrentChanged;
            OperatorListEnabled = !AvailOperatorList.IsEmpty;
        }
        #endregion // Init

        /// <summary>
        /// Copies the view's current item, which can be null, into SelectedLogicRule for binding.
        /// </summary>
        private void AvailLogicFilterRuleList_CurrentChanged(object sender, EventArgs e)
        {
            var selectedLogicRule = (SimpleItemVM)AvailLogicFilterRuleList.CurrentItem;
            SelectedLogicRule = selectedLogicRule;
        }
        public event EventHandler SelectedParameterChanged;
        /// <summary>
        /// Parameter selection drives the two lists that follow it: which operators apply, and
        /// which values are offered.
        /// </summary>
        private void OnSelectedParameterChanged(object sender, EventArgs e)
        {
            SimpleItemVM selectedParameter = SelectedParameter;
            ReOrderOperatorList(selectedParameter);
            ReOrderParameterValueList(selectedParameter);
        }
        /// <summary>
        /// A null current item, for example from an empty view, is ignored, so the last selected
        /// category is kept.
        /// </summary>
        private void AvailCategoryList_CurrentChanged(object sender, EventArgs e)
        {
            var selectedCategory = (SimpleItemVM)AvailCategoryList.CurrentItem;
            // ReOrderParameterList has an empty body, so a category selection changes only
            // SelectedCategory.
            if (selectedCategory != null)
            {
                SelectedCategory = selectedCategory;
                ReOrderParameterList(selectedCategory);
            }
        }
        private void AvailOperatorList_CurrentChanged(object sender, EventArgs e)
        {
            var selectedOperator = (SimpleItemVM)AvailOperatorList.CurrentItem;
            if (selectedOperator != null)
            {
                SelectedOperator = selectedOperator;
                ChangeValueField(SelectedOperator);
            }
        }
        /// <summary>
        /// Null or empty entries are skipped, so moving off the list does not erase a value already
        /// chosen or typed.
        /// </summary>
        private void AvailParameterValueList_CurrentChanged(object sender, EventArgs e)
        {
            var selectedValue = (string)AvailParameterValueList.CurrentItem;
            if (!string.IsNullOrEmpty(selectedValue))
            {
                SelectedValue = selectedValue;
            }
        }

        #region Binding Properties
        public SimpleItemVM SelectedLogicRule 
        {
            get => PropertyValue(() => SelectedLogicRule);
            set => SetPropertyValue(() => SelectedLogicRule, value);
        }
        public SimpleItemVM SelectedCategory
        {
            get => PropertyValue(() => SelectedCategory);
            set => SetPropertyValue(() => SelectedCategory, value);
        }
        /// <summary>
        /// The setter clears SelectedValue only when an existing parameter is replaced by a
        /// different one; the first selection keeps the value. SelectedParameterChanged fires on
        /// every set, even when the value is the same.
        /// </summary>
        public SimpleItemVM SelectedParameter
        {
            get => PropertyValue(() => SelectedParameter);
            set 
            {
                SimpleItemVM oldValue = SelectedParameter;
                SetPropertyValue(() => SelectedParameter, value);
                if ((oldValue != null) && (!oldValue.Equals(value)))
                {
                    SelectedValue = string.Empty;
                }
                SelectedParameterChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public string SelectedParameterText 
        {
            get => PropertyValue(() => SelectedParameterText);
            set => SetPropertyValue(() => SelectedParameterText, value);
        }
        public SimpleItemVM SelectedOperator
        {
            get => PropertyValue(() => SelectedOperator);
            set => SetPropertyValue(() => SelectedOperator, value);
        }
        public string SelectedValue 
        {
            get => PropertyValue(() => SelectedValue);
            set 
            {
                SetPropertyValue(() => SelectedValue, value);
                NotifyPropertyChanged(nameof(SelectedValue));
            } 
        }
        public bool LogicListEnabled 
        {
            get => PropertyValue(() => LogicListEnabled);
            set => SetPropertyValue(() => LogicListEnabled, value);
        }
        public bool CategoryListEnabled
        {
            get => PropertyValue(() => CategoryListEnabled);
            set => SetPropertyValue(() => CategoryListEnabled, value);
        }
        public bool ParameterListEnabled
        {
            get => PropertyValue(() => ParameterListEnabled);
            set => SetPropertyValue(() => ParameterListEnabled, value);
        }
        public bool OperatorListEnabled
        {
            get => PropertyValue(() => OperatorListEnabled);
            set => SetPropertyValue(() => OperatorListEnabled, value);
        }
        public bool ValueTextBoxEnabled 
        {
            get => PropertyValue(() => ValueTextBoxEnabled);
            set => SetPropertyValue(() => ValueTextBoxEnabled, value);
        }
        public bool ValueTextBoxEditable
        {
            get => PropertyValue(() => ValueTextBoxEditable);
            set => SetPropertyValue(() => ValueTextBoxEditable, value);
        }
        public bool IsSCDropDownOpen
        {
            get => PropertyValue(() => IsSCDropDownOpen);
            set => SetPropertyValue(() => IsSCDropDownOpen, value);
        }
        public bool AddRulesEnabled
        {
            get => PropertyValue(() => AddRulesEnabled);
            set => SetPropertyValue(() => AddRulesEnabled, value);
        }
        public bool AddSetsEnabled
        {
            get => PropertyValue(() => AddSetsEnabled);
            set => SetPropertyValue(() => AddSetsEnabled, value);
        }
        public bool AddRulesVisible
        {
            get => PropertyValue(() => AddRulesVisible);
            set => SetPropertyValue(() => AddRulesVisible, value);
        }
        public bool AddSetsVisible
        {
            get => PropertyValue(() => AddSetsVisible);
            set => SetPropertyValue(() => AddSetsVisible, value);
        }
        public ObservableCollection<FilterRuleItemVM> SubFilterRules { get; set; }
        public ObservableCollection<FilterRuleItemVM> SubFilterSets { get; set; }
        public ListCollectionView AvailLogicFilterRuleList { get; set; }
        public ListCollectionView AvailCategoryList { get; set; }
        public ListCollectionView AvailParameterList { get; set; }
        public ListCollectionView AvailOperatorList { get; set; }
        public ListCollectionView AvailParameterValueList { get; set; }
        public RelayCommand AddRuleCmd { get; set; }
        public RelayCommand AddSetCmd { get; set; }
        public RelayCommand RemoveRuleCmd { get; set; }
        public RelayCommand RemoveSetCmd { get; set; }
        #endregion // Binding Properties

        #region New Item
        /// <summary>
        /// Each operator's Model is read as an IList of the parameter models that operator applies
        /// to. Example: operator A lists P1 and P2, and operator B lists only P2. Selecting P1
        /// makes A visible and B hidden. If B was current, no visible match is found and the
        /// current item moves to the first one in the view.
        /// </summary>
        private void ReOrderOperatorList(SimpleItemVM filterRuleItemVm)
        {
            if (filterRuleItemVm?.Model == null)
                return;

            var previousSelectedItem = (SimpleItemVM)AvailOperatorList.CurrentItem;
            bool bSetNewCurrent = false;
            foreach (SimpleItemVM item in AvailOperatorList.SourceCollection)
            {
                item.IsVisible = (item.Model as System.Collections.IList).Contains(filterRuleItemVm.Model);
            }
            foreach (SimpleItemVM item in AvailOperatorList.SourceCollection)
            {
                // Keeps the previous operator selected when it is still valid for the new
                // parameter, matched by Id.
                if ((item.IsVisible) && (item.Id == previousSelectedItem.Id))
                {
                    bSetNewCurrent |= AvailOperatorList.MoveCurrentTo(item);
                }
            }
            if (!bSetNewCurrent)
            {
                AvailOperatorList.MoveCurrentToFirst();
            }
            // Refresh re-evaluates the view so that the new IsVisible values take effect.
            AvailOperatorList.Refresh();
        }
        /// <summary>
        /// Clears the value list first, so a parameter with no dictionary entry ends up with an
        /// empty list. Refresh is needed because a plain List raises no change notifications.
        /// </summary>
        private void ReOrderParameterValueList(SimpleItemVM filterRuleItemVm)
        {
            if (filterRuleItemVm?.Model == null)
                return;

            AvailParameterValueItem.Clear();
            if (AllParameterValueItem.TryGetValue(filterRuleItemVm.Id, out HashSet<string> valueList))
            {
                AvailParameterValueItem.AddRange(valueList);
            }

            AvailParameterValueList.Refresh();
        }
        private void ReOrderParameterList(SimpleItemVM filterRuleItemVm)
        {
            
        }

        List<long> m_nonValueOperators;
        /// <summary>
        /// Reads the operator from the view's current item rather than from the argument. When that
        /// operator's id is in m_nonValueOperators, SelectedValue is cleared and the text box is
        /// disabled. Otherwise the value is kept and the text box is enabled.
        /// </summary>
        private void ChangeValueField(SimpleItemVM filterRuleItemVm)
        {
            var operatorItem = (SimpleItemVM)AvailOperatorList.CurrentItem;
            bool valueFieldEnabled = !m_nonValueOperators.Contains(operatorItem.Id);
            SelectedValue = (valueFieldEnabled) ? SelectedValue : string.Empty;
            ValueTextBoxEnabled = valueFieldEnabled;
        }
        
        /// <summary>
        /// The child gets cloned item lists and a copied dictionary that still shares the HashSet
        /// objects. It is built with the six-argument constructor, so the can-add delegates are not
        /// passed on and the child's add commands are always enabled. It then copies this node's
        /// visibility and enabled flags.
        /// </summary>
        FilterRuleItemVM AddNewItem()
        {
            FilterRuleItemVM parentItem = this;
            List<SimpleItemVM> logicFilterRuleList = CloneItemList(AvailLogicFilterRuleSimpleItem);
            List<SimpleItemVM> availCategoryList = CloneItemList(AvailCategorySimpleItem);
            List<SimpleItemVM> availParameterList = CloneItemList(AvailParameterSimpleItem);
            List<SimpleItemVM> availOperatorList = CloneItemList(AvailOperatorSimpleItem);
            Dictionary<long, HashSet<string>> allParameterValueList = new Dictionary<long, HashSet<string>>(AllParameterValueItem);

            FilterRuleItemVM newItem = new FilterRuleItemVM(parentItem, 
                logicFilterRuleList,
                availCategoryList, 
                availParameterList, 
                availOperatorList,
                allParameterValueList);
            newItem.ApplySettings(AddRulesVisible, AddSetsVisible, CategoryListEnabled, ParameterListEnabled, OperatorListEnabled, ValueTextBoxEnabled);
            return newItem;
        }

        #endregion // New Item

        #region Button Actions
        private void AddRule(object obj)
        {
            FilterRuleItemVM newItem = AddNewItem();
            SubFilterRules.Add(newItem);
        }
        private void AddSet(object obj)
        {
            FilterRuleItemVM newItem = AddNewItem();
            SubFilterSets.Add(newItem);
        }
        /// <summary>
        /// Removal goes through the parent's collection. The command therefore only has an effect
        /// when obj is held in m_parentItemVM.SubFilterRules; an item that is not found there is
        /// left unchanged.
        /// </summary>
        private void RemoveRule(object obj)
        {
            FilterRuleItemVM filterRuleItemVM = obj as FilterRuleItemVM;
            if (filterRuleItemVM != null)
            {
                m_parentItemVM?.SubFilterRules.Remove(filterRuleItemVM);
            }
        }
        private void RemoveSet(object obj)
        {
            FilterRuleItemVM filterRuleItemVM = obj as FilterRuleItemVM;
            if (filterRuleItemVM != null)
            {
                m_parentItemVM?.SubFilterSets.Remove(filterRuleItemVM);
            }
        }

        /// <summary>
        /// Sets only the enabled flags. It does not check whether the lists contain any items.
        /// </summary>
        public void ApplySettings(bool categoryEnabled, bool parameterEnabled, bool operatorEnabled, bool valueEnabled)
        {
            CategoryListEnabled = categoryEnabled;
            ParameterListEnabled = parameterEnabled;
            OperatorListEnabled = operatorEnabled;
            ValueTextBoxEnabled = valueEnabled;
        }
        public void ApplySettings(bool addRulesVisible, bool addSetsVisible, bool categoryEnabled, bool parameterEnabled, bool operatorEnabled, bool valueEnabled)
        {
            AddRulesVisible = addRulesVisible;
            AddSetsVisible = addSetsVisible;
            ApplySettings(categoryEnabled, parameterEnabled, operatorEnabled, valueEnabled);
        }
        #endregion // Button Actions

        #region Utils
        // Can-execute checks for the add commands - call the custom callback
        // function passed in via constructor 
        public bool CanAddRulesExecute(object obj)
        {
            var canAction =  (CanAddRuleExecuteDelegate == null) ? true : CanAddRuleExecuteDelegate.Invoke();
            return canAction;
        }
        public bool CanAddSetsExecute(object obj)
        {
            var canAction = (CanAddSetExecuteDelegate == null) ? true : CanAddSetExecuteDelegate.Invoke();
            return canAction;
        }
        /// <summary>
        /// Null input is returned as null, and the receiving constructor then builds an empty view
        /// from it. Each copy comes from Clone, and then its Model is set to the original's Model.
        /// This means clones share the same Model object, which ReOrderOperatorList relies on when
        /// it compares models with Contains.
        /// </summary>
        public List<SimpleItemVM> CloneItemList(List<SimpleItemVM> simpleItemList)
        {
            if (simpleItemList == null)
                return simpleItemList;
            List<SimpleItemVM> newList = new List<SimpleItemVM>();
            foreach (SimpleItemVM item in simpleItemList)
            {
                SimpleItemVM newItem = (SimpleItemVM)item.Clone();
                newItem.Model = item.Model;
                newList.Add(newItem);
            }
            return newList;

        }
        #endregion //Utils
    }
}
