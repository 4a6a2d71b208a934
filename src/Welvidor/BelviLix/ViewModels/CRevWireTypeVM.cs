/*
 * Holds one editable row of a wire-type table. The constructor copies a WireTypeData into typed
 * input fields and selection views, and records each as a cell in m_fieldList, whose position is
 * the column number. Callers write values through the setColumnValue overloads, by position or,
 * for the option views, by WireTypeColumn, and attach their own change handlers to the cells.
 * Internal handlers set changesDone whenever a field changes to a valid value.
 * validateArrangements supplies the only error reported through INotifyDataErrorInfo, while
 * isValid also checks the range of each numeric cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using Welvidor.BelviLix.Electrical.Element;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;
using MagiRvtResources;

namespace Welvidor.BelviLix.ViewModels
{
    partial class CRevWireTypeVM : SimpleItemVM<WireTypeData>, Welvidor.WPFAPI.ViewModels.Interfaces.IModelDataSynchronizableVM, INotifyDataErrorInfo
    {
#region Constructor

        /// <summary>
        /// Builds every field from wtd, then registers its cell. The size fields must exist before
        /// initMaterialLists runs, because that method pairs them with the conductor material
        /// views. Each field's Value is assigned before its ValueChanged handler is attached, so
        /// loading the initial values does not count as a change.
        /// </summary>
        public CRevWireTypeVM(Int64 id, Int32 rowIndex, WireTypeData wtd) : base(wtd)
        {
            this.Id = id;
            this.rowIndex = rowIndex;

            // name and Text1 both take the element name; material takes the name of the element's
            // wire material.
            this.name = wtd.WireTypeElement.Name;
            this.Text1 = wtd.WireTypeElement.Name;
            this.material = wtd.WireTypeElement.WireMaterial.Name;

            // Cells are appended in column order: 0 RowIndex, 1 InUse, 2 Name, 3
            // CableClassification, 4 Material, 5 to 9 the conductor and arrangement cells from
            // initMaterialLists, 10 Weight, 11 Width, 12 Height, and 13 to 15 the phase, neutral
            // and PE counts. The Int32 setColumnValue overloads and isValid index by this
            // position, so inserting a cell shifts every later column.
            m_fieldList = new List<CRevWireTypeCell>();

            // The RowIndex, Name and Material cells carry no input field, so every setColumnValue
            // overload returns false for columns 0, 2 and 4.
            m_fieldList.Add(new CRevWireTypeCell(WireTypeColumn.RowIndex, ColumnType.Int, ""));

            // checkBoolValue accepts any value, so this field always validates.
            inUse = new CRevBoolField(id, null, new InputFieldVM<bool>.ValidationDelegate(this.checkBoolValue));
            this.inUse.Value = wtd.InUse;
            this.inUse.ValueChanged += this.onChangeBoolColumnValue;
            string groupHeader = CRevString.localStr(65732, "In use");
            m_fieldList.Add(new CRevWireTypeCell(WireTypeColumn.InUse, ColumnType.Bool, groupHeader, null, null, inUse, null));

            m_fieldList.Add(new CRevWireTypeCell(WireTypeColumn.Name, ColumnType.String, ""));

            // checkStringValue accepts any text, and isValid has no branch for String cells, so
            // this column never makes a row invalid.
            cableClassification = new CRevStringField(id, null, new InputFieldVM<string>.ValidationDelegate(this.checkStringValue));
            this.cableClassification.Value = wtd.CableClassification;
            this.cableClassification.ValueChanged += this.onChangeStringColumnValue;
            groupHeader = CRevString.localStr(65723, "Cable Classification");
            m_fieldList.Add(new CRevWireTypeCell(WireTypeColumn.CableClassification, ColumnType.String, groupHeader, null, null, null, cableClassification));

            m_fieldList.Add(new CRevWireTypeCell(WireTypeColumn.Material, ColumnType.String, ""));

            // The three size fields are not added to m_fieldList here; initMaterialLists wraps
            // each one in a StringAndDouble cell together with its material view.
            sizePh = new CRevDoubleField(id, null, new InputFieldVM<double>.ValidationDelegate(this.checkDoubleValue));
            this.sizePh.StringRepresentationFormat = "F2";
            this.sizePh.Value = wtd.PhSize;
            this.sizePh.ValueChanged += new EventHandler(onChangeDoubleColumnValue);

            sizeN = new CRevDoubleField(id, null, new InputFieldVM<double>.ValidationDelegate(this.checkDoubleValue));
            this.sizeN.StringRepresentationFormat = "F2";
            this.sizeN.Value = wtd.NSize;
            this.sizeN.ValueChanged += new EventHandler(onChangeDoubleColumnValue);

            sizePE = new CRevDoubleField(id, null, new InputFieldVM<double>.ValidationDelegate(this.checkDoubleValue));
            this.sizePE.StringRepresentationFormat = "F2";
            this.sizePE.Value = wtd.PESize;
            this.sizePE.ValueChanged += new EventHandler(onChangeDoubleColumnValue);

            // Appends cells 5 to 9, so it has to run after the five cells above and before Weight.
            initMaterialLists();

            // Only the weight, dimension and count fields receive this message; the size,
            // classification and in-use fields are created with null.
            string errMsg = CRevString.localStr(60554, "Invalid format");
            weight = new CRevDoubleField(id, errMsg, new InputFieldVM<double>.ValidationDelegate(this.checkDoubleValue));
            this.weight.StringRepresentationFormat = "F2";
            this.weight.Value = wtd.Weight;
            this.weight.ValueChanged += new EventHandler(onChangeDoubleColumnValue);
            groupHeader = CRevString.localStr(65712, "Weight");
            m_fieldList.Add(new CRevWireTypeCell(WireTypeColumn.Weight, ColumnType.Double, groupHeader, weight, null, null, null));

            width = new CRevDoubleField(id, errMsg, new InputFieldVM<double>.ValidationDelegate(this.checkDoubleValue));
            this.width.StringRepresentationFormat = "F2";
            this.width.Value = wtd.Width;
            this.width.ValueChanged += new EventHandler(onChangeDoubleColumnValue);
            groupHeader = CRevString.localStr(65714, "Diameter/Width");
            m_fieldList.Add(new CRevWireTypeCell(WireTypeColumn.Width, ColumnType.Double, groupHeader, width, null, null, null));

            height = new CRevDoubleField(id, errMsg, new InputFieldVM<double>.ValidationDelegate(this.checkDoubleValue));
            this.height.StringRepresentationFormat = "F2";
            this.height.Value = wtd.Height;
            this.height.ValueChanged += new EventHandler(onChangeDoubleColumnValue);
            groupHeader = CRevString.localStr(65716, "Height");
            m_fieldList.Add(new CRevWireTypeCell(WireTypeColumn.Height, ColumnType.Double, groupHeader, height, null, null, null));

            nbrOfPhases = new CRevIntField(id, errMsg, new InputFieldVM<int>.ValidationDelegate(this.checkIntValue));
            this.nbrOfPhases.Value = wtd.NumberOfPhases;
            this.nbrOfPhases.ValueChanged += this.onChangeIntColumnValue;
            groupHeader = CRevString.localStr(65718, "Number of phases");
            m_fieldList.Add(new CRevWireTypeCell(WireTypeColumn.NbrOfPhases, ColumnType.Int, groupHeader, null, nbrOfPhases, null, null));

            nbrOfNeutrals = new CRevIntField(id, errMsg, new InputFieldVM<int>.ValidationDelegate(this.checkIntValue));
            this.nbrOfNeutrals.Value = wtd.NumberOfNeutrals;
            this.nbrOfNeutrals.ValueChanged += this.onChangeIntColumnValue;
            groupHeader = CRevString.localStr(65720, "Number of neutrals");
            m_fieldList.Add(new CRevWireTypeCell(WireTypeColumn.NbrOfNeutrals, ColumnType.Int, groupHeader, null, nbrOfNeutrals, null, null));

            nbrOfPEs = new CRevIntField(id, errMsg, new InputFieldVM<int>.ValidationDelegate(this.checkIntValue));
            this.nbrOfPEs.Value = wtd.NumberOfPEs;
            this.nbrOfPEs.ValueChanged += this.onChangeIntColumnValue;
            groupHeader = CRevString.localStr(65722, "Number of PEs");
            m_fieldList.Add(new CRevWireTypeCell(WireTypeColumn.NbrOfPEs, ColumnType.Int, groupHeader, null, nbrOfPEs, null, null));
            
            // The flag is cleared once every field is set up. An attachment marked as draft starts
            // out as changed, so it counts as modified before any edit.
            m_changesDone = false;
            if (this.Attachment.IsDraft) m_changesDone = true;
        }

#endregion Constructor

#region Public methods
        /// <summary>
        /// Accepts only a String cell that has a string field, which is column 3 in the current
        /// order. The arrangement and insulation cells are String cells with no string field, so
        /// text sent to them returns false.
        /// </summary>
        public bool setColumnValue(Int32 column, String val)
        {
            CRevWireTypeCell fld = null;
            if (column >= 0 && column < m_fieldList.Count)
            {
                fld = m_fieldList[column];
                if (fld.type == ColumnType.String && fld.stringField != null)
                {
                    fld.stringField.Value = val;
                    GC.KeepAlive(this);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Succeeds only for the InUse cell at column 1; any other column, or an index outside the
        /// list, returns false.
        /// </summary>
        public bool setColumnValue(Int32 column, bool val)
        {
            CRevWireTypeCell fld = null;
            if (column >= 0 && column < m_fieldList.Count)
            {
                fld = m_fieldList[column];
                if (fld.type == ColumnType.Bool && fld.boolField != null)
                {
                    fld.boolField.Value = val;
                    GC.KeepAlive(this);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Chooses a selection view by column instead of by position. isPE matters only for
        /// ConductorArrangements, where it selects the PE view instead of the live one. Any column
        /// without a view, such as Weight, returns false. Once a view is chosen the result is true
        /// whether or not val is found; an unmatched val leaves that view with no current item.
        /// </summary>
        public bool setColumnValue(WireTypeColumn column, bool isPE, object val)
        {
            ListCollectionView fld = null;
            if (column == WireTypeColumn.PhaseConductor)
            {
                fld = this.materialsPh;
            }
            else if (column == WireTypeColumn.PEConductor)
            {
                fld = this.materialsPE;
            }
            else if (column == WireTypeColumn.ConductorArrangements)
            {
                fld = (isPE ? arrangementsPE : arrangements);
            }
            else if (column == WireTypeColumn.Insulations)
            {
                fld = insulations;
            }
            else if (column == WireTypeColumn.NeutralConductor)
            {
                fld = materialsN;
            }

            if (fld != null)
            {
                fld.MoveCurrentTo(val);
                GC.KeepAlive(this);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts only Int cells with an int field, which are columns 13 to 15. RowIndex at column
        /// 0 is an Int cell but has no field, so it returns false.
        /// </summary>
        public bool setColumnValue(Int32 column, Int32 val)
        {
            CRevWireTypeCell fld = null;
            if (column >= 0 && column < m_fieldList.Count)
            {
                fld = m_fieldList[column];
                if (fld.type == ColumnType.Int && fld.intField != null)
                {
                    fld.intField.Value = val;
                    GC.KeepAlive(this);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Accepts plain Double cells and the StringAndDouble conductor cells, whose double part is
        /// the size. For example, column 5 sets sizePh and column 10 sets weight.
        /// </summary>
        public bool setColumnValue(Int32 column, double val)
        {
            CRevWireTypeCell fld = null;
            if (column >= 0 && column < m_fieldList.Count)
            {
                fld = m_fieldList[column];
                if (fld.type == ColumnType.Double && fld.doubleField != null)
                {
                    fld.doubleField.Value = val;
                    GC.KeepAlive(this);
                    return true;
                }
                else
                {
                    if (fld.type == ColumnType.StringAndDouble && fld.doubleField != null)
                    {
                        fld.doubleField.Value = val;
                        GC.KeepAlive(this);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The handlers are added next to the internal onChange handlers, which keep running. The
        /// StringAndDouble cells take the double handler for their size field. Each call subscribes
        /// again, so calling this twice makes every handler run twice per change.
        /// </summary>
        public void setColumnChangeHandlers(EventHandler doubleColumnChangeHandler, EventHandler intColumnChangeHandlder, EventHandler boolColumnChangeHandlder, EventHandler stringColumnChangeHandlder)
        {
            CRevWireTypeCell fld = null;
            for (Int32 i = 0; i < m_fieldList.Count; i++)
            {
                fld = m_fieldList[i];
                if (fld.type == ColumnType.Double && fld.doubleField != null)
                {
                    fld.doubleField.ValueChanged += doubleColumnChangeHandler;
                }
                else if (fld.type == ColumnType.Int && fld.intField != null)
                {
                    fld.intField.ValueChanged += intColumnChangeHandlder;
                }
                else if (fld.type == ColumnType.Bool && fld.boolField != null)
                {
                    fld.boolField.ValueChanged += boolColumnChangeHandlder;
                }
                else if (fld.type == ColumnType.String && fld.stringField != null)
                {
                    fld.stringField.ValueChanged += stringColumnChangeHandlder;
                }
                else if (fld.type == ColumnType.StringAndDouble && fld.doubleField != null)
                {
                    fld.doubleField.ValueChanged += doubleColumnChangeHandler;
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Dispatches on columnId rather than on position, so this is not affected by cell order.
        /// Live handlers receive changes of the live arrangement, insulation, phase and neutral
        /// material views. PE handlers receive changes of the PE arrangement and PE material views.
        /// As with the field handlers, repeated calls add duplicate subscriptions.
        /// </summary>
        public void setConductorColumnChangeHandlers(EventHandler liveHandler, EventHandler peHandler)
        {
            CRevWireTypeCell fld = null;
            for (Int32 i = 0; i < m_fieldList.Count; i++)
            {
                fld = m_fieldList[i];
                switch (fld.columnId)
                {
                    case WireTypeColumn.ConductorArrangements:
                        fld.list.CurrentChanged += liveHandler;
                        fld.listPE.CurrentChanged += peHandler;
                        break;
                    case WireTypeColumn.Insulations:
                    case WireTypeColumn.PhaseConductor:
                    case WireTypeColumn.NeutralConductor:
                        fld.list.CurrentChanged += liveHandler;
                        break;
                    case WireTypeColumn.PEConductor:
                        fld.list.CurrentChanged += peHandler;
                        break;
                    default:
                        break;
                }
            }
            GC.KeepAlive(this);
        }
#endregion Public methods

#region Public properties
        /// <summary>
        /// This parameter is maintained for ordering columns and rows in the UI.
        /// </summary>
        public virtual Int32 rowIndex
        {
            // Like every property here, the value lives in the base class's property store under a
            // string key that matches the property name. Renaming a property without its key
            // separates the two.
            get
            {
                Int32 __ret = base.PropertyValue<Int32>("rowIndex");
                return __ret;
            }
            set
            {
                base.SetPropertyValue<Int32>("rowIndex", value);
            }
        }

        public virtual CRevBoolField inUse
        {
            get
            {
                CRevBoolField __ret = base.PropertyValue<CRevBoolField>("inUse");
                return __ret;
            }
            set
            {
                base.SetPropertyValue<CRevBoolField>("inUse", value);
            }
        }
        /// <summary>
        /// Name of wire type used in Revit hence in the UI.
        /// </summary>
        public virtual String name
        {
            get
            {
                String __ret = base.PropertyValue<String>("name");
                return __ret;
            }
            set
            {
                base.SetPropertyValue<String>("name", value);
            }
        }
        /// <summary>
        /// Material of the wire.
        /// </summary>
        public virtual String material
        {
            get
            {
                String __ret = base.PropertyValue<String>("material");
                return __ret;
            }
            set
            {
                base.SetPropertyValue<String>("material", value);
            }
        }
        public virtual CRevDoubleField weight
        {
            get
            {
                CRevDoubleField __ret = base.PropertyValue<CRevDoubleField>("weight");
                return __ret;
            }
            set
            {
                base.SetPropertyValue<CRevDoubleField>("weight", value);
            }
        }
        public virtual CRevDoubleField width
        {
            get
            {
                CRevDoubleField __ret = base.PropertyValue<CRevDoubleField>("width");
                return __ret;
            }
            set
            {
                base.SetPropertyValue<CRevDoubleField>("width", value);
            }
        }
        public virtual CRevDoubleField height
        {
            get
            {
                CRevDoubleField __ret = base.PropertyValue<CRevDoubleField>("height");
                return __ret;
            }
            set
            {
                base.SetPropertyValue<CRevDoubleField>("height", value);
            }
        }
        /// <summary>
        /// Number of phases.
        /// </summary>
        public virtual CRevIntField nbrOfPhases
        {
            get
            {
                CRevIntField __ret = base.PropertyValue<CRevIntField>("nbrOfPhases");
                return __ret;
            }
            set
            {
                base.SetPropertyValue<CRevIntField>("nbrOfPhases", value);
            }
        }
        /// <summary>
        /// Number of neutrals.
        /// </summary>
        public virtual CRevIntField nbrOfNeutrals
        {
            get
            {
                CRevIntField __ret = base.PropertyValue<CRevIntField>("nbrOfNeutrals");
                return __ret;
            }
            set
            {
                base.SetPropertyValue<CRevIntField>("nbrOfNeutrals", value);
            }
        }
        /// <summary>
        /// Number of possible protection or separates earth wires.
        /// </summary>
        public virtual CRevIntField nbrOfPEs
        {
            get
            {
                CRevIntField __ret = base.PropertyValue<CRevIntField>("nbrOfPEs");
                return __ret;
            }
            set
            {
                base.SetPropertyValue<CRevIntField>("nbrOfPEs", value);
            }
        }
        public virtual CRevStringField cableClassification
        {
            get
            {
                CRevStringField __ret = base.PropertyValue<CRevStringField>("cableClassification");
                return __ret;
            }
            set
            {
                base.SetPropertyValue<CRevStringField>("cableClassification", value);
            }
        }
        /// <summary>
        /// Material of the PE conductor.
        /// </summary>
        public virtual ListCollectionView materialsPE 
        {
            // Each row creates its own ListCollectionView over the shared static list, so rows
            // keep separate current selections while sharing the same item objects.
            get
            {
                ListCollectionView __ret = base.PropertyValue<ListCollectionView>("materialsPE");
                return __ret;
            }
            set
            {
                base.SetPropertyValue<ListCollectionView>("materialsPE", value);
            }
        }
        /// <summary>
        ///  Material of the phase conductor.
        /// </summary>
        public virtual ListCollectionView materialsPh 
        {
            get
            {
                ListCollectionView __ret = base.PropertyValue<ListCollectionView>("materialsPh");
                return __ret;
            }
            set
            {
                base.SetPropertyValue<ListCollectionView>("materialsPh", value);
            }
        }
        /// <summary>
        ///  Material of the neutral conductor.
        /// </summary>
        public virtual ListCollectionView materialsN 
        {
            get
            {
                ListCollectionView __ret = base.PropertyValue<ListCollectionView>("materialsN");
                return __ret;
            }
            set
            {
                base.SetPropertyValue<ListCollectionView>("materialsN", value);
            }
        }
        /// <summary>
        /// Arrangement of the possible PE conductors.
        /// </summary>
        public virtual ListCollectionView arrangementsPE 
        {
            get
            {
                ListCollectionView __ret = base.PropertyValue<ListCollectionView>("arrangementsPE");
                return __ret;
            }
            set
            {
                base.SetPropertyValue<ListCollectionView>("arrangementsPE", value);
            }
        }
        /// <summary>
        /// Arrangement of the live conductors.
        /// </summary>
        public virtual ListCollectionView arrangements 
        {
            get
            {
                ListCollectionView __ret = base.PropertyValue<ListCollectionView>("arrangements");
                return __ret;
            }
            set
            {
                base.SetPropertyValue<ListCollectionView>("arrangements", value);
            }
        }
        /// <summary>
        /// Wire insulation.
        /// </summary>
        public virtual ListCollectionView insulations 
        {
            get
            {
                ListCollectionView __ret = base.PropertyValue<ListCollectionView>("insulations");
                return __ret;
            }
            set
            {
                base.SetPropertyValue<ListCollectionView>("insulations", value);
            }
        }
        /// <summary>
        /// Size of PE conductor.
        /// </summary>
        public virtual CRevDoubleField sizePE 
        {
            get
            {
                CRevDoubleField __ret = base.PropertyValue<CRevDoubleField>("sizePE");
                return __ret;
            }
            set
            {
                base.SetPropertyValue<CRevDoubleField>("sizePE", value);
            }
        }
        /// <summary>
        /// Size of phase conductor.
        /// </summary>
        public virtual CRevDoubleField sizePh 
        {
            get
            {
                CRevDoubleField __ret = base.PropertyValue<CRevDoubleField>("sizePh");
                return __ret;
            }
            set
            {
                base.SetPropertyValue<CRevDoubleField>("sizePh", value);
            }
        }
        /// <summary>
        /// Size of neutral conductor.
        /// </summary>
        public virtual CRevDoubleField sizeN 
        {
            get
            {
                CRevDoubleField __ret = base.PropertyValue<CRevDoubleField>("sizeN");
                return __ret;
            }
            set
            {
                base.SetPropertyValue<CRevDoubleField>("sizeN", value);
            }
        }

        /// <summary>
        /// Required by the interface INotifyDataErrorInfo
        /// </summary>
        public virtual Boolean HasErrors
        {
            // Reflects only the live and PE arrangement rule. Out-of-range numbers in the input
            // fields do not set it; isValid checks those separately.
            get
            {
                Boolean __ret = false;
                String error = null;
                error = validateArrangements();
                if (!String.IsNullOrEmpty(error))
                {
                    GC.KeepAlive(this);
                    return true;
                }
                return __ret;
            }
        }

        /// <summary>
        /// Required by the interface INotifyDataErrorInfo
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public virtual System.Collections.IEnumerable GetErrors(String propertyName)
        {
            // propertyName is ignored, so every property name, including null or empty, gets the
            // same result. That result is a new list holding at most one message, and it is empty
            // when the arrangements are consistent.
            String error;
            System.Collections.Generic.List<String> errors;
            error = null;
            errors = new System.Collections.Generic.List<String>();
            error = validateArrangements();
            if (!String.IsNullOrEmpty(error))
            {
                errors.Add(error);
            }
            GC.KeepAlive(this);
            return errors;
        }

        /// <summary>
        /// Required by the interface INotifyDataErrorInfo
        /// </summary>
        public virtual event System.EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> ErrorsChanged
        {
            // Handlers are kept in m_errorsChanged with Delegate.Combine and Remove. Removing a
            // handler that was never added leaves the list unchanged.
            add
            {
                m_errorsChanged = (EventHandler<System.ComponentModel.DataErrorsChangedEventArgs>)System.Delegate.Combine(m_errorsChanged, value);
                GC.KeepAlive(this);
            }
            remove
            {
                m_errorsChanged = (EventHandler<System.ComponentModel.DataErrorsChangedEventArgs>)System.Delegate.Remove(m_errorsChanged, value);
                GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// Required by the interface INotifyDataErrorInfo
        /// </summary>
        protected virtual void raise_ErrorsChanged(object value0, System.ComponentModel.DataErrorsChangedEventArgs value1)
        {
            // Copying the delegate to a local before the null check means the check and the call
            // use the same invocation list, even if a handler is removed in between.
            System.EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> eh = m_errorsChanged;
            if (eh == null) return;
            eh(value0, value1);
        }
        /// <summary>
        /// Becomes true on a draft attachment or on any valid field edit. Nothing in the field
        /// handlers clears it; only this setter does.
        /// </summary>
        public bool changesDone
        {
            get
            {
                bool ret = m_changesDone;
                return ret;
            }
            set
            {
                m_changesDone = value;
            }
        }

        /// <summary>
        /// The checks run in order: a row that is not in use is never valid, then the arrangement
        /// rule, then the per-cell range checks. The first failure decides the result.
        /// </summary>
        public bool isValid
        {
            get
            {
                bool ret = false;
                if (this.InUse == false)
                {
                    ret = false;
                }
                else if (this.HasErrors)
                {
                    ret = false;
                }
                else
                {
                    CRevWireTypeCell fld = null;
                    // Starts at 3 to skip the RowIndex, InUse and Name cells. This depends on the
                    // constructor adding them first.
                    for (int i = 3; i < m_fieldList.Count; i++)
                    {
                        fld = m_fieldList[i];
                        // Cells with requiresValidation unset are skipped regardless of their
                        // value.
                        if (fld == null || !fld.requiresValidation) continue;

                        // Only Double, Int, Bool and StringAndDouble cells with a field are
                        // checked. String cells, including the arrangement and insulation cells,
                        // fall through, and the arrangement rule is covered by HasErrors above.
                        if (fld.type == ColumnType.Double && fld.doubleField != null)
                        {
                            if (!fld.doubleField.IsValueValid) return false;
                        }
                        else if (fld.type == ColumnType.Int && fld.intField != null)
                        {
                            if (!fld.intField.IsValueValid) return false;
                        }
                        else if (fld.type == ColumnType.Bool && fld.boolField != null)
                        {
                            if (!fld.boolField.IsValueValid) return false;
                        }
                        else if (fld.type == ColumnType.StringAndDouble && fld.doubleField != null)
                        {
                            if (!fld.doubleField.IsValueValid) return false;
                        }
                    }

                    GC.KeepAlive(this);
                    ret = true;
                }                
                return ret;
            }
        }

        public override object Clone()
        {
            // The copy is built by the constructor from the same Attachment, so before CloneTo
            // runs its fields hold the WireTypeData values rather than this row's edited field
            // values.
            CRevWireTypeVM ret = new CRevWireTypeVM(this.Id, this.rowIndex, this.Attachment);
            this.CloneTo(ret);
            return ret;
        }

#endregion Public properties

#region private methods

        /// <summary>
        /// Accepts 0 through 9999 inclusive. The negated form also rejects NaN, because both
        /// comparisons are false for NaN. So 9999.0 passes, while -0.01 and NaN fail with the range
        /// message.
        /// </summary>
        private bool checkDoubleValue(double val, ref string err)
        {
            if (!(val >= 0 && val <= 9999))
            {
                err = CRevString.localStr(204, "0 ... 9999.");
                GC.KeepAlive(this);
                return false;
            }
            err = "";
            return true;
        }

        /// <summary>
        /// Same inclusive range as checkDoubleValue and the same message: 0 and 9999 pass, while -1
        /// and 10000 fail.
        /// </summary>
        private bool checkIntValue(int val, ref string err)
        {
            if (val < 0 || val > 9999)
            {
                err = CRevString.localStr(204, "0 ... 9999.");
                GC.KeepAlive(this);
                return false;
            }
            err = "";
            return true;
        }

        /// <summary>
        /// Bool and string fields always validate, and their error text is set to empty.
        /// </summary>
        private bool checkBoolValue(bool val, ref string err)
        {
            err = "";
            return true;
        }

        private bool checkStringValue(string val, ref string err)
        {
            err = "";
            return true;
        }

        /// <summary>
        /// Builds the option lists once for all instances, then gives this row its own views and
        /// appends the cells for columns 5 to 9 in a fixed order. Each view starts on the entry
        /// whose id matches the stored conductor property.
        /// </summary>
        private void initMaterialLists()
        {
            SimpleItemVM item = null;
            string ttlh = null;
            // If any one of the six static lists is null, all six are recreated, replacing any
            // lists that already existed.
            if (sm_arrangements == null || sm_arrangementsPE == null || sm_materialsPh == null || sm_materialsPe == null || sm_insulations == null || sm_materialsN == null)
            {
                sm_materialsPh = new List<Welvidor.WPFAPI.ViewModels.SimpleItemVM>(2);
                sm_materialsPe = new List<Welvidor.WPFAPI.ViewModels.SimpleItemVM>(2);
                sm_arrangements = new List<Welvidor.WPFAPI.ViewModels.SimpleItemVM>(3);
                sm_arrangementsPE = new List<Welvidor.WPFAPI.ViewModels.SimpleItemVM>(2);
                sm_insulations = new List<Welvidor.WPFAPI.ViewModels.SimpleItemVM>(6);
                sm_materialsN = new List<Welvidor.WPFAPI.ViewModels.SimpleItemVM>(2);
                // Each item's id is the enum value cast to Int64, which is what setColumnValue and
                // validateArrangements compare against. All items in one list share a Role value,
                // and both arrangement lists use the same one.
                item = new SimpleItemVM(ElectricalLocalizations.EcodialParamValue_Copper, (Int64)MaterialType.Copper);
                item.Role = 10;
                sm_materialsPh.Add(item);
                item = new SimpleItemVM(ElectricalLocalizations.EcodialParamValue_Aluminium, (Int64)MaterialType.Alumium);
                item.Role = 10;
                sm_materialsPh.Add(item);

                item = new SimpleItemVM(ElectricalLocalizations.EcodialParamValue_Copper, (Int64)MaterialType.Copper);
                item.Role = 15;
                sm_materialsPe.Add(item);
                item = new SimpleItemVM(ElectricalLocalizations.EcodialParamValue_Aluminium, (Int64)MaterialType.Alumium);
                item.Role = 15;
                sm_materialsPe.Add(item);

                item = new SimpleItemVM(ElectricalLocalizations.EcodialParamValue_Multi_core, (Int64)WireArrangement.MultiCore);
                item.Role = 11;
                sm_arrangements.Add(item);
                item = new SimpleItemVM(ElectricalLocalizations.EcodialParamValue_Single_core, (Int64)WireArrangement.SingleCore);
                item.Role = 11;
                sm_arrangements.Add(item);
                item = new SimpleItemVM(ElectricalLocalizations.EcodialParamValue_Insulated, (Int64)WireArrangement.Insulated);
                item.Role = 11;
                sm_arrangements.Add(item);

                item = new SimpleItemVM(ElectricalLocalizations.EcodialParamValue_IncludedPE, (Int64)WireArrangement.IncludedPE);
                item.Role = 11;
                sm_arrangementsPE.Add(item);
                item = new SimpleItemVM(ElectricalLocalizations.EcodialParamValue_SeparatedPE, (Int64)WireArrangement.SeparatePE);
                item.Role = 11;
                sm_arrangementsPE.Add(item);

                item = new SimpleItemVM(ElectricalLocalizations.EcodialParamValue_PR, (Int64)WireInsulation.PR);
                item.Role = 13;
                sm_insulations.Add(item);
                item = new SimpleItemVM(ElectricalLocalizations.EcodialParamValue_Pvc, (Int64)WireInsulation.PVC);
                item.Role = 13;
                sm_insulations.Add(item);
                item = new SimpleItemVM(ElectricalLocalizations.EcodialParamValue_Halogenfree70, (Int64)WireInsulation.halogenFree70);
                item.Role = 13;
                sm_insulations.Add(item);
                item = new SimpleItemVM(ElectricalLocalizations.EcodialParamValue_Halogenfree90, (Int64)WireInsulation.halogenFree90);
                item.Role = 13;
                sm_insulations.Add(item);
                item = new SimpleItemVM(ElectricalLocalizations.EcodialParamValue_Rubber70, (Int64)WireInsulation.rubber70);
                item.Role = 13;
                sm_insulations.Add(item);
                item = new SimpleItemVM(ElectricalLocalizations.EcodialParamValue_Rubber85, (Int64)WireInsulation.rubber85);
                item.Role = 13;
                sm_insulations.Add(item);

                item = new SimpleItemVM(ElectricalLocalizations.EcodialParamValue_Copper, (Int64)MaterialType.Copper);
                item.Role = 16;
                sm_materialsN.Add(item);
                item = new SimpleItemVM(ElectricalLocalizations.EcodialParamValue_Aluminium, (Int64)MaterialType.Alumium);
                item.Role = 16;
                sm_materialsN.Add(item);
            }
            //------------------------------------------------------
            this.materialsPh = new ListCollectionView(sm_materialsPh);
            // ListCollectionView locates the new item by the items' equality. When nothing in the
            // list matches it, the view has no current item.
            this.materialsPh.MoveCurrentTo(new SimpleItemVM("dmy", (Int64)Attachment.ConductorProperties.PhaseConductorCore));
            // The handler is attached after the initial selection, so loading the stored value
            // does not raise onConductorOptionsChange.
            this.materialsPh.CurrentChanged += new EventHandler(onConductorOptionsChange);
            ttlh = CRevString.localStr(73830, "Phase Conductor");
            // The cell pairs the phase size field with its material view. That is why it is a
            // StringAndDouble cell, reachable by setColumnValue with a double or with a
            // WireTypeColumn.
            m_fieldList.Add(new CRevWireTypeCell(WireTypeColumn.PhaseConductor, ColumnType.StringAndDouble, ttlh, sizePh, materialsPh));
            //------------------------------------------------------
            this.materialsN = new ListCollectionView(sm_materialsN);
            this.materialsN.MoveCurrentTo(new SimpleItemVM("dmy", (Int64)Attachment.ConductorProperties.NeutralConductorCore));
            this.materialsN.CurrentChanged += new EventHandler(onConductorOptionsChange);
            ttlh = CRevString.localStr(73730, "Neutral Conductor");
            m_fieldList.Add(new CRevWireTypeCell(WireTypeColumn.NeutralConductor, ColumnType.StringAndDouble, ttlh, sizeN, materialsN));
            //------------------------------------------------------
            this.materialsPE = new ListCollectionView(sm_materialsPe);
            this.materialsPE.MoveCurrentTo(new SimpleItemVM("dmy", (Int64)Attachment.ConductorProperties.PEConductorCore));
            this.materialsPE.CurrentChanged += new EventHandler(onConductorOptionsChange);
            ttlh = CRevString.localStr(73832, "PE Conductor");
            m_fieldList.Add(new CRevWireTypeCell(WireTypeColumn.PEConductor, ColumnType.StringAndDouble, ttlh, sizePE, materialsPE));
            //------------------------------------------------------
            this.arrangements = new ListCollectionView(sm_arrangements);
            this.arrangements.MoveCurrentTo(new SimpleItemVM("dmy", (Int64)Attachment.ConductorProperties.LiveConductorType));
            this.arrangements.CurrentChanged += new EventHandler(onConductorOptionsChange);
            this.arrangementsPE = new ListCollectionView(sm_arrangementsPE);
            this.arrangementsPE.MoveCurrentTo(new SimpleItemVM("dmy", (Int64)Attachment.ConductorProperties.PEConductorType));
            this.arrangementsPE.CurrentChanged += new EventHandler(onConductorOptionsChange);
            ttlh = CRevString.localStr(65728, "Conductor Arrangements");
            // A single cell carries both the live and the PE arrangement views.
            // setConductorColumnChangeHandlers routes each of them to a different handler.
            m_fieldList.Add(new CRevWireTypeCell(WireTypeColumn.ConductorArrangements, ColumnType.String, ttlh, arrangements, arrangementsPE));
            //------------------------------------------------------
            this.insulations = new ListCollectionView(sm_insulations);
            this.insulations.MoveCurrentTo(new SimpleItemVM("dmy", (Int64)Attachment.ConductorProperties.Insulation));
            this.insulations.CurrentChanged += new EventHandler(onConductorOptionsChange);
            ttlh = CRevString.localStr(65729, "Cable Insulation");
            // Insulation has no PE counterpart, so the second view slot is null, and only the live
            // handler is attached to it.
            m_fieldList.Add(new CRevWireTypeCell(WireTypeColumn.Insulations, ColumnType.String, ttlh, insulations, null));
        }

        private void onChangeDoubleColumnValue(object sender, EventArgs e)
        {
            CRevDoubleField fld = null;
            fld = (CRevDoubleField)sender;
            // The flag is OR-ed with the field's validity, so an invalid entry never sets it and a
            // later invalid entry never clears it. For example, typing 12000 into weight fails
            // checkDoubleValue and leaves a false flag false.
            m_changesDone = m_changesDone | fld.IsValueValid;
            GC.KeepAlive(this);
        }

        private void onChangeIntColumnValue(object sender, EventArgs e)
        {
            CRevIntField fld = null;
            fld = (CRevIntField)sender;
            m_changesDone = m_changesDone | fld.IsValueValid;
            GC.KeepAlive(this);
        }
        private void onChangeBoolColumnValue(object sender, EventArgs e)
        {
            CRevBoolField fld = null;
            fld = (CRevBoolField)sender;
            m_changesDone = m_changesDone | fld.IsValueValid;
            GC.KeepAlive(this);
        }

        private void onChangeStringColumnValue(object sender, EventArgs e)
        {
            CRevStringField fld = null;
            fld = (CRevStringField)sender;
            m_changesDone = m_changesDone | fld.IsValueValid;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns a message only when the live arrangement is single core and the PE arrangement
        /// is anything other than separated. For example, SingleCore with IncludedPE gives the
        /// message, while MultiCore with IncludedPE or SingleCore with SeparatePE give an empty
        /// string.
        /// </summary>
        string validateArrangements()
        {
            SimpleItemVM larr = null;
            SimpleItemVM pearr = null;
            larr = this.arrangements.CurrentItem as SimpleItemVM;
            pearr = this.arrangementsPE.CurrentItem as SimpleItemVM;
            // With no current item in either view, for example after a MoveCurrentTo that found no
            // match, the rule cannot be applied and no error is reported.
            if (larr == null || pearr == null)
            {
                GC.KeepAlive(this);
                return string.Empty;
            }
            if (larr.Id == (int)WireArrangement.SingleCore && pearr.Id != (int)WireArrangement.SeparatePE)
            {
                string errMsg = CRevString.localStr(65730, "Separated PE required.");
                GC.KeepAlive(this);
                return errMsg;
            }
            GC.KeepAlive(this);
            return string.Empty;
        }
#endregion private methods

#region Private fields

        /// <summary>
        /// Holds the ErrorsChanged subscribers directly, which is what the custom add and remove
        /// accessors work on.
        /// </summary>
        EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> m_errorsChanged;

        /// <summary>
        /// Backing store for changesDone, written by the constructor and by the four onChange
        /// handlers.
        /// </summary>
        bool m_changesDone;

        /// <summary>
        /// To know which fields have to be drawn as what in the UI.
        /// </summary>
        List<CRevWireTypeCell> m_fieldList;
        
        // Although the rest of the view models use simple lists to create the combo boxes, this screen was already defined using
        // List Collection Views, so we do not want it that much ordered as the combo list boxes, bet at least, with different
        // content regarding weather we are seeing the phase or the PE combo box.
        private static List<SimpleItemVM> sm_materialsPe;
        private static List<SimpleItemVM> sm_materialsPh;
        private static List<SimpleItemVM> sm_arrangements;
        private static List<SimpleItemVM> sm_arrangementsPE;
        private static List<SimpleItemVM> sm_insulations;
        private static List<SimpleItemVM> sm_materialsN;
#endregion Private fields
    }
}
