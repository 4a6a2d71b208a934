/*
 * Holds the four display texts of one BCF topic row: title, status, type and modification time.
 * Each is kept in the base SimpleItemVM's property store under its own name, and addProject fills
 * them from a CBcfTopic.
 */
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// One BCF topic in the BCF manager's topic list.
	/// </summary>
	public class CRevBcfTopicItemVM : SimpleItemVM
	{
		public virtual string Title
		{
			get { return PropertyValue<string>("Title"); }
			set { SetPropertyValue<string>("Title", value); }
		}
		public virtual string TopicStatus
		{
			get { return PropertyValue<string>("TopicStatus"); }
			set { SetPropertyValue<string>("TopicStatus", value); }
		}
		public virtual string TopicType
		{
			get { return PropertyValue<string>("TopicType"); }
			set { SetPropertyValue<string>("TopicType", value); }
		}
		public virtual string ModifiedTime
		{
			get { return PropertyValue<string>("ModifiedTime"); }
			set { SetPropertyValue<string>("ModifiedTime", value); }
		}
	}
}
