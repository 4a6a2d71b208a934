using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
    public partial class CRevProduct
    {
        /// <summary>
        /// Set Revit type parameters. Like the family and installation parameters, the plain
        /// product writes none; each kind of product writes its own in its override.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool setSymbolParameters(CRevElement productSymbol)
        {
            bool retval = true;
            return retval;
        }
    }
}
