/*
 * Holds the bindable fields shown for one component of a BCF viewpoint: its name, category name,
 * authoring-tool id, element id, IFC GUID and a magnifier flag. Each property reads and writes the
 * base class's property store under its own name as the string key, so the value set is the value
 * read back.
 */
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// One component of a BCF viewpoint: the model element it names, or its IFC GUID.
	/// </summary>
	public class CRevBcfComponentItemVM : SimpleItemVM
	{
		public virtual string Name
		{
			get { return PropertyValue<string>("Name"); }
			set { SetPropertyValue<string>("Name", value); }
		}
		public virtual string CategoryName
		{
			get { return PropertyValue<string>("CategoryName"); }
			set { SetPropertyValue<string>("CategoryName", value); }
		}
		public virtual string AuthoringToolId
		{
			get { return PropertyValue<string>("AuthoringToolId"); }
			set { SetPropertyValue<string>("AuthoringToolId", value); }
		}
		public virtual string ElementId
		{
			get { return PropertyValue<string>("ElementId"); }
			set { SetPropertyValue<string>("ElementId", value); }
		}
		public virtual string IfcGuid
		{
			get { return PropertyValue<string>("IfcGuid"); }
			set { SetPropertyValue<string>("IfcGuid", value); }
		}
		public virtual bool ShowMagnifier
		{
			get { return PropertyValue<bool>("ShowMagnifier"); }
			set { SetPropertyValue<bool>("ShowMagnifier", value); }
		}
	}
}
