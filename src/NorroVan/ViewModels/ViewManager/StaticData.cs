/*
 * Holds document-wide choice lists that the view manager shares as static state. Load clears and
 * refills them, so a second call, such as each tab's InitData makes, replaces the lists rather
 * than appending. The scope box and template lists start with an empty entry that stands for none.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using NorroVan.Models;

namespace NorroVan.ViewModels.ViewManager
{
    /// <summary>
    /// The document's choices that the view manager's grids and dialogs offer, read by Load.
    /// </summary>
    public static class StaticData
    {
        public static CultureInfo RevitCulture { get; set; }

        /// <summary>
        /// Levels are kept in collector order, not sorted by elevation.
        /// </summary>
        public static List<Level> Levels { get; } = new List<Level>();

        public static List<SimpleItemData<ViewFamilyType>> ViewTypes { get; } = new List<SimpleItemData<ViewFamilyType>>();

        /// <summary>
        /// The first entry, with no data, stands for "no scope box".
        /// </summary>
        public static List<SimpleItemData<Element>> ScopeBoxs { get; } = new List<SimpleItemData<Element>>();

        /// <summary>
        /// The first entry, with no data, stands for "no template".
        /// </summary>
        public static List<SimpleItemData<View>> ViewTemplates { get; } = new List<SimpleItemData<View>>();

        public static List<SimpleItemData<int>> Discipline { get; } = new List<SimpleItemData<int>>();

        public static List<SimpleItemData<Element>> Phases { get; } = new List<SimpleItemData<Element>>();

        public static void Load(Document doc)
        {
            // Each list is cleared before it is refilled, so reloading does not duplicate entries.
            Levels.Clear();
            Levels.AddRange(new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>());
            ViewTypes.Clear();
            ViewTypes.AddRange(new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>()
                                                               .Select(t => new SimpleItemData<ViewFamilyType>(t)));
            ScopeBoxs.Clear();
            ScopeBoxs.Add(new SimpleItemData<Element>(null));
            ViewTemplates.Clear();
            ViewTemplates.Add(new SimpleItemData<View>(null));
            // Only template views are added here, after the empty entry, which stays at index 0.
            ViewTemplates.AddRange(new FilteredElementCollector(doc).OfClass(typeof(View)).Cast<View>()
                                                                   .Where(t => t.IsTemplate)
                                                                   .Select(t => new SimpleItemData<View>(t)));
            Discipline.Clear();
            // One entry for each ViewDiscipline value, holding its int value as data and its enum
            // name as Name, ordered by underlying value.
            Discipline.AddRange(Enum.GetValues(typeof(ViewDiscipline)).Cast<ViewDiscipline>()
                                    .Select(t => new SimpleItemData<int>((int)t) { Name = t.ToString() }));
        }
    }
}
