using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Parameter;

namespace Welvidor.BelviLix
{
    public partial class CRevProduct
    {
        /// <summary>
        /// Loads the product's family and type into the document: an existing type is returned
        /// as is, a missing type is added to the family (loading the family first when it is not
        /// in the document), and then forceParameterSetting is set so that the new type gets its
        /// parameters. On failure null is returned and errorData, when given, tells which
        /// product failed.
        /// </summary>
        public unsafe FamilySymbol loadToProject(Document document, CMrvProject* prj, ref bool forceParameterSetting, ref IDictionary errorData)
        {
            CRevFamilySymbol revSymbol = new CRevFamilySymbol(document, this);
            bool existed = revSymbol.familySymbol != null;

            CRevFamilyLoader loader = new CRevFamilyLoader(document, revSymbol);
            if (!loader.loadToProject() || revSymbol.familySymbol == null)
            {
                if (errorData != null)
                    errorData[this.productId ?? string.Empty] = "Family " + this.familyName + " could not be loaded";
                return null;
            }

            if (!existed)
                forceParameterSetting = true;

            this.m_familySymbol = revSymbol.familySymbol;
            return revSymbol.familySymbol;
        }

        /// <summary>
        /// Replaces the family's 2D symbols with the product's: the old mcx symbol families are
        /// removed, the builder adds the new symbol and the family is loaded back. Unless
        /// skipOldSymbolCheck, a family that already has 2D symbols is left as it is. A product
        /// without a 2D symbol changes nothing. With updateParams the family parameters are set
        /// again after the load.
        /// </summary>
        public unsafe bool update2DSymbols(CRevDocument rdoc, int productClass, ref Family family, CFamilyBuilder familyBuilder, bool skipOldSymbolCheck, bool updateParams)
        {
            if (family == null || !has2DSymbol())
                return false;

            CRevFamilyDocument fdoc = new CRevFamilyDocument(family);
            if (!skipOldSymbolCheck && fdoc.get2DSymbolFamilies(new List<Family>()) > 0)
            {
                fdoc.close();
                return false;
            }

            fdoc.clean2DSymbols(new List<ElementId>());
            fdoc.add2DSymbol(familyBuilder ?? new CFamilyBuilder());
            Family loaded = fdoc.loadDocumentAndClose();
            if (loaded == null)
                return false;

            family = loaded;
            if (updateParams)
            {
                using (CRevElement familyElem = new CRevElement(family))
                {
                    setFamilyParameters(familyElem);
                }
            }
            return true;
        }

        /// <summary>
        /// A product adds no user parameters of its own; those of its category come from the
        /// category's parameter source.
        /// </summary>
        public virtual List<UserParameterDefinition> ParameterDefinitionsShared
        {
            get { return new List<UserParameterDefinition>(); }
        }

        public virtual List<UserParameterDefinition> ParameterDefinitionsAll
        {
            get { return new List<UserParameterDefinition>(); }
        }
    }
}
