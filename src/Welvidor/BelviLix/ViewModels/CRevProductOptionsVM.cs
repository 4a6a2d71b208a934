using System;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// Base of a product type's options page in the product selection: its type, whether the
	/// product is level based, and the recalculation that tells listeners (Calculated) when done.
	/// </summary>
	public abstract class CRevProductOptionsVM : VMBase
	{
		/// <summary>
		/// Raised by every options page after it recalculated its values.
		/// </summary>
		public static event EventHandler Calculated;

		protected CRevProductOptionsVM(ProductOptions optionType)
		{
			optionsType = optionType;
		}

		public ProductOptions optionsType { get; private set; }

		public virtual bool LevelBased
		{
			get { return PropertyValue<bool>("LevelBased"); }
			set { SetPropertyValue<bool>("LevelBased", value); }
		}

		/// <summary>
		/// True when the page has no options to show for the active product.
		/// </summary>
		public virtual bool IsEmpty
		{
			get { return PropertyValue<bool>("IsEmpty"); }
			set { SetPropertyValue<bool>("IsEmpty", value); }
		}

		/// <summary>
		/// Recalculates the page's values for the given product item (null: the current one).
		/// </summary>
		public virtual void DoCalculations(object item)
		{
			Calculated?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Updates the values shown after the product was changed in the view.
		/// </summary>
		public virtual void InitValuesAfterProductChange(double dp)
		{
		}

		/// <summary>
		/// Updates the page, e.g. its units.
		/// </summary>
		public virtual void Refresh()
		{
		}
	}
}
