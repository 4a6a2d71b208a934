using System.Collections.Generic;
using System.Linq;
using BelviLix.Plugins.Models.Ventilation;

namespace BelviLix.Plugins.Application.ViewModels
{
    public class InsertProductsViewModelNew
    {
        public List<VentilationProduct> Products { get; set; } = new List<VentilationProduct>();

        public List<ProductModelNew> ProductModels { get; set; } = new List<ProductModelNew>();

        public InsertProductsViewConfig ViewConfig { get; set; } = new InsertProductsViewConfig();

        public bool IsAutoCad { get; set; }

        /// <summary>
        /// The selected rows that have no system chosen yet take the choices of the first selected row,
        /// so a multi-selection starts from one set of values.
        /// </summary>
        public void LoadSelectedProductModelValues()
        {
            var selected = ProductModels.Where(m => m.IsSelected).ToList();
            if (selected.Count < 2)
                return;

            var first = selected[0];
            foreach (var model in selected.Skip(1))
            {
                model.SelectedSystem ??= first.SelectedSystem;
                model.SelectedCoolingSystem ??= first.SelectedCoolingSystem;
                model.SelectedCoolingRetSystem ??= first.SelectedCoolingRetSystem;
                model.SelectedHeatingSystem ??= first.SelectedHeatingSystem;
                model.SelectedHeatingRetSystem ??= first.SelectedHeatingRetSystem;
            }
        }
    }
}
