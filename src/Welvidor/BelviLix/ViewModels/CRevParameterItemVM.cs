/*
 * Wraps one Revit parameter as a list row. Its kind flags, preview value and id strings live in
 * the base class's named property store, Name and paramRef map onto Text1 and Text2, and the Revit
 * Parameter itself sits in a field. Three create overloads build rows from a configuration item,
 * from a live Revit Parameter or from another IParameter, each setting a different subset of
 * flags. IsVisible combines two filter statuses with the base value, and ApplyFilter drives one of
 * them from a name search.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Parameter;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Unit.ForgeSupport;

using Welvidor.WPFAPI.ViewModels;
using System.Collections.Generic;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using CQpd;

namespace Welvidor.BelviLix.ViewModels
{
    #region Parameter Item VM for just about everything


    [System.Reflection.DefaultMember("Item")]
	public partial class CRevParameterItemVM : SimpleItemVM, IParameter
	{

		public virtual bool IsInstance
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool expr_09 = base.PropertyValue<bool>("IsInstance");
				return expr_09;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				base.SetPropertyValue<bool>("IsInstance",
				value);
			}
		}

		public virtual bool isReadOnly
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool expr_09 = base.PropertyValue<bool>("isReadOnly");
				return expr_09;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				base.SetPropertyValue<bool>("isReadOnly",
				value);
			}
		}

		public virtual bool isHostParam
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool expr_09 = base.PropertyValue<bool>("isHostParam");
				return expr_09;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				base.SetPropertyValue<bool>("isHostParam",
				value);
			}
		}

		public virtual bool isSystemParam
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool expr_09 = base.PropertyValue<bool>("isSystemParam");
				return expr_09;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				base.SetPropertyValue<bool>("isSystemParam",
				value);
			}
		}

		public virtual bool IsShared
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool expr_09 = base.PropertyValue<bool>("IsShared");
				return expr_09;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				base.SetPropertyValue<bool>("IsShared",
				value);
			}
		}

		public virtual bool isText
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool expr_09 = base.PropertyValue<bool>("isText");
				return expr_09;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				base.SetPropertyValue<bool>("isText",
				value);
			}
		}

		public virtual string previewValue
		{
			get
			{
				string result = base.PropertyValue<string>(
					"previewValue");
				return result;
			}
			set
			{
				base.SetPropertyValue<string>("previewValue",
				value);
			}
		}

		/// <summary>
		/// There is no setter here; the constructor and Clone write this value through
		/// SetPropertyValue, and it starts out equal to paramRef.
		/// </summary>
		public virtual string IdentifierString
		{
			get
			{
				string result = base.PropertyValue<string>(
					"IdentifierString");
				return result;
			}
		}

		public virtual string internalId
		{
			get
			{
				string result = base.PropertyValue<string>(
					"internalId");
				return result;
			}
			set
			{
				base.SetPropertyValue<string>("internalId", value);
			}
		}

		/// <summary>
		/// Setting this also raises a change for IsVisible, since the IsVisible getter reads this
		/// flag; textFilterStatus does the same.
		/// </summary>
		public bool filterStatus
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool num = base.PropertyValue<bool>("filterStatus");
				return num;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				base.SetPropertyValue<bool>("filterStatus",
				value);
				base.NotifyPropertyChanged("IsVisible");
			}
		}

		public bool textFilterStatus
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool num = base.PropertyValue<bool>("textFilterStatus");
				return num;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				base.SetPropertyValue<bool>("textFilterStatus",
				value);
				base.NotifyPropertyChanged("IsVisible");
			}
		}


        /// <summary>
        /// True only for a non-shared parameter whose definition is an InternalDefinition with
        /// BuiltInParameter INVALID, meaning not a built-in parameter. A shared parameter, a
        /// missing parameterInstance or any other definition type gives false.
        /// </summary>
        public bool isFamilyParameter {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                bool result;
                if (this.IsShared) {
                    return false;
                }

                if (this.parameterInstance == null) {
                    return false;
                }

                if ((this.parameterInstance.Definition as InternalDefinition) != null) {
                    bool isFamilyParam = ((this.parameterInstance.Definition as
                      InternalDefinition).BuiltInParameter == BuiltInParameter.INVALID);
                    GC.KeepAlive(this);
                    return isFamilyParam;
                }
                GC.KeepAlive(this);
                result = false;
                return result;
            }
        }

        /// <summary>
        /// Checks shared first, then family, and otherwise falls back to the built-in label, so a
        /// non-shared row without parameterInstance is also labelled built-in.
        /// </summary>
        public string typeString {
            get {
                if (this.IsShared) {
                    string result = Welvidor.BelviLix.CRevString.localStr(34082, "Shared parameter");
                    GC.KeepAlive(this);
                    return result;
                }
                if (this.isFamilyParameter) {
                    string result2 = Welvidor.BelviLix.CRevString.localStr(34084, "Family parameter");
                    GC.KeepAlive(this);
                    return result2;
                }
                string result3 = Welvidor.BelviLix.CRevString.localStr(34086, "Built-in parameter");
                GC.KeepAlive(this);
                return result3;
            }
        }

        /// <summary>
        /// Name and paramRef are views over Text1 and Text2, so ApplyFilter searches the same text
        /// that Name returns.
        /// </summary>
        public virtual string Name {
            get {
                return this.Text1;
            }
            set {
                this.Text1 = value;
            }
        }

        public string paramRef {
            get {
                return this.Text2;
            }
            set {
                this.Text2 = value;
            }
        }

        public Parameter parameterInstance {
            get {
                return this.m_parameterInstance;
            }
            set {
                this.m_parameterInstance = value;
            }
        }

        /// <summary>
        /// The row shows only when filterStatus, textFilterStatus and the base IsVisible are all
        /// true. The setter writes only the base value, so it cannot show a row that either filter
        /// status hides.
        /// </summary>
        public override bool IsVisible {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                if (!this.filterStatus) {
                    return false;
                }
                if (!this.textFilterStatus) {
                    return false;
                }
                return base.IsVisible;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                base.IsVisible = value;
            }
        }

        /// <summary>
        /// The clone shares the parameterInstance reference with the original. string.Clone returns
        /// the same instance, so the clone also shares the copied strings.
        /// </summary>
        public override object Clone() {
            CRevParameterItemVM revParameterItemVM = new CRevParameterItemVM();
            this.CloneTo(revParameterItemVM);
            revParameterItemVM.isHostParam = this.isHostParam;
            revParameterItemVM.isSystemParam = this.isSystemParam;
            revParameterItemVM.filterStatus = this.filterStatus;
            revParameterItemVM.textFilterStatus = this.textFilterStatus;
            revParameterItemVM.IsInstance = this.IsInstance;
            revParameterItemVM.isReadOnly = this.isReadOnly;
            revParameterItemVM.IsShared = this.IsShared;
            revParameterItemVM.isText = this.isText;
            revParameterItemVM.parameterInstance = this.parameterInstance;
            // Null or empty strings are skipped, leaving the clone's values as the parameterless
            // constructor left them.
            if (!string.IsNullOrEmpty(this.previewValue)) {
                revParameterItemVM.previewValue = this.previewValue.Clone().ToString();
            }

            if (!string.IsNullOrEmpty(this.internalId)) {
                revParameterItemVM.internalId = this.internalId.Clone().ToString();
            }

            if (!string.IsNullOrEmpty(this.IdentifierString)) {
                // IdentifierString has no setter, so it is written straight into the property
                // store.
                revParameterItemVM.SetPropertyValue<string>("IdentifierString", this.IdentifierString.Clone().ToString());
            }

            GC.KeepAlive(this);
            return revParameterItemVM;
        }

        /// <summary>
        /// Matches case-insensitively by lowering both strings and testing for a substring. Text1
        /// "Width" with filter "wid" passes, an empty filter passes any non-null name, and a null
        /// name or null filter fails and hides the row.
        /// </summary>
        public override void ApplyFilter(string filterString) {
            bool nameMatches = false;
            if (this.Text1 != null && filterString != null) {
                nameMatches = this.Text1.ToLower().Contains(filterString.ToLower());
            }
            this.textFilterStatus = nameMatches;
        }

        /// <summary>
        /// Passes when the filter flags let through both its shared/non-shared and its
        /// instance/type kind.
        /// </summary>
        public bool passesFilter(ParameterFilters filterFlags) {
            // For example, a shared type parameter checked against Shared | Instance gets sharedOk
            // true but kindOk false, so it does not pass.
            bool sharedOk = (filterFlags & (this.IsShared ? ParameterFilters.Shared : ParameterFilters.NonShared)) != 0;
            bool kindOk = (filterFlags & (this.IsInstance ? ParameterFilters.Instance : ParameterFilters.Type)) != 0;
            return sharedOk && kindOk;
        }

        /// <summary>
        /// Builds a row from a saved configuration item; the row starts active, and IsShared and
        /// parameterInstance are set only when someParam is not null.
        /// </summary>
        public static CRevParameterItemVM create(CRevParameterConfigItem model, Parameter someParam) {
            CRevParameterItemVM revParameterItemVM = null;

            // The flag names these kinds, and IsInstance takes it directly, so instance, host
            // instance and system instance parameters end up with IsInstance true.
            bool isInstance = (model.type == CRevConfigItemType.InstanceParam ||
              model.type == CRevConfigItemType.HostInstanceParam || model.type ==
              CRevConfigItemType.SystemInstanceParam);

            revParameterItemVM = new CRevParameterItemVM(model.name, model.parameterRef, model.id);
            revParameterItemVM.IsActive = true;
            revParameterItemVM.IsInstance = isInstance;
            revParameterItemVM.Role = 1;
            revParameterItemVM.isText = (model.storageType == CRevParameterStorageType.Str);
            revParameterItemVM.isHostParam = model.isHostParameter;
            // A system parameter row is highlighted when it does not allow multiple values; a
            // multi-value row with a non-empty separator keeps that separator in Text3.
            if (model.isSystemParameter) {
                revParameterItemVM.isSystemParam = true;
                revParameterItemVM.IsHighlighted = !model.allowMultiValue;
                if (model.allowMultiValue && !string.IsNullOrEmpty(model.valueSeparator)) {
                    revParameterItemVM.Text3 = model.valueSeparator;
                }
            }

            if (someParam != null) {
                revParameterItemVM.parameterInstance = someParam;
                revParameterItemVM.IsShared = someParam.IsShared;
            }

            // The preview is a localized sample value chosen by storage type: a number, a yes/no,
            // text, or NA for any other type.
            switch (model.storageType) {
                case CRevParameterStorageType.Nbr:
                    revParameterItemVM.previewValue = Welvidor.BelviLix.CRevString.localStr(34026, "123");
                    break;
                case CRevParameterStorageType.YesNo:
                    revParameterItemVM.previewValue = Welvidor.BelviLix.CRevString.localStr(34030, "Yes");
                    break;
                case CRevParameterStorageType.Str:
                    revParameterItemVM.previewValue = Welvidor.BelviLix.CRevString.localStr(34028, "ABC");
                    break;
                default:
                    revParameterItemVM.previewValue = Welvidor.BelviLix.CRevString.localStr(34032, "NA");
                    break;
            }

            return revParameterItemVM;
        }

        /// <summary>
        /// Builds an inactive row from a live Revit Parameter. The display name comes from its
        /// definition, paramRef is the given name and internalId is a fresh Guid string. The
        /// instance flag depends on whether the parameter's element is an instance.
        /// </summary>
        public static CRevParameterItemVM create(string name,
          Parameter someParam) {
            CRevParameterItemVM revParameterItemVM = null;
            // Throws for a null or empty name and for a null parameter before anything is built.
            if (string.IsNullOrEmpty(name)) {
                throw new ArgumentException("Cannot be null or empty",
                  "paramRef");
            }
            if (someParam == null) {
                throw new ArgumentNullException("Cannot be null or empty",
                  "someParam");
            }
            bool isType = !Welvidor.BelviLix.Common.Element.ElementBase.IsInstance(someParam.Element);
            revParameterItemVM = new CRevParameterItemVM(someParam.Definition.Name, name, Guid.NewGuid().ToString());
            revParameterItemVM.parameterInstance = someParam;
            revParameterItemVM.IsActive = false;
            revParameterItemVM.isHostParam = false;
            revParameterItemVM.isSystemParam = false;
            revParameterItemVM.IsInstance = !isType;
            revParameterItemVM.isReadOnly = someParam.IsReadOnly;
            revParameterItemVM.Role = 1;
            revParameterItemVM.isText = (someParam.StorageType == StorageType.String);
            revParameterItemVM.IsShared = someParam.IsShared;
            switch (someParam.StorageType) {
                case StorageType.Double:
                    revParameterItemVM.previewValue = Welvidor.BelviLix.CRevString.localStr(34026, "123");
                    break;
                // Integer storage also holds yes/no parameters, so the definition's parameter type
                // decides between the yes and number previews.
                case StorageType.Integer:
                    if (ForgeCalls.Definition_ParameterType(someParam.
                      Definition) == FParameterType.GetId(
                      "YesNo")) {
                        revParameterItemVM.previewValue = Welvidor.BelviLix.CRevString.localStr(34030, "Yes");
                    } else {
                        revParameterItemVM.previewValue = Welvidor.BelviLix.CRevString.localStr(34026, "123");
                    }
                    break;
                case StorageType.String:
                // ElementId parameters get the text preview, yet isText is true only for String
                // storage, so isNumericParameter reports them as numeric.
                case StorageType.ElementId:
                    revParameterItemVM.previewValue = Welvidor.BelviLix.CRevString.localStr(34028, "ABC");
                    break;
                default:
                    revParameterItemVM.previewValue = Welvidor.BelviLix.CRevString.localStr(34032, "NA");
                    break;
            }
            return revParameterItemVM;
        }

        /// <summary>
        /// Copies only the name, identifier, shared and instance state from the source.
        /// previewValue, isText, isReadOnly and parameterInstance stay at their defaults, and
        /// someParam must not be null.
        /// </summary>
        public static CRevParameterItemVM create(IParameter someParam) {
            CRevParameterItemVM revParameterItemVM = null;
            revParameterItemVM = new CRevParameterItemVM(someParam.Name, someParam.IdentifierString, Guid.NewGuid().ToString());
            revParameterItemVM.IsActive = false;
            revParameterItemVM.isHostParam = false;
            revParameterItemVM.isSystemParam = false;
            revParameterItemVM.Role = 1;
            revParameterItemVM.IsShared = someParam.IsShared;
            revParameterItemVM.IsInstance = someParam.IsInstance;
            return revParameterItemVM;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool isTextualParameter(object paramItem) {
            bool result;
            // A null item gives false here and in isNumericParameter; any other object must be a
            // CRevParameterItemVM, or the cast throws InvalidCastException.
            if (paramItem == null) {
                result = false;
            } else {
                result = ((CRevParameterItemVM)paramItem).isText;
            }

            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool isNumericParameter(object paramItem) {
            bool result;
            if (paramItem == null) {
                result = false;
            } else {
                result = !((CRevParameterItemVM)paramItem).isText;
            }

            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool parameterCategoryIdMatch(CRevParameterDataProvider eDataProvider, IEnumerable<IItemVM> categoryItems) {
            IItemVM current;
            List<BuiltInCategory> categories = null;
            List<Parameter> parameters = null;
            IEnumerator<IItemVM> enumerator = null;
            categories = new List<BuiltInCategory>();
            enumerator = categoryItems.GetEnumerator();
            using (enumerator) {
                while (enumerator.MoveNext()) {
                    {
                        current = enumerator.Current;
                    }
                    // An Id that is a supported category is used as is; otherwise it is read as a
                    // part class and expanded to the categories that class allows.
                    if (CRevCategory.isCategorySupported((BuiltInCategory)
                      current.Id)) {
                        categories.Add((BuiltInCategory)current.Id);
                    } else {
                        categories.AddRange(CRevCategory.allowedCategoriesByPartClass(
                          (partClassId)current.Id));
                    }
                    // Parameters are fetched for each item Id before parametersById runs, so the
                    // lookup below can find them.
                    if (!eDataProvider.hasParametersOf((BuiltInCategory)current.Id)) {
                        eDataProvider.fetchParameters(current.Id);
                    }
                }
            }
            parameters = eDataProvider.parametersById(this.paramRef);

            bool categoryMatched = false;
            // For example, with categories A and B and parameters only on elements in A, A matches
            // and B does not, so the result is false.
            foreach (BuiltInCategory category in categories) {
                categoryMatched = false;
                foreach (Parameter parameter in parameters) {
                    if ((int)category == Welvidor.RevitAPI.Element.ElementExtensions.CategoryOf64(parameter.Element)) {
                        categoryMatched = true;
                        break;
                    }
                }

                // Stops at the first category with no match, leaving categoryMatched false.
                if (!categoryMatched) {
                    break;
                }
            }
            GC.KeepAlive(this);
            bool result = categoryMatched;
            return result;
        }

        /// <summary>
        /// Both filter statuses start true, so a new row is visible until a filter clears one of
        /// them.
        /// </summary>
        protected CRevParameterItemVM() {
            this.filterStatus = true;
            this.textFilterStatus = true;
        }

        protected CRevParameterItemVM(string name, string paramRef, string id)
          : base(name, paramRef) {
            // internalId holds the id passed in, and IdentifierString starts equal to paramRef.
            this.internalId = id;
            this.SetPropertyValue<string>("IdentifierString", paramRef);
            this.filterStatus = true;
            this.textFilterStatus = true;
        }

        /// <summary>
        /// Null until a create overload or the setter assigns it; isFamilyParameter checks for null
        /// before using it.
        /// </summary>
        private Parameter m_parameterInstance;
    }
    #endregion
}
