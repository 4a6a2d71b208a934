/*
 * Brings a family type described by a CRevFamilySymbol into a Revit project document, choosing
 * among reuse, loading from a file, combination loading, duplicating a type and building a new
 * type in a family document. loadToProject is the entry point: it returns true at once when the
 * symbol already holds a FamilySymbol, and otherwise branches on whether a Family is known and
 * whether 2D or additional symbols are involved. Successful paths write the resulting Family or
 * FamilySymbol back into m_revFamilySymbol, where callers read it. A symbol must be set through a
 * constructor or the loadToProject overload, or loadToProject returns false.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevFamilyLoader
    {
        private Document m_document;
        /// <summary>
        /// Describes the type to load and receives the resulting Family and FamilySymbol.
        /// </summary>
        private CRevFamilySymbol m_revFamilySymbol;

        public CRevFamilyLoader(Document doc)
        {
            m_document = doc;
            m_revFamilySymbol = null;
        }
        public CRevFamilyLoader(Document doc, CRevFamilySymbol revFamilySymbol)
        {
            m_revFamilySymbol = revFamilySymbol;
            m_document = doc;
        }

        public bool loadToProject()
        {
            if (m_revFamilySymbol == null)
            {
                return false;
            }
            // A symbol with neither a main 2D symbol nor an additional symbol loads as a single
            // family file, and one with either loads through loadCombinationFamily; both branches
            // reuse an already known Family through loadExistingFamily.
            if (!m_revFamilySymbol.hasMain2DSymbol && !m_revFamilySymbol.hasAdditionalSymbol)
            {
                if (m_revFamilySymbol.familySymbol == null)
                {
                    if (m_revFamilySymbol.family == null)
                    {
                        return loadFamily();
                    }
                    else
                    {
                        return loadExistingFamily();
                    }
                }
                else
                {
                    return true;
                }
            }
            else
            {
                if (m_revFamilySymbol.familySymbol == null)
                {
                    if (m_revFamilySymbol.family == null)
                    {
                        return loadCombinationFamily();
                    }
                    else
                    {
                        return loadExistingFamily();
                    }
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// The stored symbol is replaced, so later calls on this loader also work on the new one.
        /// </summary>
        public bool loadToProject(CRevFamilySymbol revFamilySymbol)
        {
            m_revFamilySymbol = revFamilySymbol;
            return loadToProject();
        }
        /// <summary>
        /// Opens the family as a family document, asks it for a new type built from the stored
        /// symbol and records that type; the family document is closed whether or not a type came
        /// back, and familySymbol is left unchanged on failure.
        /// </summary>
        public bool loadNewTypeExistingFamily(Family existingFamily)
        {
            FamilySymbol newFamilySymbol = null;
            CRevFamilyDocument revFamilyDocument = null;
            bool success = false;

            revFamilyDocument = new CRevFamilyDocument(existingFamily);
            newFamilySymbol = revFamilyDocument.loadNewTypeToExistingFamily(m_revFamilySymbol);
            if (newFamilySymbol != null)
            {
                m_revFamilySymbol.familySymbol = newFamilySymbol;
                success = true;
            }
            revFamilyDocument.close();
            GC.KeepAlive(this);
            return success;
        }

        /// <summary>
        /// Returns false when the family's product data has bit 128 or bit 2048 set in its flags,
        /// and true otherwise, including when LookupSymbol finds no type; a null family throws
        /// instead.
        /// </summary>
        public static bool canDuplicateType(Family family)
        {
            if(family == null)
            {
                throw new ArgumentNullException("canDuplicateType(family) family = nullptr");

            }
            FamilySymbol familySymbol = family.LookupSymbol();
            if (familySymbol != null)
            {
                int flags = 0;
                CMagiProductData productData = new CMagiProductData(familySymbol.Family);
                flags = productData.flags;
                if ((flags & 128) != 0)
                {
                    return false;
                }
                if ((flags & 2048) != 0)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Returns false without opening anything when familyExists rejects the rfa file name;
        /// otherwise the file is opened, its work plane parameter is adjusted and it is loaded, and
        /// success depends only on a Family coming back.
        /// </summary>
        private bool loadFamily()
        {
            CRevFamilyDocument revFamilyDocument = null;
            bool success = false;
            Family newFamily = null;
            if (!familyExists(m_revFamilySymbol.rfaFileName))
            {
                GC.KeepAlive(this);
                return false;
            }
            success = false;
            revFamilyDocument = new CRevFamilyDocument(m_document, m_revFamilySymbol.rfaFileName);
            if (revFamilyDocument.open())
            {
                revFamilyDocument.changeWorkPlaneParameter();
                // A typeless family from a non-Belvilix product gets a type named after the
                // family, so the load yields a type for the project to use.
                if (m_revFamilySymbol.isNonBelvilixProduct && revFamilyDocument.isTypeless())
                {
                    revFamilyDocument.addTypeByFamilyName(true);
                }
                newFamily = loadFamilyDocumentToProject(revFamilyDocument);
                if (newFamily != null)
                {
                    success = true;
                }
            }
            return success;
        }
        /// <summary>
        /// Uses no loader state: a null, empty or nonexistent path gives null, and otherwise the
        /// out value of Document.LoadFamily is returned while its bool result is ignored.
        /// </summary>
        public static Family loadFamily(Document doc, string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return null;
            }
            if (!System.IO.File.Exists(filePath))
            {
                return null;
            }
            Family family = null;
            doc.LoadFamily(filePath, out family);
            return family;
        }
        /// <summary>
        /// Loads only the type named after the rfa file, then renames the family and the type to
        /// the names the symbol carries; a true result from LoadFamilySymbol with a null symbol
        /// still returns true without recording anything.
        /// </summary>
        private bool loadFamilySymbol()
        {
            FamilySymbol newFamilySymbol = null;
            bool loaded = false;
            String name;

            newFamilySymbol = null;
            name = CRevString.nameFromPath(m_revFamilySymbol.rfaFileName);
            if (m_document.LoadFamilySymbol(m_revFamilySymbol.rfaFileName, name, out newFamilySymbol))
            {
                if (newFamilySymbol != null)
                {
                    m_revFamilySymbol.family = newFamilySymbol.Family;
                    m_revFamilySymbol.renameFamily(m_revFamilySymbol.familyName);
                    m_revFamilySymbol.familySymbol = newFamilySymbol;
                    m_revFamilySymbol.renameFamilySymbol(m_revFamilySymbol.familySymbolName);
                }
            }
            else
            {
                GC.KeepAlive(this);
                return false;
            }

            return true;
        }

        private unsafe bool loadExistingFamily()
        {
            bool success = true;
            bool result = false;
            CRevDocument revDocument = null;
            FamilySymbol familySymbol = null;
            result = false;

            // A family without types is deleted and loaded again from scratch, through the
            // combination path when a 2D symbol file name or an MCS symbol is present.
            if (!m_revFamilySymbol.family.HasSymbols())
            {
                m_document.Delete(m_revFamilySymbol.family.Id);
                if ((m_revFamilySymbol.twoDSymbolFileName == null || m_revFamilySymbol.twoDSymbolFileName == "") &&
                    m_revFamilySymbol.mcsSymbol == null)
                {
                    result = loadFamily();
                }
                else
                {
                    result = loadCombinationFamily();
                }
            }
            else if (m_revFamilySymbol.isNonBelvilixProduct == success)
            {
                result = loadFamily();
            }
            else if (!canDuplicateType(m_revFamilySymbol.family))
            {
                revDocument = CRevDocument.get(m_document);
                revDocument.activeTransaction.Commit();
                result = loadNewTypeExistingFamily(m_revFamilySymbol.family);
                revDocument.activeTransaction.Start();
            }
            else
            {
                // The type returned by LookupSymbol is duplicated under the wanted name, and the
                // copy becomes the symbol's type.
                familySymbol = m_revFamilySymbol.family.LookupSymbol();
                m_revFamilySymbol.familySymbol = (FamilySymbol)familySymbol.Duplicate(m_revFamilySymbol.familySymbolName);
                m_revFamilySymbol.renameFamilySymbol(m_revFamilySymbol.familySymbolName);
                result = true;
            }

            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Maps each writable parameter of the actual type to the matching proxy type parameter,
        /// using the proxy's family document to check whether that family parameter is driven by a
        /// formula. Pairs with a read-only actual parameter or a formula-driven proxy parameter are
        /// dropped, and when two proxy parameters resolve to the same actual parameter the later
        /// one wins.
        /// </summary>
        private Dictionary< Parameter, Parameter > collectProxyParamsForActualParams(FamilySymbol actualFamilySymbol, FamilySymbol proxyFamilySymbol)
        {
            Dictionary<Parameter, Parameter> proxyParamsForActualParams = new Dictionary<Parameter, Parameter>();
            CRevFamilyDocument proxyFamilyDoc = new CRevFamilyDocument(proxyFamilySymbol.Family);
            Parameter proxyParam = null, actualParam = null;
            FamilyParameter proxyFamilyParameter = null;
            InternalDefinition proxyInternalDef = null;

            foreach (Parameter origParam in proxyFamilySymbol.Parameters)
            {
                actualParam = null;
                proxyFamilyParameter = null;
                proxyInternalDef = null;

                // this is either builtin or non-shared parameter so try lookup by internal id and name
                if ((proxyInternalDef = origParam.Definition as InternalDefinition) != null &&
                    ElemId.GetValue(proxyInternalDef.Id) < 0) // negative id means builtin
                {
                    actualParam = actualFamilySymbol.get_Parameter(proxyInternalDef.BuiltInParameter);
                    proxyFamilyParameter = proxyFamilyDoc.familyParameter(proxyInternalDef.BuiltInParameter);
                }
                else // shared parameter, try lookup by GUID
                {
                    // Parameters that are neither built in nor shared fall through to matching by
                    // definition name.
                    if (origParam.IsShared &&
                        !String.IsNullOrEmpty(origParam.GUID.ToString()))
                    {
                        actualParam = actualFamilySymbol.get_Parameter(origParam.GUID);
                        proxyFamilyParameter = proxyFamilyDoc.familyParameter(origParam.GUID);
                    }
                    else if (!string.IsNullOrEmpty(origParam.Definition.Name))   // not shared, try by name
                    {
                        actualParam = actualFamilySymbol.LookupParameter(origParam.Definition.Name);
                        proxyFamilyParameter = proxyFamilyDoc.familyParameter(origParam.Definition.Name);
                    }
                }
                if (actualParam != null && proxyFamilyParameter != null && !actualParam.IsReadOnly && !proxyFamilyParameter.IsDeterminedByFormula)
                {
                    proxyParamsForActualParams[actualParam] = origParam;
                }
            }
            proxyFamilyDoc.close();
            GC.KeepAlive(this);
            return proxyParamsForActualParams;
        }
    }
}
