/*
 * Element row that adds the isRect flag plus size and sizeUnit text to the shared element fields.
 */
namespace Welvidor.BelviLix.ViewModels
{
	using WPFAPI.ViewModels;


	[System.Reflection.DefaultMember("Item")]
	public class CRevElementItemVM : CRevElementItemBaseVM
	{
		public virtual bool isRect
		{
			get { return PropertyValue<bool>("isRect"); }
			set { SetPropertyValue("isRect", value); }
		}

		/// <summary>
		/// Size is kept as text alongside sizeUnit, so no number is parsed here.
		/// </summary>
		public virtual string size
		{
			get { return PropertyValue<string>("size"); }
			set { SetPropertyValue("size", value); }
		}

		public virtual string sizeUnit
		{
			get { return PropertyValue<string>("sizeUnit"); }
			set { SetPropertyValue("sizeUnit", value); }
		}
	}
}
