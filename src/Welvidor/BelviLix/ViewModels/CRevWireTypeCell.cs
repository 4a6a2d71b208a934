/*
 * Provides WPF view-model objects for editing wire types. Four thin subclasses of InputFieldVM,
 * for double, int, bool and string values, each add a hostId taken from the constructor's wTypeId
 * argument. They pass the format error text, and optionally a validation delegate, to the base
 * class. CRevWireTypeCell describes one cell of a wire type row: its column, title and ColumnType,
 * plus whichever input fields or ListCollectionView lists the chosen constructor supplies, with
 * the rest left null. requiresValidation uses the type and the fields that are set to decide
 * whether the cell needs checking.
 */
using System;
using Welvidor.WPFAPI.ViewModels;
using System.Windows.Data;


namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// DataContext for Double files in InputFieldVM.xaml
    /// </summary>
    [System.Reflection.DefaultMember("Item")]
    public class CRevDoubleField : InputFieldVM<double>
    {
        /// <summary>
        /// Stores the wTypeId passed to either constructor, exposed through hostId.
        /// </summary>
        private long m_hostId;

        /// <summary>
        /// Overload for input that must also pass a validation delegate; the base class receives
        /// both the format error text and the delegate.
        /// </summary>
        public CRevDoubleField(long wTypeId, string inputFormatError, ValidationDelegate validation)
              : base(inputFormatError, validation)
        {

            this.hostId = wTypeId;
        }
        /// <summary>
        /// Overload without a validation delegate; only the format error text reaches the base
        /// class.
        /// </summary>
        public CRevDoubleField(long wTypeId, string inputFormatError)
           : base(inputFormatError)
        {
            this.hostId = wTypeId;
        }


        public long hostId
        {
            get
            {
                var returnValue = this.m_hostId;
                return returnValue;
            }

            set
            {
                this.m_hostId = value;
            }
        }

    }
    /// <summary>
    /// DataContext for Integer files in InputFieldVM.xaml
    /// </summary>
    [System.Reflection.DefaultMember("Item")]
    public class CRevIntField : InputFieldVM<int>
    {
        /// <summary>
        /// Same role as in CRevDoubleField: holds the wTypeId given to either constructor.
        /// </summary>
        private long m_hostId;

        public CRevIntField(long wTypeId, string inputFormatError, ValidationDelegate validation)
              : base(inputFormatError, validation)
        {

            this.hostId = wTypeId;
        }

        public CRevIntField(long wTypeId, string inputFormatError)
           : base(inputFormatError)
        {
            this.hostId = wTypeId;
        }


        public long hostId
        {
            get
            {
                var returnValue = this.m_hostId;
                return returnValue;
            }

            set
            {
                this.m_hostId = value;
            }
        }

    }
    /// <summary>
    /// DataContext for Bool files in InputFieldVM.xaml
    /// </summary>
    [System.Reflection.DefaultMember("Item")]
    public class CRevBoolField : InputFieldVM<bool>
    {
        private long m_hostId;

        /// <summary>
        /// Like the other field classes, both constructors only store the id; all value handling is
        /// left to InputFieldVM&lt;bool&gt;.
        /// </summary>
        public CRevBoolField(long wTypeId, string inputFormatError, ValidationDelegate validation)
              : base(inputFormatError, validation)
        {

            this.hostId = wTypeId;
        }
        public CRevBoolField(long wTypeId, string inputFormatError)
            : base(inputFormatError)
        {
            this.hostId = wTypeId;
        }


        public long hostId
        {
            get
            {
                var returnValue = this.m_hostId;
                return returnValue;
            }

            set
            {
                this.m_hostId = value;
            }
        }

    }

    /// <summary>
    /// DataContext for String files in InputFieldVM.xaml
    /// </summary>
    [System.Reflection.DefaultMember("Item")]
    public class CRevStringField : InputFieldVM<string>
    {
        /// <summary>
        /// Holds the wTypeId for string input, set by both constructors.
        /// </summary>
        private long m_hostId;

        public CRevStringField(long wTypeId, string inputFormatError, ValidationDelegate validation)
              : base(inputFormatError, validation)
        {

            this.hostId = wTypeId;

        }
        public CRevStringField(long wTypeId, string inputFormatError)
           : base(inputFormatError)
        {
            this.hostId = wTypeId;
        }


        public long hostId
        {
            get
            {
                var returnValue = this.m_hostId;
                return returnValue;
            }

            set
            {
                this.m_hostId = value;
            }
        }

    }

    /// <summary>
    /// DataContext class for each cell of a wire type row.
    /// It binds each cell to the column type, either InputFieldVM class or ComboboBox class or simple String. 
    /// </summary>
    class CRevWireTypeCell
    {
        WireTypeColumn m_columnId;
        string m_title;
        ColumnType m_type;
        /// <summary>
        /// All four input fields are set only by the constructor that takes them all; the double
        /// field can also come alone, together with a single list.
        /// </summary>
        Welvidor.WPFAPI.ViewModels.InputFieldVM<double> m_doubleField;
        Welvidor.WPFAPI.ViewModels.InputFieldVM<string> m_stringField;
        Welvidor.WPFAPI.ViewModels.InputFieldVM<int> m_intField;
        Welvidor.WPFAPI.ViewModels.InputFieldVM<bool> m_boolField;
        /// <summary>
        /// m_list is set by the double-field constructor and the two-list constructor; m_listPE is
        /// set only by the two-list one.
        /// </summary>
        private ListCollectionView m_list;
        private ListCollectionView m_listPE;

        /// <summary>
        /// Cell with a numeric input and one list; the string, int and bool fields and listPE stay
        /// null, so requiresValidation returns false for it.
        /// </summary>
        public CRevWireTypeCell(WireTypeColumn column, ColumnType type, string title, InputFieldVM<double> doubleField, ListCollectionView list)
        {
            this.type = type;
            this.columnId = column;
            this.title = title;
            this.doubleField = doubleField;
            this.stringField = null;
            this.intField = null;
            this.boolField = null;
            this.list = list;
            this.listPE = null;

        }
        /// <summary>
        /// Cell that shows two lists and has no input fields; because double and int are both null,
        /// requiresValidation returns false.
        /// </summary>
        public CRevWireTypeCell(WireTypeColumn column, ColumnType type, string title, ListCollectionView list, ListCollectionView listPE)
        {
            this.type = type;
            this.columnId = column;
            this.title = title;
            this.doubleField = null;
            this.stringField = null;
            this.intField = null;
            this.boolField = null;
            this.list = list;
            this.listPE = listPE;

        }
        /// <summary>
        /// Cell with all four input fields and no lists; when all four are non-null and type is not
        /// String, requiresValidation returns true.
        /// </summary>
        public CRevWireTypeCell(WireTypeColumn column, ColumnType type, string title, InputFieldVM<double> doubleField, InputFieldVM<int> intField, InputFieldVM<bool> bField, InputFieldVM<string> sField)
        {
            this.type = type;
            this.columnId = column;
            this.title = title;
            this.doubleField = doubleField;
            this.stringField = sField;
            this.intField = intField;
            this.boolField = bField;
            this.list = null;
            this.listPE = null;



        }
        /// <summary>
        /// Cell with only a column, type and title; every input field and list is null.
        /// </summary>
        public CRevWireTypeCell(WireTypeColumn column, ColumnType type, string title)
        {
            this.type = type;
            this.columnId = column;
            this.title = title;
            this.doubleField = null;
            this.stringField = null;
            this.intField = null;
            this.boolField = null;
            this.list = null;
            this.listPE = null;


        }
        public WireTypeColumn columnId
        {
            get
            {
                var returnValue = this.m_columnId;
                return returnValue;
            }

            set
            {
                this.m_columnId = value;
            }
        }


        public string title
        {
            get
            {
                var returnValue = this.m_title;
                return returnValue;
            }

            set
            {
                this.m_title = value;
            }
        }

        public ColumnType type
        {
            get
            {
                var returnValue = this.m_type;
                return returnValue;
            }

            set
            {
                this.m_type = value;
            }
        }


        public bool requiresValidation
        {
            get
            {
                bool returnValue;
                // Checks run in order. A String column never needs validation. Next, a cell with
                // neither a double nor an int field does not. Then a cell without a bool field
                // does not. So true needs a non-String type, a bool field and at least one of
                // double or int. For example, double and bool set with int null gives true.
                if (type == ColumnType.String)
                    returnValue = false;
                else if (doubleField == null && intField == null)
                    returnValue = false;
                else if (boolField == null)
                    returnValue = false;
                else
                    returnValue = true;
                return returnValue;

            }

        }

        public Welvidor.WPFAPI.ViewModels.InputFieldVM<double> doubleField
        {
            get
            {
                var returnValue = this.m_doubleField;
                return returnValue;
            }

            set
            {
                this.m_doubleField = value;
            }
        }



        public Welvidor.WPFAPI.ViewModels.InputFieldVM<string> stringField
        {
            get
            {
                var returnValue = this.m_stringField;
                return returnValue;
            }

            set
            {
                this.m_stringField = value;
            }
        }

        public Welvidor.WPFAPI.ViewModels.InputFieldVM<int> intField
        {
            get
            {
                var returnValue = this.m_intField;
                return returnValue;
            }

            set
            {
                this.m_intField = value;
            }
        }

        public Welvidor.WPFAPI.ViewModels.InputFieldVM<bool> boolField
        {
            get
            {
                var returnValue = this.m_boolField;
                return returnValue;
            }

            set
            {
                this.m_boolField = value;
            }
        }

        public System.Windows.Data.ListCollectionView list
        {
            get
            {
                var returnValue = this.m_list;
                return returnValue;
            }

            set
            {
                this.m_list = value;
            }
        }

        /// <summary>
        /// Second list, filled only by the two-list constructor and null for every other cell.
        /// </summary>
        public System.Windows.Data.ListCollectionView listPE
        {
            get
            {
                var returnValue = this.m_listPE;
                return returnValue;
            }

            set
            {
                this.m_listPE = value;
            }
        }


    }
}
