/*
 * Two-text list item for electrical systems; systemClassification is a settable integer that stays
 * 0 until assigned.
 */
using System.Reflection;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	[DefaultMember("Item")]
	public class CRevElecSystemListItemVM : CRevImageItemVM
	{
		public CRevElecSystemListItemVM(string text1, string text2)
			: base(text1, text2)
		{
		}

		/// <summary>The native system classification (CMrvSystem.EMrvSystemClassification).</summary>
		public int systemClassification { get; set; }
	}
}
