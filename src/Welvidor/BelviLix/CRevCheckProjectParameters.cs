/*
 * Holds a Revit document and element and offers private checks against the document's project
 * parameters. One check decides whether a parameter exists by looking only at the first instance
 * of a category. Another scans the document's parameter bindings and removes the first definition
 * whose name and parameter type both match. Disposal follows the standard Dispose(bool) pattern,
 * and the resource release step it calls is empty.
 */
namespace Welvidor.BelviLix
{

    /**
     * Check Revit element parameter existency.
     */
    public class CRevCheckProjectParameters : global::System.IDisposable
    {

        /// <summary>
        /// Document whose elements and parameter bindings the methods query and change.
        /// </summary>
        private global::Autodesk.Revit.DB.Document m_rDoc;
        private global::Autodesk.Revit.DB.Element m_rElement;
        /// <summary>
        /// Created empty in the constructor.
        /// </summary>
        private global::System.Collections.Generic.List<Welvidor.RevitCommonUtils.CParameter> m_typeParameters;

        private void releaseResources()
        {
        }

        public CRevCheckProjectParameters(
                                          global::Autodesk.Revit.DB.Document rDoc, global::Autodesk.Revit.DB.Element rElement)
        {
            m_rDoc = rDoc;
            m_rElement = rElement;
            m_typeParameters = new global::System.Collections.Generic.List<Welvidor.RevitCommonUtils.CParameter>();
        }

        /// <summary>
        /// Gets every instance of the category through ElementIter and checks only the first one
        /// for the named parameter. An empty category gives false.
        /// </summary>
        private bool instanceParameterFound(string parameterName, global::Autodesk.Revit.DB.BuiltInCategory category)
        {
            Welvidor.RevitCommonUtils.CElementParameters elementParams = default;
            global::System.Collections.Generic.List<global::Autodesk.Revit.DB.Element> results = null;
            bool foundParameter = false;

            results = Welvidor.RevitAPI.Element.ElementIter.ElementInstances(m_rDoc, category);

            if (results.Count > 0)    //We have atleast 1 instance, assume that the parameters are in sync with all other objects, or will be.
            {
                // The parameter wrapper is disposed as soon as the lookup finishes, even if
                // paramExists throws.
                using (elementParams = new Welvidor.RevitCommonUtils.CElementParameters(results[0]))
                {
                    foundParameter = elementParams.paramExists(parameterName);
                }
            }

            // Keeps this object reachable until the method has finished using its fields.
            global::System.GC.KeepAlive(this);
            return foundParameter;
        }

        /// <summary>
        /// Walks the binding map one definition at a time. It stops at the first definition that
        /// matches both the name and the type, so only one binding is removed even if several
        /// match.
        /// </summary>
        private void deleteOldParameter(string parameterName, global::Autodesk.Revit.DB.ForgeTypeId parameterType)
        {
            global::Autodesk.Revit.DB.Definition keyDefinition;
            global::Autodesk.Revit.DB.DefinitionBindingMapIterator mapIterator = null;
            global::Autodesk.Revit.DB.BindingMap bindingMap = null;

            mapIterator = null;
            keyDefinition = null;

            //Iterate thru the parameters to see if we already have the parameter
            bindingMap = m_rDoc.ParameterBindings;
            mapIterator = bindingMap.ForwardIterator();
            keyDefinition = null;

            bool found = false;
            while (mapIterator.MoveNext())
            {
                keyDefinition = mapIterator.Key;

                // The name test uses string.Equals, which is case-sensitive and ordinal. The type
                // is read through ForgeCalls and compared with the requested ForgeTypeId.
                if (keyDefinition.Name.Equals(parameterName) && Welvidor.RevitAPI.Unit.ForgeSupport.ForgeCalls.Definition_ParameterType(keyDefinition) == parameterType)
                {
                    found = true;
                    break;
                }
            }

            // The removal comes after the loop has ended, so the map is not changed while the
            // iterator is still walking it. keyDefinition then still holds the matched entry.
            if (found)
            {
                bindingMap.Remove(keyDefinition);
            }

            global::System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Only an explicit Dispose call releases resources; a call with disposing false does
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.releaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Stops the runtime from running a finalizer later, because the cleanup has already
            // been done here.
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }

    }

}
