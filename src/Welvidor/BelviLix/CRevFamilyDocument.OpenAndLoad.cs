using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevFamilyDocument
    {
        /// <summary>Opens the family file for editing (once); false when it can't be opened.</summary>
        public bool open()
        {
            if (m_familyDocument != null)
                return true;
            if (string.IsNullOrEmpty(m_rfaFileName) || !File.Exists(m_rfaFileName))
                return false;
            try
            {
                m_familyDocument = m_document.Application.OpenDocumentFile(m_rfaFileName);
            }
            catch (Autodesk.Revit.Exceptions.ApplicationException)
            {
                m_familyDocument = null;
            }
            return m_familyDocument != null;
        }

        /// <summary>
        /// Loads the family into the project (replacing a loaded one of the same name) and closes
        /// the family document; the loaded family, or the project's family of that name.
        /// </summary>
        public Family loadToProjectAndClose(string familyName)
        {
            Family family = loadDocumentAndClose(new FamilyLoadOptions());
            if (family != null)
                return family;
            string name = Path.GetFileNameWithoutExtension(familyName);
            return new FilteredElementCollector(m_document).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == name);
        }

        /// <summary>Loads the one type of the family file into the project and closes the family document; null when it fails.</summary>
        public FamilySymbol loadFamilySymbolToProjectAndClose(string familyFileName, string typeName)
        {
            string path = string.IsNullOrEmpty(m_familyDocument?.PathName) ? m_rfaFileName : m_familyDocument.PathName;
            FamilySymbol symbol = null;
            try
            {
                if (string.IsNullOrEmpty(path) || !m_document.LoadFamilySymbol(path, typeName, out symbol))
                    symbol = null;
            }
            finally
            {
                m_familyDocument?.Close(false);
            }
            return symbol;
        }

        /// <summary>Adds the families of the category in the family document whose names start with the text.</summary>
        public void getFamiliesWithNameStart(string nameStart, BuiltInCategory category, List<Family> families)
        {
            foreach (Family f in new FilteredElementCollector(m_familyDocument).OfClass(typeof(Family)).Cast<Family>())
            {
                if (f.Name.StartsWith(nameStart, StringComparison.OrdinalIgnoreCase)
                    && f.FamilyCategory != null && (BuiltInCategory)ElemId.GetCategoryValue(f.FamilyCategory.Id) == category)
                    families.Add(f);
            }
        }

        /// <summary>Deletes the families from the family document; the ids deleted are added. False when nothing could be deleted.</summary>
        public bool deleteElements(List<Family> families, List<ElementId> deletedElementIds)
        {
            if (families == null || families.Count == 0)
                return false;
            using (Transaction transaction = new Transaction(m_familyDocument, "Delete families"))
            {
                transaction.Start();
                ICollection<ElementId> deleted = m_familyDocument.Delete(families.Select(f => f.Id).ToList());
                transaction.Commit();
                deletedElementIds?.AddRange(deleted);
                return deleted.Count > 0;
            }
        }
    }
}
