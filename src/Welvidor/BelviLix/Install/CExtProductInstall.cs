using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Install
{
    /// <summary>
    /// Each discipline subclass must supply defaultDiscipline to pick its install context.
    /// </summary>
    public abstract partial class CExtProductInstall : CExtBaseCommand
    {
        protected abstract ViewDiscipline defaultDiscipline
        {
            get;
        }// protected abstract ...
    }// public abstract class CExtProductInstall ...
}// namespace BelviLix.Install
