/*
 * Holds one sheet-type choice: a tick box and a template picked from a list. Stored choices keep
 * the template id as a string, and both construction and UpdateSelection match that string against
 * each item's Id. When no template exists, a "-" placeholder with id -1 is added so a selection is
 * always present. MapValues turns the current state back into a stored choice.
 */
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    public class TemplateSelectionVM : VMBase
    {
        public TemplateSelectionVM(SchematicSheetTemplateSelection settings, List<SimpleItemVM> templates)
        {
            IsSelected = settings.IsSelected;
            SetTemplates(templates, settings.SelectedTemplateId);
        }

        [RestorableProperty]
        public bool IsSelected
        {
            get => PropertyValue(() => IsSelected);
            set => SetPropertyValue(() => IsSelected, value);
        }

        public ListCollectionView Templates
        {
            get => PropertyValue(() => Templates);
            set => SetPropertyValue(() => Templates, value);
        }

        [RestorableProperty]
        public SimpleItemVM SelectedTemplate
        {
            get => PropertyValue(() => SelectedTemplate);
            set => SetPropertyValue(() => SelectedTemplate, value);
        }

        /// <summary>
        /// Returns 0 when nothing is selected.
        /// </summary>
        public long SelectedTemplateId()
        {
            if (SelectedTemplate == null)
            {
                return 0;
            }

            return SelectedTemplate.Id;
        }

        /// <summary>
        /// A ticked row is invalid only while the -1 placeholder is selected, and an unticked row
        /// is always valid. The check relies on a template being selected whenever the row is
        /// ticked.
        /// </summary>
        public bool CheckValidity()
        {
            if (IsSelected)
            {
                if (SelectedTemplate.Id == InValidId())
                {
                    return false;
                }
            }

            return true;
        }

        public SchematicSheetTemplateSelection MapValues()
        {
            // For example, a selected item with Id 1234 is stored as "1234", and no selection is
            // stored as null.
            return new SchematicSheetTemplateSelection(IsSelected, SelectedTemplate == null ? null : SelectedTemplate.Id.ToString());
        }

        /// <summary>
        /// Null settings leave the view unchanged. An id not found in the list keeps the previous
        /// template selected, although IsSelected is still updated.
        /// </summary>
        public void UpdateSelection(SchematicSheetTemplateSelection settings)
        {
            if (settings == null)
            {
                return;
            }

            IsSelected = settings.IsSelected;
            SetSelectedTemplate(settings.SelectedTemplateId);
        }

        private void SetTemplates(List<SimpleItemVM> templates, string selectedId)
        {
            // Sorts the caller's list in place. An empty list gets the placeholder, so index 0
            // always exists for the fallback below.
            templates.Sort();
            if (templates.Count < 1)
            {
                templates.Add(DefaultItem());
            }

            Templates = new ListCollectionView(templates);

            if (string.IsNullOrEmpty(selectedId))
            {
                SelectedTemplate = templates[0];
            }
            else
            {
                var found = SetSelectedTemplate(selectedId);
                if (!found)
                {
                    SelectedTemplate = templates[0];
                }
            }
        }

        private bool SetSelectedTemplate(string selectedId)
        {
            if (string.IsNullOrEmpty(selectedId))
            {
                return false;
            }

            if (Templates == null)
            {
                return false;
            }

            // Compares the string form of each Id, so "1234" selects the item whose Id is 1234,
            // and the first match wins.
            foreach (SimpleItemVM item in Templates)
            {
                if (item.Id.ToString() == selectedId)
                {
                    SelectedTemplate = item;
                    return true;
                }
            }

            return false;
        }

        internal void CheckSelectedTemplate()
        {
            if (SelectedTemplate == null)
            {
                return;
            }

            if (Templates == null)
            {
                return;
            }

            // If the current selection's Id is not in the list, selection falls back to the first
            // template. An empty list would set it to null.
            var all = Templates.Cast<SimpleItemVM>();
            var found = all.Where(x => x.Id == SelectedTemplate.Id).ToList();

            if (found.Count == 0)
            {
                SelectedTemplate = all.FirstOrDefault();
            }
        }

        private SimpleItemVM DefaultItem()
        {
            return new SimpleItemVM("-", InValidId());
        }

        private int InValidId()
        {
            return -1;
        }
    }
}
