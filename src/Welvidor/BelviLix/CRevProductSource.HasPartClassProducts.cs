namespace Welvidor.BelviLix;

public abstract partial class CRevProductSource
{
    /// <summary>
    /// Whether the project holds any product of the part class; no project holds none.
    /// </summary>
    protected static unsafe bool hasPartClassProducts(CMrvProject* project, CQpd.partClassId partClassId)
    {
        if (project == null)
            return false;
        return mrvModule.prj_products(project, (int)partClassId).Count > 0;
    }
}
