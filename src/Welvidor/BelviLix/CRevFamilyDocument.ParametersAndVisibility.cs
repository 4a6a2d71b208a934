using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevFamilyDocument
    {
        /// <summary>
        /// Adds the shared parameters the family's types lack (as instance parameters) and loads
        /// the family back into the project; changed tells whether anything was added. False when
        /// the family can't be edited, a parameter has no definition or the reload fails.
        /// </summary>
        public static bool addSharedParameters(Family family, BuiltInCategory cat, int partClassId, ICollection<CSharedParamId> paramIds, ref bool changed)
        {
            changed = false;
            if (family == null)
                throw new ArgumentException("family is null");
            if (paramIds == null)
                throw new ArgumentException("paramIds is null");

            Document document = family.Document;
            bool allPresent = true;
            foreach (ElementId symbolId in family.GetFamilySymbolIds())
            {
                FamilySymbol symbol = document.GetElement(symbolId) as FamilySymbol;
                if (symbol != null && !hasSharedParameters(symbol, paramIds))
                {
                    allPresent = false;
                    break;
                }
            }
            if (allPresent && family.GetFamilySymbolIds().Count > 0)
                return true;
            if (!canEditFamily(family))
                return false;

            CRevFamilyDocument familyDocument = new CRevFamilyDocument(family);
            if (!familyDocument.addMissingSharedParameters(paramIds, ref changed))
            {
                familyDocument.close();
                return false;
            }
            if (!changed)
            {
                familyDocument.close();
                return true;
            }
            return familyDocument.loadDocumentAndClose() != null;
        }

        /// <summary>
        /// Links each parameter of the 2D symbol to the family parameter of the same name, where
        /// the family has one.
        /// </summary>
        public void associateParameters()
        {
            if (m_twoDSymbol == null)
                return;
            List<string> names = new List<string>();
            foreach (Parameter parameter in m_twoDSymbol.Parameters)
            {
                string name = parameter.Definition?.Name;
                if (!string.IsNullOrEmpty(name) && !names.Contains(name) && m_familyDocument.FamilyManager.get_Parameter(name) != null)
                    names.Add(name);
            }
            foreach (string name in names)
                AssociateElementParameterToFamilyParameter(name);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Places one instance of the 2D symbol at the family origin, shown as the air arrows are;
        /// false without a 2D symbol.
        /// </summary>
        public bool createTwoDInstance()
        {
            if (m_twoDSymbol == null)
                return false;
            using (Transaction transaction = new Transaction(m_familyDocument, "createTwoDInstance"))
            {
                transaction.Start();
                FamilyInstance instance = m_familyDocument.NewFamilyInstance(XYZ.Zero, m_twoDSymbol, StructuralType.NonStructural);
                if (instance == null)
                {
                    transaction.RollBack();
                    return false;
                }
                Parameter detailStart = instance.get_Parameter(BuiltInParameter.GENERIC_ANNOTATION_DETAIL_START);
                if (detailStart != null)
                    detailStart.Set(24638);
                transaction.Commit();
            }
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Sets where the family's 3D forms show (view directions and detail levels); false when
        /// the family has no form.
        /// </summary>
        public bool setFamilyElementVisibility(Welvidor.RevitAPI.FamilyDocument.FamilyElementVisibility visibility)
        {
            const Welvidor.RevitAPI.FamilyDocument.ElementVisibility shown = Welvidor.RevitAPI.FamilyDocument.ElementVisibility.VISIBLE;
            List<GenericForm> forms = ElementIterGeneric.Elements<GenericForm>(m_familyDocument);
            if (forms.Count == 0)
                return false;
            using (Transaction transaction = new Transaction(m_familyDocument, "set visibility"))
            {
                transaction.Start();
                foreach (GenericForm form in forms)
                {
                    FamilyElementVisibility revitVisibility = new FamilyElementVisibility(FamilyElementVisibilityType.Model);
                    revitVisibility.IsShownInTopBottom = visibility.PlanRcp == shown;
                    revitVisibility.IsShownInFrontBack = visibility.FrontBack == shown;
                    revitVisibility.IsShownInLeftRight = visibility.LeftRight == shown;
                    revitVisibility.IsShownInCoarse = visibility.Coarse == shown;
                    revitVisibility.IsShownInMedium = visibility.Medium == shown;
                    revitVisibility.IsShownInFine = visibility.Fine == shown;
                    form.SetVisibility(revitVisibility);
                }
                transaction.Commit();
            }
            GC.KeepAlive(this);
            return true;
        }
    }
}
