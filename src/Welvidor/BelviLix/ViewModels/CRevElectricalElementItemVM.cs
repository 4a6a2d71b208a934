/*
 * Element row for electrical items that adds a user code, a panel and a circuit, each a string in
 * the base's property store, to the shared element fields.
 */
namespace Welvidor.BelviLix.ViewModels
{
	using WPFAPI.ViewModels;


	[System.Reflection.DefaultMember("Item")]
	public class CRevElectricalElementItemVM : CRevElementItemBaseVM
	{
		public virtual string userCode
		{
			get { return PropertyValue<string>("userCode"); }
			set { SetPropertyValue("userCode", value); }
		}

		public virtual string panel
		{
			get { return PropertyValue<string>("panel"); }
			set { SetPropertyValue("panel", value); }
		}

		public virtual string circuit
		{
			get { return PropertyValue<string>("circuit"); }
			set { SetPropertyValue("circuit", value); }
		}
	}
}
