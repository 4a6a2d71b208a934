namespace Welvidor.BelviLix.ViewModels
{
    public abstract partial class CRevToolbarPanelVM
    {
        /// <summary>Whether the panel offers the free placement button (off by default).</summary>
        public virtual bool isFreePlacementButtonAllowed { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }
    }
}
