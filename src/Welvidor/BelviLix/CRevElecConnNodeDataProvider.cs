/*
 * Looks up the entry in a native array of electrical connector nodes that matches a Revit
 * connector, and returns that node's rfaName. findMatchingNode walks the nodes in order and
 * filters each one three ways. First by system classification, then by an optional symbol
 * parameter value read from the connector's owner element, then by property sources checked
 * against the element's category or part class. The first node passing all three wins. The array
 * is held through a raw pointer and destroyed when the object is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welvidor.RevitAPI;
using Welvidor.RevitCommonUtils;
using Autodesk.Revit.DB;
namespace Welvidor.BelviLix
{
   public class CRevElecConnNodeDataProvider : IDisposable
   {
      private Document m_document;
      unsafe private CMrvElecConnNodeArray* m_nodeArray;
      /// <summary>
      /// Destroys the native node array once it has been set. The field is cleared afterwards,
      /// so a second call does nothing.
      /// </summary>
      unsafe private void releaseComObjects()
      {
         if (m_nodeArray != null)
         {
            CMrvElecConnNodeArray* nodeArray = m_nodeArray;
            if (nodeArray != null)
               nodeArray->destroy(1u);
            m_nodeArray = null;
         }
         GC.KeepAlive(this);
      }

      /// <summary>
      /// Returns true and overwrites rfaName from the first matching node, or returns false and
      /// leaves rfaName unchanged. Both arguments must be non-null, even though the incoming value
      /// of rfaName is never read. The node array is dereferenced without a check, so it must be
      /// set before this is called.
      /// </summary>
      unsafe public bool findMatchingNode(CRevConnector linkedConnector,ref String rfaName)
      {
         bool result;
         CRevElement cRevElement;
         CMrvElecConnNode* pConnNode;
         CParameter parameter;
         int ndx;
         int ndx2;
         int propertySourceId;
         CRevBOM.CPropertySource propertySource;
         string symbolParameterVal = null;
         string symbolParameterGUID = null;
         CRevUnit devStringUnit;
         string devStringUnitVal = null;
         Guid paramGuid;
         List<CRevBOM.CPropertySource> propertySources;
         cRevElement = null;
         parameter = null;
         devStringUnit = null;
         propertySources = null;
         propertySource = null;
         if (linkedConnector == null || rfaName == null)
         {
            throw new ArgumentNullException("param is null");
         }
         for (ndx = 0; ndx < ((CObjArray*)m_nodeArray)->elementCount(); ++ndx)
         {
            pConnNode = m_nodeArray->getAt(ndx);
            // A connector classification of 6 matches nodes classified 30 or 31; any other
            // classification must equal the node's exactly.
            if (linkedConnector.systemClassification() == 6)
            {
               if (pConnNode->systemClassification() != 30 && pConnNode->systemClassification() != 31)
               {
                  continue;
               }
            }
            else if (pConnNode->systemClassification() != linkedConnector.systemClassification())
            {
               continue;
            }
            symbolParameterVal = new String(pConnNode->symbol()->parameter()->name()->c_str());
            symbolParameterGUID = new String(pConnNode->symbol()->parameter()->guid()->c_str());
            // The element wrapper is disposed at the end of every node iteration, including
            // iterations left early by continue.
            using (cRevElement = new CRevElement(linkedConnector.owner))
            {
               if (symbolParameterVal.Length != 0)
               {
                  parameter = null;
                  // A stored GUID takes precedence over the name, and a malformed GUID string
                  // makes the Guid constructor throw. In both branches, instance parameters are
                  // tried before type parameters.
                  if (symbolParameterGUID.Length != 0)
                  {
                     paramGuid = new Guid(symbolParameterGUID);
                     parameter = cRevElement.Parameters.parameter(paramGuid);
                     if (parameter == null)
                     {
                        parameter = cRevElement.TypeParameters.parameter(paramGuid);
                     }
                  }
                  else
                  {
                     parameter = cRevElement.Parameters.parameter(symbolParameterVal);
                     if (parameter == null)
                     {
                        parameter = cRevElement.TypeParameters.parameter(symbolParameterVal);
                     }
                  }
                  if (parameter == null)
                  {
                     continue;
                  }
                  devStringUnit = new CRevUnit(Welvidor.RevitAPI.Unit.ParameterHelpers.GetSpecTypeId(parameter.parameter.Definition));
                  devStringUnit.useOnlySupportedUnit = false;
                  // The symbol value only has to occur as a substring of the formatted parameter
                  // text. A node with an empty symbol parameter name skips this whole test.
                  devStringUnitVal = parameter.asString(devStringUnit.uiUnit);
                  if (!devStringUnitVal.Contains(new String(pConnNode->symbol()->value()->c_str())))
                  {
                     continue;
                  }
               }
               for (ndx2 = 0; ndx2 < pConnNode->propertySourceIds()->count(); ++ndx2)
               {
                  propertySourceId = pConnNode->propertySourceIds()->getAt(ndx2);
                  propertySources = CRevBOM.getPropertySources((MrvBOM.CPropertySource.Id)propertySourceId);
                  foreach (CRevBOM.CPropertySource source in propertySources)
                  {
                     propertySource = source;
                     if (propertySource == null)
                     {
                        continue;
                     }
                     // Elements with PartTypeQpd 0 are matched on category, all others on part
                     // class.
                     if (cRevElement.PartTypeQpd == 0)
                     {
                        if (cRevElement.category64 != (int)propertySource.category)
                        {
                           continue;
                        }
                     }
                     else if (cRevElement.PartTypeQpd != propertySource.partClass)
                     {
                        continue;
                     }
                     rfaName = new String(pConnNode->rfaName());
                     GC.KeepAlive(this);
                     result = true;
                     return result;
                  }
               }
            }
         }
         result = false;
         return result;
      }

      /// <summary>
      /// Only a call with disposing true releases the native array; a call with false does nothing.
      /// </summary>
      protected virtual void Dispose(bool disposing)
      {
         if (disposing)
         {
            releaseComObjects();
         }
      }

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
         GC.KeepAlive(this);
      }
   }
}
