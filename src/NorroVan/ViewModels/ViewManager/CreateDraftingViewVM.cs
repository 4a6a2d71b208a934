/*
 * Sets up the view model for creating drafting views, with the level and scope box choices hidden.
 * Results makes one name per selected view family type, adding the optional extra name, and flags
 * names the repeat predicate reports.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Windows;
using NorroVan.Models;
using NorroVan.Views.ViewManager;

namespace NorroVan.ViewModels.ViewManager
{
    public class CreateDraftingViewVm : CreateViewVm
    {
        public CreateDraftingViewVm()
        {
            ViewType = ViewType.DraftingView;
            ViewFamily = ViewFamily.Drafting;
            InitAbstractDatas();
        }

        public override Visibility VisibilityLevel => Visibility.Collapsed;
        public override Visibility VisibilityScopeBox => Visibility.Collapsed;

        public override void InitAbstractDatas()
        {
            WindowTitle = NorroVanRes.UI_Title_DraftingViews_Create;
            SelectTitle = NorroVanRes.UI_Title_DraftingViews_SelectType;
            NamingTitle = NorroVanRes.UI_Title_DraftingViews_Naming;

            InitCommonDatas();
        }

        public override List<ResultInfo> Results()
        {
            var list = new List<ResultInfo>();

            // No scope box loop here, so each selected type yields exactly one result.
            foreach (var data in viewFamilyTypes)
            {
                if (data.IsSelected == false) continue;

                string name = data.Data.Name ?? "";
                if (!string.IsNullOrEmpty(AdditionalName))
                {
                    // For example, type "Detail" with extra name "Wall" gives "Detail - Wall"; an
                    // empty extra name leaves "Detail".
                    name += " - " + AdditionalName;
                }

                // IsRepeat is false when RepeatNamePredicate is null.
                list.Add(new ResultInfo() 
                { 
                    Name = name,
                    IsRepeat = RepeatNamePredicate?.Invoke(name) ?? false,
                });
            }

            return list;
        }

    }
}
