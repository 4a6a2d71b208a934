using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevParameterItemVM
    {
        /// <summary>
        /// Entry for a parameter of the model, identified as the data provider identifies it.
        /// </summary>
        public CRevParameterItemVM(Parameter param, Document document)
          : this(param.Definition.Name, CRevParameterDataProvider.paramId(param), CRevParameterDataProvider.paramId(param))
        {
            parameterInstance = param;
            IsShared = param.IsShared;
            isReadOnly = param.IsReadOnly;
            isText = (param.StorageType == StorageType.String);
            IsInstance = Welvidor.BelviLix.Common.Element.ElementBase.IsInstance(param.Element);
            kind = CRevParameterKind.Unknown;
        }

        /// <summary>
        /// Entry for a column the export adds itself; the shown name is the localized text of resId.
        /// </summary>
        public CRevParameterItemVM(string name, string paramRef, int resId, int priority, CRevParameterKind kind, bool isActive = false)
          : this(CRevString.localStr(resId, name), paramRef, paramRef)
        {
            Priority = priority;
            this.kind = kind;
            IsActive = isActive;
            isText = true;
        }

        public CRevParameterKind kind { get; set; }
    }
}
