/*
 * Display options for the insert-products view; only symbol selection visibility.
 */
namespace BelviLix.Plugins.Application.ViewModels
{
    public class InsertProductsViewConfig
    {
        public bool ShowSymbolSelection { get; set; }
    }
}
