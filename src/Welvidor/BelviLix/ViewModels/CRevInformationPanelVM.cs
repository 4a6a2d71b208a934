using System.Collections.Generic;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// Information panel: a main topic and four info fields (the fourth holds several texts and
	/// can be hidden).
	/// </summary>
	public class CRevInformationPanelVM : VMBase
	{
		/// <summary>
		/// One info field: a text, or several named texts.
		/// </summary>
		public class InfoItem : VMBase
		{
			public virtual string Text
			{
				get { return PropertyValue<string>("Text"); }
				set { SetPropertyValue<string>("Text", value); }
			}

			public virtual Dictionary<string, string> MultipleTexts
			{
				get { return PropertyValue<Dictionary<string, string>>("MultipleTexts"); }
				set { SetPropertyValue<Dictionary<string, string>>("MultipleTexts", value); }
			}
		}

		public CRevInformationPanelVM()
		{
			Info1 = new InfoItem();
			Info2 = new InfoItem();
			Info3 = new InfoItem();
			Info4 = new InfoItem();
		}

		public InfoItem Info1 { get; private set; }
		public InfoItem Info2 { get; private set; }
		public InfoItem Info3 { get; private set; }
		public InfoItem Info4 { get; private set; }

		public virtual string MainTopic
		{
			get { return PropertyValue<string>("MainTopic"); }
			set { SetPropertyValue<string>("MainTopic", value); }
		}

		public virtual bool InfoFourVisibility
		{
			get { return PropertyValue<bool>("InfoFourVisibility"); }
			set { SetPropertyValue<bool>("InfoFourVisibility", value); }
		}
	}
}
