using System.Collections.Generic;
using Autodesk.Revit.DB;
using MrvBOM;

namespace Welvidor.BelviLix
{
    public static partial class CRevDocumentUtil
    {
        /// <summary>
        /// Binds the properties of each required property array of the project as text shared
        /// parameters to the instances of the model categories that take bound parameters.
        /// Arrays the project does not have are skipped.
        /// </summary>
        public static unsafe void updateSharedParameterArrays(CRevDocument rdoc, List<PropertyArrayId> requiredArrays)
        {
            Document doc = rdoc.document;
            CategorySet categories = new CategorySet();
            foreach (Category category in doc.Settings.Categories)
            {
                if (category.CategoryType == CategoryType.Model && category.AllowsBoundParameters)
                    categories.Insert(category);
            }
            using (Transaction t = doc.IsModifiable ? null : new Transaction(doc, "Shared parameters"))
            {
                t?.Start();
                foreach (PropertyArrayId arrayId in requiredArrays)
                {
                    CBomPropertyArray* properties = NativeBom.getPropertyArray(rdoc.virtualData.project, (int)arrayId);
                    if (properties == null)
                        continue;
                    int count = NativeBom.getSize((CObjArray*)properties);
                    for (int index = 0; index < count; ++index)
                    {
                        CBomProperty* property = NativeBom.getProperty(properties, index);
                        if (property != null)
                            CRevUtil.bindSharedParameter(doc, NativeBom.getName(property)->ToString(), categories, true);
                    }
                }
                t?.Commit();
            }
        }
    }
}
