/*
 * Sets up the view model for creating 3D views and builds the list of view names to preview. The
 * constructor fixes the view type and family, then sets the window titles and runs the shared
 * setup. Results pairs every selected view family type with every selected scope box, and flags
 * names the repeat predicate reports.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Windows;
using NorroVan.Models;
using NorroVan.Views.ViewManager;

namespace NorroVan.ViewModels.ViewManager
{
    public class Create3DViewVm : CreateViewVm
    {
        public Create3DViewVm()
        {
            ViewType = ViewType.ThreeD;
            ViewFamily = ViewFamily.ThreeDimensional;
            InitAbstractDatas();
        }

        public override Visibility VisibilityLevel => Visibility.Collapsed;
        public override Visibility VisibilityScopeBox => Visibility.Visible;

        public override void InitAbstractDatas()
        {
            WindowTitle = NorroVanRes.UI_Title_3DViews_Create;
            SelectTitle = NorroVanRes.UI_Title_3DViews_SelectType;
            NamingTitle = NorroVanRes.UI_Title_3DViews_Naming;

            InitCommonDatas();
        }

        public override List<ResultInfo> Results()
        {
            var list = new List<ResultInfo>();
            foreach (var data in viewFamilyTypes)
            {
                if (data.IsSelected == false) continue;

                // Makes one result per selected type and selected box pair, so 2 types and 3 boxes
                // give 6 names, and no selected box gives none.
                foreach (var boxData in ScopeBoxs)
                {
                    if (boxData.IsSelected == false) continue;

                    string name = data.Data.Name ?? "";
                    if (!string.IsNullOrEmpty(AdditionalName))
                    {
                        name += " - " + AdditionalName;
                    }
                    // Entry without box data adds no suffix; otherwise, for example, "3D" with
                    // "North" and box "Z1" becomes "3D - North - Z1".
                    if (boxData.Data != null)
                    {
                        name += " - " + boxData.Data.Name;
                    }

                    // IsRepeat stays false when no predicate is set.
                    list.Add(new ResultInfo()
                    {
                        Name = name,
                        IsRepeat = RepeatNamePredicate?.Invoke(name) ?? false,
                    });
                }
            }
            return list;
        }
    }
}
