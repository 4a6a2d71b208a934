// Stand-in for Autodesk.Revit.DB.View of the Autodesk Revit API (the host program, which is not rebuilt): View.Duplicate, called by the view manager.
using System;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class View
{
	/// <summary>A new view of the same kind, type, level, template and parameter values, named "&lt;name&gt; Copy 1".</summary>
	public ElementId Duplicate(ViewDuplicateOption duplicateOption)
	{
		View copy = (View)Activator.CreateInstance(GetType(), true);
		copy.ViewType = ViewType;
		copy.Discipline = Discipline;
		copy.DetailLevel = DetailLevel;
		copy.Scale = Scale;
		copy.ViewTemplateId = ViewTemplateId;
		copy.LevelId = LevelId;
		copy.TypeId = TypeId;
		copy.Category = Category;
		copy.parameterList.AddRange(parameterList.Select(p => new Parameter(copy, p.Definition, p.Value, p.GUID) { IsReadOnly = p.IsReadOnly }));
		copy.Name = Name + " Copy 1";
		return Document.AddElement(copy).Id;
	}
}
