using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using MrvBOM;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevUtil
    {
        /// <summary>Group of the shared parameter file the property parameters are kept in.</summary>
        private const string PropertyParameterGroup = "BelviLix";

        /// <summary>
        /// Writes the classification entry's property values to the parameters of the same name of
        /// the type (and, with updateInstanceParams, of its instances). With addMissingParams a
        /// property the type lacks is first bound to the type's category as a shared parameter.
        /// A property no element takes is reported; true when every property was written.
        /// </summary>
        public static unsafe bool updateClassificationPropertiesToProject(ElementType et, CBomPropertyArray* classificationPropData, bool updateInstanceParams, CRevOperationResult result, bool addMissingParams)
        {
            if (et == null || classificationPropData == null)
                return false;
            Document doc = et.Document;
            List<Element> targets = new List<Element> { et };
            if (updateInstanceParams)
                targets.AddRange(new FilteredElementCollector(doc).WhereElementIsNotElementType().Where(e => e.GetTypeId() == et.Id));

            bool allWritten = true;
            int count = NativeBom.getSize((CObjArray*)classificationPropData);
            for (int index = 0; index < count; ++index)
            {
                CBomProperty* property = NativeBom.getProperty(classificationPropData, index);
                if (property == null)
                    continue;
                string name = NativeBom.getName(property)->ToString();
                string value = new string(property->get_value());
                if (addMissingParams && et.Category != null && !targets.Any(t => new CElementParameters(t).paramExists(name)))
                {
                    CategorySet categories = new CategorySet();
                    categories.Insert(et.Category);
                    bindSharedParameter(doc, name, categories, updateInstanceParams);
                }
                bool written = false;
                foreach (Element target in targets)
                    written |= CElementParameters.setValue(target, name, value);
                if (!written)
                {
                    allWritten = false;
                    result?.addResultMessage(CRevString.localStr_TODO_LOCALIZE("Classification property has no parameter: ") + name, 0, CRevResultMessage.ResultType.Warning, et);
                }
            }
            return allWritten;
        }

        /// <summary>
        /// Binds a text shared parameter of the name (taken from, or added to, the session's shared
        /// parameter file) to the categories, per instance or per type. False without a file.
        /// </summary>
        internal static bool bindSharedParameter(Document doc, string name, CategorySet categories, bool instance)
        {
            DefinitionFile file = doc.Application.OpenSharedParameterFile();
            if (file == null || string.IsNullOrEmpty(name))
                return false;
            DefinitionGroup group = file.Groups.get_Item(PropertyParameterGroup) ?? file.Groups.Create(PropertyParameterGroup);
            Definition definition = group.Definitions.get_Item(name)
                ?? group.Definitions.Create(new ExternalDefinitionCreationOptions(name, new ForgeTypeId("autodesk.spec:spec.string-2.0.0")));
            ElementBinding binding = instance ? new InstanceBinding(categories) : new TypeBinding(categories);
            return doc.ParameterBindings.Insert(definition, binding) || doc.ParameterBindings.ReInsert(definition, binding);
        }

        /// <summary>Takes the product code of each piping fitting or segment into its calculation data.</summary>
        public static void getProductCodePiping(List<CRevDetailedElement> elems, CRevOperationResult result)
        {
            getProductCodes(elems, result);
        }

        /// <summary>Takes the product code of each electrical fitting or segment into its calculation data.</summary>
        public static void getProductCodeElec(List<CRevDetailedElement> elems, CRevOperationResult result)
        {
            getProductCodes(elems, result);
        }

        /// <summary>
        /// The product code of a fitting is the one the dataset gives its product; a segment's (or
        /// a fitting not in the dataset) is the code its parameters carry. Elements without a code
        /// are reported and keep their calculation data.
        /// </summary>
        private static unsafe void getProductCodes(List<CRevDetailedElement> elems, CRevOperationResult result)
        {
            foreach (CRevDetailedElement elem in elems)
            {
                string code = null;
                CRevProductElement prElem = elem as CRevProductElement;
                if (prElem != null && prElem.product != null
                    && prElem.product.fetchMrvData(CRevDocument.get(elem.OwnerDocument).virtualData.project, prElem))
                    code = prElem.product.productCode;
                if (string.IsNullOrEmpty(code))
                    code = elem.productCode;
                if (string.IsNullOrEmpty(code))
                    result.addResultMessage(CRevString.localStr_TODO_LOCALIZE("Product code not found"), 0, CRevResultMessage.ResultType.Warning, elem.element);
                else
                    elem.calculationData.newProductCode = code;
            }
        }
    }
}
