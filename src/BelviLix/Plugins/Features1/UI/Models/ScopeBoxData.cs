using Autodesk.Revit.DB;
using NorroVan.Models;

namespace BelviLix.Plugins.Features1.UI.Models
{
    /// <summary>
    /// A linked element with the scope box it is drawn in; the scope box read first is the one
    /// HasScopeBoxChanged compares with.
    /// </summary>
    public class ScopeBoxData : BaseData
    {
        private ElementId scopeBoxId = ElementId.InvalidElementId;
        private ElementId initScopeBoxId = ElementId.InvalidElementId;

        public bool DefaultEnable { get; set; }

        public ElementId ScopeBoxId
        {
            get { return scopeBoxId; }
            set
            {
                scopeBoxId = value;
                OnPropertyChanged(nameof(ScopeBoxId));
                ScopeBoxActionInvoke();
            }
        }

        public void InitScopeBoxData(Element element)
        {
            scopeBoxId = element.LookupParameter("Scope Box")?.AsElementId() ?? ElementId.InvalidElementId;
            initScopeBoxId = scopeBoxId;
        }

        public void CopyScopeBoxTo(ScopeBoxData target)
        {
            target.scopeBoxId = scopeBoxId;
            target.initScopeBoxId = initScopeBoxId;
            target.DefaultEnable = DefaultEnable;
            target.IsEnable = IsEnable;
        }

        public bool HasScopeBoxChanged()
        {
            return scopeBoxId != initScopeBoxId;
        }

        /// <summary>
        /// Called when the scope box is changed.
        /// </summary>
        public virtual void ScopeBoxActionInvoke()
        {
        }
    }
}
