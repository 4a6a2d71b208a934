using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Welvidor.BelviLix.Common.Data.Parameters;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ParameterMapperUI
{
    /// <summary>
    /// Common part of the parameter map window and the import dialog: the parameter sources, the
    /// list of mappings built from a ParameterMap, the mapping editor and the checks on new mappings.
    /// </summary>
    public abstract class ParameterMapConfigBaseVM : WindowVM
    {
        /// <summary>The part types a mapping can apply to, by part class.</summary>
        protected static readonly Dictionary<long, SimpleItemVM> LocalPartTypeItems = new Dictionary<long, SimpleItemVM>();

        protected ParameterMapConfigData modelData;
        protected CRevParameterDataProvider localParams;
        protected List<CRevParameterItemVM> localParameters;
        protected Func<long, List<CRevParameterItemVM>> remoteParamFunction;
        protected List<SimpleItemVM> remoteSourcesList;
        protected bool unsavedChanges;

        public ParameterSelectionVM LocalParametersSelection
        {
            get { return PropertyValue(() => LocalParametersSelection); }
            set { SetPropertyValue(() => LocalParametersSelection, value); }
        }

        public ParameterSelectionVM RemoteParametersSelection
        {
            get { return PropertyValue(() => RemoteParametersSelection); }
            set { SetPropertyValue(() => RemoteParametersSelection, value); }
        }

        /// <summary>The mappings; the source collection is a List of ParameterMapItemVM.</summary>
        public ListCollectionView MapItems
        {
            get { return PropertyValue(() => MapItems); }
            set { SetPropertyValue(() => MapItems, value); }
        }

        public ParameterMappingEditVM EditVm
        {
            get { return PropertyValue(() => EditVm); }
            set { SetPropertyValue(() => EditVm, value); }
        }

        protected abstract void Init(List<CRevParameterItemVM> localParams, Func<long, List<CRevParameterItemVM>> remoteParamFunc, List<SimpleItemVM> remoteSources);

        /// <summary>
        /// The mappings of the map whose parameters are found in the local and remote selections;
        /// part classes without a part type are left out.
        /// </summary>
        protected ListCollectionView CreateParameterMapList(ParameterMap map)
        {
            var items = new List<ParameterMapItemVM>();
            foreach (ParameterMapItem mapItem in map?.Items ?? new List<ParameterMapItem>())
            {
                CRevParameterItemVM local = mapItem.Local == null ? null : LocalParametersSelection.FindParameter(mapItem.Local);
                CRevParameterItemVM remote = mapItem.Remote == null ? null : RemoteParametersSelection.FindParameter(mapItem.Remote);
                if (local == null || remote == null)
                {
                    continue;
                }

                var item = new ParameterMapItemVM { LocalParameter = local, RemoteParameter = remote };
                item.Categories.AddRange(mapItem.PartClasses.Where(LocalPartTypeItems.ContainsKey).Select(pc => LocalPartTypeItems[pc]));
                items.Add(item);
            }

            return new ListCollectionView(items);
        }

        /// <summary>The item the editor starts from: a new one, or a copy of the current mapping.</summary>
        protected ParameterMapItemVM ItemOnEdit(MapItemEditMode mode)
        {
            if (mode == MapItemEditMode.New)
            {
                return new ParameterMapItemVM();
            }

            return (ParameterMapItemVM)((ParameterMapItemVM)MapItems.CurrentItem).Clone();
        }

        /// <summary>
        /// Takes an edited item into the list: an edit replaces the current mapping, a new item or
        /// copy is added. Refused while a parameter or part type is missing or the check fails.
        /// </summary>
        protected bool HandleItemCommit(ParameterMapItemVM item, MapItemEditMode mode)
        {
            var current = MapItems.CurrentItem as ParameterMapItemVM;
            if (item.LocalParameter == null || item.RemoteParameter == null || item.Categories.Count == 0 ||
                !ValidateNewItem(item, mode == MapItemEditMode.Edit ? current : null))
            {
                return false;
            }

            if (mode != MapItemEditMode.Edit)
            {
                MapItems.AddNewItem(item);
                MapItems.CommitNew();
            }
            else if (current != item)
            {
                var list = (List<ParameterMapItemVM>)MapItems.SourceCollection;
                list[list.IndexOf(current)] = item;
                MapItems.Refresh();
                MapItems.MoveCurrentTo(item);
            }

            unsavedChanges = true;
            return true;
        }

        /// <summary>
        /// False when another mapping already gives the item's local parameter a different remote
        /// parameter for one of the item's part types (the replaced mapping is not counted).
        /// </summary>
        protected bool ValidateNewItem(ParameterMapItemVM item, ParameterMapItemVM replaced = null)
        {
            return !MapItems.SourceCollection.Cast<ParameterMapItemVM>().Any(x =>
                x != replaced && x != item &&
                x.LocalParameter.IdentifierString == item.LocalParameter.IdentifierString &&
                x.RemoteParameter.IdentifierString != item.RemoteParameter.IdentifierString &&
                x.Categories.Any(item.Categories.Contains));
        }

        /// <summary>The mapping with the same local and remote parameter as the item, or null.</summary>
        protected ParameterMapItemVM FindSimilarMapping(ParameterMapItemVM item)
        {
            return MapItems.SourceCollection.Cast<ParameterMapItemVM>().FirstOrDefault(x =>
                x != item &&
                x.LocalParameter.IdentifierString == item.LocalParameter.IdentifierString &&
                x.RemoteParameter.IdentifierString == item.RemoteParameter.IdentifierString);
        }
    }
}
