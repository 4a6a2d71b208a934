/*
 * Identifies a parameter by the integer value of one of three parameter enums, stored as a decimal
 * string. Every constructor reduces to the same casting step, so two different enums with the same
 * numeric value produce the same identifier.
 */
using Welvidor.RevitAPI.Parameter;

namespace Welvidor.BelviLix.Common.Data.Parameters
{
    public partial class IntegerParameterIdentifier : IParameterIdentifier
    {
        private string id;

        public IntegerParameterIdentifier(Autodesk.Revit.DB.BuiltInParameter param)
        {
            // The enum is cast to int before conversion, so the stored text is the number, not the
            // member name.
            id = System.Convert.ToString((int)param);
        }
        public IntegerParameterIdentifier(Welvidor.RevitCommonUtils.CSharedParamId paramId)
        {
            id = System.Convert.ToString((int)paramId);
        }
        public IntegerParameterIdentifier(Welvidor.RevitCommonUtils.CParamId paramId)
        {
            id = System.Convert.ToString((int)paramId);
        }

        /// <summary>
        /// Returns a string that can be used to identify the parameter (shared or family).
        /// </summary>
        public virtual string IdentifierString
        {
            get
            {
                return id;
            }
        }
    }
}
